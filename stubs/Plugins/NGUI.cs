// Stand-in for NGUI 2.x (widgets, stretch, button message/offset and the position/scale/alpha tweens):
// only the members the game calls. Nothing is drawn; the widgets hold what the game sets on them.
using UnityEngine;

/// <summary>
/// A text widget.
/// </summary>
public class UILabel : MonoBehaviour
{
	public string text { get; set; } = "";
	public Color color { get; set; } = Color.white;
	public Color effectColor { get; set; } = Color.black;

	// Printed size in units of the font size (multiply by localScale for pixels): a glyph is
	// taken as half as wide as the line is high, so x = 0.5 per character of the longest line
	// and y = one per line.
	public Vector2 relativeSize
	{
		get {
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) {
				if (line.Length > longest)
					longest = line.Length;
			}
			return new Vector2(longest * 0.5f, lines.Length);
		}
	}
}

/// <summary>
/// A sprite widget: the name of its sprite in the atlas, its tint and its draw order.
/// </summary>
public class UISprite : MonoBehaviour
{
	public string spriteName { get; set; } = "";
	public Color color { get; set; } = Color.white;
	public int depth { get; set; }
}

/// <summary>
/// A sprite drawn only up to a fraction (0 = empty, 1 = full).
/// </summary>
public class UIFilledSprite : UISprite
{
	public float fillAmount { get; set; } = 1f;
}

/// <summary>
/// Stretches a widget to a part of the screen. The stand-in has no screen, so it only keeps the
/// size relative to the screen (1 = the whole width or height).
/// </summary>
public class UIStretch : MonoBehaviour
{
	public Vector2 relativeSize = new Vector2(1f, 1f);
}

/// <summary>
/// The message a button sends when pressed; the game sets its functionName. The host's tap sends
/// a handler itself (GameHost.Tap).
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public string functionName;
}

/// <summary>
/// Moves a button a little while it is pressed. The game only switches it on and off (enabled)
/// while a window is open; the stand-in has no press to offset.
/// </summary>
public class UIButtonOffset : MonoBehaviour
{
}

/// <summary>
/// Base of the NGUI tweens. A tween runs on real time (the game pauses with timeScale 0 while
/// they play): it waits delay seconds, then goes from its start to its end over duration
/// seconds, sets the exact end value, disables itself and sends callWhenFinished to
/// eventReceiver. It starts when enabled; enabling it again after it finished replays it.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private bool _forward = true;
	// Real seconds since the tween (re)started, delay included.
	private float _elapsed;
	private float _lastTime;

	/// <summary>
	/// Restarts the tween: forward from `from` to `to`, or back from `to` to `from`.
	/// </summary>
	public void Play(bool forward)
	{
		_forward = forward;
		_elapsed = 0f;
		_lastTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	/// <summary>
	/// Puts the tween back at its start value.
	/// </summary>
	public void Reset()
	{
		_elapsed = 0f;
		_lastTime = Time.realtimeSinceStartup;
		Apply(_forward ? 0f : 1f);
	}

	protected void OnEnable()
	{
		if (isFinished())
			_elapsed = 0f;
		_lastTime = Time.realtimeSinceStartup;
	}

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		_elapsed += now - _lastTime;
		_lastTime = now;
		if (_elapsed < delay)
			return;

		if (isFinished()) {
			Apply(_forward ? 1f : 0f);
			enabled = false;
			if (eventReceiver && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this);
			return;
		}
		float factor = (_elapsed - delay) / duration;
		Apply(_forward ? factor : 1f - factor);
	}

	private bool isFinished()
	{
		return _elapsed >= delay + duration;
	}

	/// <summary>
	/// Sets the tweened value at factor (0 = from, 1 = to).
	/// </summary>
	protected abstract void Apply(float factor);

	/// <summary>
	/// Straight line from a to b; ends exactly on b.
	/// </summary>
	protected static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		if (t >= 1f)
			return b;
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}
}

/// <summary>
/// Tweens the local position.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor)
	{
		transform.localPosition = Lerp(from, to, factor);
	}
}

/// <summary>
/// Tweens the alpha of every widget under its object, as on a panel.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Apply(float factor)
	{
		float alpha = factor >= 1f ? to : from + (to - from) * factor;
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		foreach (UILabel label in GetComponentsInChildren<UILabel>())
			label.color = new Color(label.color.r, label.color.g, label.color.b, alpha);
	}
}

/// <summary>
/// Tweens the local scale.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void Apply(float factor)
	{
		transform.localScale = Lerp(from, to, factor);
	}
}
