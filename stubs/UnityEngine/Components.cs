// Stand-in for the Unity engine (UnityEngine): the built-in components the scripts use. Camera,
// sound and animation are devices and a renderer, not rebuilt: they hold their settings only.
// NavMeshAgent moves its object straight toward its destination on the flat ground.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		// No sound device here: playing has no effect.
		public void Play()
		{
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;

		// No renderer here: the animation state has no effect.
		public void Play(string stateName)
		{
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	// A named blank placeholder for the art.
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 target;
		bool hasPath;

		public Vector3 destination
		{
			get { return target; }
			set { SetDestination(value); }
		}

		public bool SetDestination(Vector3 value)
		{
			target = value;
			hasPath = true;
			return true;
		}

		void Update()
		{
			if (!hasPath)
			{
				return;
			}
			Vector3 position = transform.position;
			Vector3 way = new Vector3(target.x - position.x, 0f, target.z - position.z);
			float step = speed * Time.deltaTime;
			transform.position = way.magnitude <= step ? new Vector3(target.x, position.y, target.z) : position + way * (step / way.magnitude);
		}
	}
}
