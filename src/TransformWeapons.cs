using UnityEngine;

// The points of a body part where the left, right and top weapons are mounted.
public class TransformWeapons : MonoBehaviour {
	public Transform trWeaponL;
	public Transform trWeaponR;
	public Transform trWeaponT;
}
