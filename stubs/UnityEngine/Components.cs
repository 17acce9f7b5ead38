// Stand-in for the Unity 4 engine's components: plain objects that hold what is set on them, with
// box colliders and raycasts, a flat NavMesh, a small Animator and timed audio.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }
	/// <summary>
	/// Every clip lasts one second unless code sets length; in Unity, length is read-only and comes
	/// from the clip's audio.
	/// </summary>
	public class AudioClip : Object { public float length = 1; }
	public class Shader : Object
	{
		/// <summary>
		/// Gives a new shader for any name; Unity gives null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class Camera : Behaviour { public Color backgroundColor; }
	public class Rigidbody : Component { public bool isKinematic; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop;
		public float volume = 1;
		float _until = -1;
		// Plays for the clip's length (or for good when looping).
		public bool isPlaying { get { return clip != null && (loop ? _until >= 0 : Time.realtimeSinceStartup < _until); } }
		public void Play() { _until = clip == null ? -1 : Time.realtimeSinceStartup + clip.length; }
		public void Stop() { _until = -1; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Rotation is ignored, so a turned box keeps its unturned extent; Unity's bounds enclose
		/// the rotated collider.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, Abs(transform.lossyScale))); } }
		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}
	public class BoxCollider : Collider { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public static void IgnoreCollision(Collider collider1, Collider collider2) { Engine.ignoredPairs.Add(Engine.PairKey(collider1, collider2)); }

		// The nearest collider box the ray enters within distance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Engine.Colliders())
			{
				Bounds b = c.bounds;
				// tmin starts at 0, so a ray that starts inside a box hits it at distance 0;
				// Unity's Raycast skips colliders the ray starts inside.
				float tmin = 0, tmax = best;
				if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tmin, ref tmax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tmin, ref tmax)
					|| !Slab(origin.z, d.z, b.min.z, b.max.z, ref tmin, ref tmax)) continue;
				best = tmin;
				hitInfo = new RaycastHit { collider = c, point = origin + d * tmin, distance = tmin };
			}
			return hitInfo.collider != null;
		}
		static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
		{
			if (Mathf.Abs(d) < 1e-8f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
			return tmin <= tmax;
		}
	}

	// The NavMesh is a flat walkable plane at y = 0.
	public struct NavMeshHit { public Vector3 position { get; internal set; } }
	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			// allowedMask is ignored and only the point's height is tested; Unity searches the
			// baked NavMesh.
			hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
			return Mathf.Abs(sourcePosition.y) <= maxDistance;
		}
	}

	// Moves its object straight to its destination at its speed.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public bool updatePosition = true;
		public int avoidancePriority = 50;
		Vector3 _destination;
		bool _moving;
		/// <summary>
		/// Always true, with a straight route; Unity plans a path over the NavMesh.
		/// </summary>
		public bool SetDestination(Vector3 target) { _destination = new Vector3(target.x, 0, target.z); _moving = true; return true; }
		public void Stop() { _moving = false; }
		public void Stop(bool stopUpdates) { _moving = false; }
		internal override void EngineUpdate()
		{
			if (!enabled || !_moving || !updatePosition) return;
			Vector3 p = transform.position, target = new Vector3(_destination.x, p.y, _destination.z);
			if (target != p) transform.rotation = Quaternion.LookRotation(target - p);
			transform.position = Vector3.MoveTowards(p, target, speed * Time.deltaTime);
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	// Parameters, and a state that follows them. The controller, set on the prefab, lists the states as
	// "State:param=value[:seconds>Next]" separated by ';': a change of a parameter enters the first
	// state whose condition holds; a timed state moves on to Next after its seconds.
	public class Animator : Behaviour
	{
		public string controller = "";
		readonly Dictionary<string, float> _values = new Dictionary<string, float>();
		string _state = "";
		float _stateTime;

		public float GetFloat(string name) { float v; return _values.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetBool(string name, bool value) { Set(name, value ? 1 : 0); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = _state }; }

		void Set(string name, float value)
		{
			bool changed = GetFloat(name) != value || !_values.ContainsKey(name);
			_values[name] = value;
			if (!changed) return;
			foreach (string[] s in States())
			{
				string[] cond = s[1].Split('=');
				if (cond[0] == name && float.Parse(cond[1], System.Globalization.CultureInfo.InvariantCulture) == value) { Enter(s[0]); break; }
			}
		}
		void Enter(string state) { _state = state; _stateTime = 0; }
		IEnumerable<string[]> States() { return controller.Split(';').Where(s => s.Contains(':')).Select(s => s.Trim().Split(':')); }

		internal override void EngineUpdate()
		{
			if (!enabled) return;
			_stateTime += Time.deltaTime;
			string[] s = States().FirstOrDefault(x => x[0] == _state && x.Length > 2);
			if (s == null) return;
			string[] next = s[2].Split('>');
			if (_stateTime >= float.Parse(next[0], System.Globalization.CultureInfo.InvariantCulture)) Enter(next[1]);
		}
	}

	public class AnimationClip : Object { }
	public class Animation : Behaviour
	{
		string _playing;
		public bool isPlaying { get { return _playing != null; } }
		public void CrossFade(string animation) { _playing = animation; }
	}
}
