using UnityEngine;

// The battle camera: follows its target from an offset, looks at it, and shakes while the noise
// decays.
public class SmoothFollow : MonoBehaviour {
	public Transform target, lookAt;
	public Vector3 offset = new Vector3(0f, 12f, -14f);
	public float noise;
	public float noiseDecay = 0.1f;

	public void SetSmoothFollowTarget(Transform target, Transform lookAt, float noise)
	{
		this.target = target;
		this.lookAt = lookAt;
		this.noise = noise;
	}

	public void StartNoise(float amount)
	{
		noise = amount;
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Vector3 shake = new Vector3(Random.Range(-noise, noise), Random.Range(-noise, noise), 0f);
		transform.position = target.position + offset + shake;
		transform.LookAt(lookAt);
		noise -= noiseDecay * Time.deltaTime;
		if (noise < 0)
		{
			noise = 0;
		}
	}
}
