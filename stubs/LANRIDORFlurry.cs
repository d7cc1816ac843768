// Stand-in for the analytics service: no server is reached; each event is logged.
using UnityEngine;

public class LANRIDORFlurry
{
	public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

	public void pSetEventKeyVal(string key, string value)
	{
		Debug.Log("Analytics: " + key + " = " + value);
	}
}
