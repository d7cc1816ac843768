using UnityEngine;

// The data of a body part, on its prefab.
public class MechBody : MonoBehaviour {
	public string bodyName;
	public int cost;
	public float healthMax;
	public float armorMax;
	public float bonus;
	public Sprite sprite;
}
