using UnityEngine;

// The point of a leg part where the body is mounted.
public class TransformBody : MonoBehaviour {
	public Transform trBody;
}
