// Stand-in for Unity's standard assets for touch input (CrossPlatformInput): virtual axes that
// the on-screen joysticks set and the scripts read.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string name)
		{
			float value;
			return axes.TryGetValue(name, out value) ? value : 0f;
		}

		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}
	}

	public class Joystick : MonoBehaviour
	{
		public string horizontalAxisName = "Horizontal";
		public string verticalAxisName = "Vertical";

		// Back to the centre: both axes 0.
		public void Reset()
		{
			CrossPlatformInputManager.SetAxis(horizontalAxisName, 0f);
			CrossPlatformInputManager.SetAxis(verticalAxisName, 0f);
		}
	}
}
