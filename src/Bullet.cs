using UnityEngine;

// A shot: flies along its forward and is removed when its lifetime runs out.
public class Bullet : MonoBehaviour {
	public int numMechOwner;		// playerId of the mech that fired it
	public int damage;
	public float speed = 40f;
	public float lifetime = 1f;

	void Update()
	{
		transform.position += transform.forward * speed * Time.deltaTime;
		lifetime -= Time.deltaTime;
		if (lifetime <= 0)
		{
			Destroy(gameObject);
		}
	}
}
