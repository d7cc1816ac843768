// Stand-in for Photon networking (PUN): the server and its client library are not rebuilt.
// PhotonView.RPC runs the [PunRPC] method of that name, at once, on every other live view with
// the same viewID: such a view stands for the same player on another machine.
using System;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
	Others
}

public class PhotonTransformView : MonoBehaviour
{
}

public class PhotonView : MonoBehaviour
{
	static int lastViewID = 1000;
	public int viewID;

	void Awake()
	{
		if (viewID == 0)
		{
			viewID = ++lastViewID;
		}
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		foreach (Component view in EngineHost.components.ToArray())
		{
			PhotonView other = view as PhotonView;
			if (other != null && other != this && other.viewID == viewID)
			{
				foreach (Component script in other.gameObject.components.ToArray())
				{
					MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (method != null && method.IsDefined(typeof(PunRPC)))
					{
						EngineHost.Invoke(method, script, parameters);
					}
				}
			}
		}
	}
}
