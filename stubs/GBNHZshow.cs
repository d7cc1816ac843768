// Stand-in for the ad service: no ad network is reached; showing an ad is logged.
using UnityEngine;

public class GBNHZshow : MonoBehaviour
{
	public void ShowNow()
	{
		Debug.Log("Ad shown");
	}
}
