// Stand-in for the NGUI HUDText add-on (HUDText and UIFollowTarget, in the game's customised form:
// Add takes a delay and a scale, UIFollowTarget has targetPos): only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating texts over a target (damage, score, "CRITICAL"). Each added text shows after its
/// delay and is gone stayDuration seconds later (real time, like the NGUI tweens).
/// </summary>
public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public float showTime;	// realtimeSinceStartup when it appears
		public float endTime;	// realtimeSinceStartup when it is gone
	}

	// The texts added and not yet expired (including those still waiting for their delay).
	public readonly List<Entry> entries = new List<Entry>();

	public void Add(object obj, Color c, float stayDuration, float delay, float scale)
	{
		Entry entry = new Entry();
		entry.text = obj.ToString();
		entry.showTime = Time.realtimeSinceStartup + delay;
		entry.endTime = entry.showTime + stayDuration;
		entries.Add(entry);
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		entries.RemoveAll(e => e.endTime <= now);
	}
}

/// <summary>
/// Keeps a UI object over a world object. targetPos is the last position of the target; it
/// stays there once the target is gone. The stand-in's cameras do not project, so the object
/// is placed at that point itself.
/// </summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Vector3 targetPos;
	public Camera gameCamera;
	public Camera uiCamera;

	void LateUpdate()
	{
		if (target)
			targetPos = target.position;
		transform.position = targetPos;
	}
}
