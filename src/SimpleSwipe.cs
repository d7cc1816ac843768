using UnityEngine;

// A horizontal mouse or finger swipe: a press starts it, a drag gives dx each frame, a release
// ends it.
public class SimpleSwipe : MonoBehaviour {
	public bool isOn;
	public float firstX, mouseCurrX, dx;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			isOn = true;
			firstX = Input.mousePosition.x;
			mouseCurrX = firstX;
		}
		dx = 0;
		if (isOn && Input.GetMouseButton(0))
		{
			dx = Input.mousePosition.x - mouseCurrX;
			mouseCurrX = Input.mousePosition.x;
		}
		if (Input.GetMouseButtonUp(0))
		{
			isOn = false;
		}
	}
}
