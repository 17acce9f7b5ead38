// Stand-in for iTween (the tween library for Unity): only the members the game calls.
// Each call adds an iTween component to the target that animates over "time" seconds of game
// time (Time.deltaTime), ends on the exact target value and removes itself. A "looptype"
// pingPong tween runs there and back until iTween.Stop.
// Keys used: "x","y","z" (single axes; the others keep their value), "position", "scale",
// "alpha", "time", "easetype", "looptype", "isLocal". RotateBy's x/y/z are fractions of a turn.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInBack, easeOutBack, easeOutCirc, easeOutCubic, easeOutQuad }
	public enum LoopType { none, pingPong }

	private enum eKind { move, scale, rotate, fade }

	private eKind _kind;
	private bool _isLocal;
	private float _time;
	private EaseType _easeType = EaseType.linear;
	private LoopType _loopType = LoopType.none;
	private float _elapsed;
	private Vector3 _start;
	private Vector3 _end;
	// Fade: the renderers and their alpha at the start.
	private Renderer[] _renderers;
	private float[] _startAlpha;
	private float _endAlpha;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = add(target, eKind.move, args);
		Transform trans = target.transform;
		tween._start = tween._isLocal ? trans.localPosition : trans.position;
		tween._end = targetVector(args, "position", tween._start);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween tween = add(target, eKind.scale, args);
		tween._start = target.transform.localScale;
		tween._end = targetVector(args, "scale", tween._start);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		iTween tween = add(target, eKind.rotate, args);
		Transform trans = target.transform;
		Vector3 start = tween._isLocal ? trans.localEulerAngles : trans.eulerAngles;
		tween._end = targetVector(args, null, start);
		// Start from the same angles taken the short way round to the end.
		tween._start = new Vector3(tween._end.x - shortAngle(tween._end.x - start.x),
		                           tween._end.y - shortAngle(tween._end.y - start.y),
		                           tween._end.z - shortAngle(tween._end.z - start.z));
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		iTween tween = add(target, eKind.rotate, args);
		tween._isLocal = true;
		tween._start = target.transform.localEulerAngles;
		Vector3 amount = targetVector(args, null, new Vector3(0f, 0f, 0f));
		tween._end = new Vector3(tween._start.x + amount.x * 360f,
		                         tween._start.y + amount.y * 360f,
		                         tween._start.z + amount.z * 360f);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		iTween tween = add(target, eKind.fade, args);
		tween._renderers = target.GetComponentsInChildren<Renderer>();
		tween._startAlpha = new float[tween._renderers.Length];
		for (int i = 0; i < tween._renderers.Length; i++)
			tween._startAlpha[i] = tween._renderers[i].material.color.a;
		tween._endAlpha = toFloat(args["alpha"]);
	}

	/// <summary>
	/// Stops every iTween running on the target where it stands.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.transform.GetComponents<iTween>()) {
			tween.enabled = false;
			Destroy(tween);
		}
	}

	// A new tween replaces one of the same kind still running on the target.
	private static iTween add(GameObject target, eKind kind, Hashtable args)
	{
		foreach (iTween old in target.transform.GetComponents<iTween>()) {
			if (old._kind == kind) {
				old.enabled = false;
				Destroy(old);
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		tween._time = args.ContainsKey("time") ? toFloat(args["time"]) : 1f;
		if (args.ContainsKey("easetype"))
			tween._easeType = (EaseType)args["easetype"];
		if (args.ContainsKey("looptype"))
			tween._loopType = (LoopType)args["looptype"];
		if (args.ContainsKey("isLocal"))
			tween._isLocal = (bool)args["isLocal"];
		return tween;
	}

	// The whole vector under vectorKey, else "x"/"y"/"z" over the current value.
	private static Vector3 targetVector(Hashtable args, string vectorKey, Vector3 current)
	{
		if (vectorKey != null && args.ContainsKey(vectorKey))
			return (Vector3)args[vectorKey];
		return new Vector3(args.ContainsKey("x") ? toFloat(args["x"]) : current.x,
		                   args.ContainsKey("y") ? toFloat(args["y"]) : current.y,
		                   args.ContainsKey("z") ? toFloat(args["z"]) : current.z);
	}

	// The code passes ints and floats alike.
	private static float toFloat(object value)
	{
		return Convert.ToSingle(value);
	}

	private static float shortAngle(float delta)
	{
		delta %= 360f;
		if (delta > 180f)
			delta -= 360f;
		else if (delta < -180f)
			delta += 360f;
		return delta;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		if (_loopType == LoopType.pingPong) {
			// There and back, one leg per "time".
			float legs = _time > 0f ? _elapsed / _time : 0f;
			int leg = (int)legs;
			float t = legs - leg;
			apply(ease(leg % 2 == 0 ? t : 1f - t));
			return;
		}
		if (_elapsed >= _time) {
			apply(1f);
			enabled = false;
			Destroy(this);
			return;
		}
		apply(ease(_elapsed / _time));
	}

	private float ease(float t)
	{
		const float s = 1.70158f;	// overshoot of the back curves
		float u = t - 1f;
		switch (_easeType) {
		case EaseType.easeInBack:
			return t * t * ((s + 1f) * t - s);
		case EaseType.easeOutBack:
			return u * u * ((s + 1f) * u + s) + 1f;
		case EaseType.easeOutCirc:
			return MathF.Sqrt(1f - u * u);
		case EaseType.easeOutCubic:
			return u * u * u + 1f;
		case EaseType.easeOutQuad:
			return t * (2f - t);
		default:
			return t;
		}
	}

	// Sets the value at progress p (0 = start, 1 = end; the back curves go a little beyond).
	private void apply(float p)
	{
		if (_kind == eKind.fade) {
			for (int i = 0; i < _renderers.Length; i++) {
				Material mat = _renderers[i].material;
				Color c = mat.color;
				float alpha = p == 1f ? _endAlpha : _startAlpha[i] + (_endAlpha - _startAlpha[i]) * p;
				mat.color = new Color(c.r, c.g, c.b, alpha);
			}
			return;
		}

		Vector3 value = p == 1f ? _end : new Vector3(_start.x + (_end.x - _start.x) * p,
		                                               _start.y + (_end.y - _start.y) * p,
		                                               _start.z + (_end.z - _start.z) * p);
		Transform trans = transform;
		switch (_kind) {
		case eKind.move:
			if (_isLocal)
				trans.localPosition = value;
			else
				trans.position = value;
			break;
		case eKind.scale:
			trans.localScale = value;
			break;
		case eKind.rotate:
			if (_isLocal)
				trans.localEulerAngles = value;
			else
				trans.eulerAngles = value;
			break;
		}
	}
}
