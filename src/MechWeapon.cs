using UnityEngine;

// The data of a weapon part, on its prefab.
public class MechWeapon : MonoBehaviour {
	public string weaponName;
	public int cost;
	public int damage;
	public float range;
	public int ammoClipMax;
	public float fireTimer;
	public float fireRechargingTimer;
	public Sprite sprite;
	public Transform bulletPlace;
	public GameObject bullet;
	public GameObject weaponMesh;
	public GameObject fireMesh;
	public int soundNumber;
}
