using UnityEngine;

// The data of a leg part, on its prefab.
public class MechLeg : MonoBehaviour {
	public string nameLeg;
	public int cost;
	public float speed;
	public float turnSpeedLegs;
	public float turnSpeedTop;
	public Sprite sprite;
}
