using UnityEngine;

/// <summary>
/// Static helpers: NGUI tweens, floating labels, rounding, map bounds.
/// </summary>
public static class WBUtil
{
	public static Color ColorGrnHeal = new Color(0.4f, 1f, 0.3f);
	public static Color ColorOrgShot = new Color(1f, 0.6f, 0.1f);
	
	// Walkable battle area on XZ (Rect y holds z), the same plain square on every map.
	private const float MAP_HALF = 15f;
	// Default delay/duration of a colour tween (button feedback).
	private const float COLOR_TWEEN_TIME = 0.2f;
	
	//==============================================
	//	sound
	//==============================================
	// The prefab's sounds play on spawn only while effects are on, so every later instance follows the setting.
	public static void AudioControl(GameObject prefab)
	{
		if (!prefab) return;
		foreach (AudioSource audio in prefab.GetComponentsInChildren<AudioSource>()) {
			audio.playOnAwake = WBData.Sound[1];
		}
	}
	
	//==============================================
	//	labels and effects
	//==============================================
	// A short text rising above the hero (the camera keeps him at the screen centre).
	public static void FxLabel(string text, Color color)
	{
		GameObject go = (GameObject)GameObject.Instantiate(WBSource.GetFx(WBSource.eFxs.itemLabel));
		go.transform.parent = CameraControl.NguiAnchorCenter;
		go.transform.localScale = new Vector3(40f, 40f, 1f);
		
		UILabel label = go.GetComponent<UILabel>();
		label.text = text;
		label.color = color;
		
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if (!tween) tween = go.AddComponent<TweenPosition>();
		tween.from = new Vector3(0f, 60f, 0f);
		tween.to = new Vector3(0f, 140f, 0f);
		tween.delay = 0f;
		tween.duration = 0.8f;
		tween.Reset();
		tween.Play(true);
		
		GameObject.Destroy(go, 1f);
	}
	
	// The shine on an upgraded item icon; the caller keeps it to remove it later.
	public static GameObject FxUpgradeArm(Transform parent)
	{
		GameObject fx = (GameObject)GameObject.Instantiate(WBSource.GetFx(WBSource.eFxs.upgradeArm));
		fx.transform.parent = parent;
		fx.transform.localPosition = Vector3.zero;
		fx.transform.localRotation = Quaternion.identity;
		return fx;
	}
	
	// The big clear / game over text of the battle, dropping in from three times its size.
	public static void GameResultLabel(bool success, float posY = 0f)
	{
		GameSound.Play(success ? GameSound.eType.resultSuccess : GameSound.eType.resultFail);
		
		GameObject go = new GameObject("LABEL_Result");
		go.transform.parent = CameraControl.NguiAnchorCenter;
		go.transform.localPosition = new Vector3(0f, posY, 0f);
		
		UILabel label = go.AddComponent<UILabel>();
		label.text = success ? "CLEAR!" : "GAME OVER";
		label.color = success ? Color.yellow : Color.red;
		
		SetScaleTween(go.AddComponent<TweenScale>(), new Vector3(240f, 240f, 1f), new Vector3(80f, 80f, 1f), 0f, 0.3f);
		GameObject.Destroy(go, 2.5f);
	}
	
	// Printed width of a label: NGUI's size in font units times the font size (its scale).
	public static float GetLabelSize(UILabel label)
	{
		return label.relativeSize.x * label.transform.localScale.x;
	}
	
	/// <summary>
	/// Shrinks a one-line title: up to fitWidth wide it keeps size, from there to maxWidth its size
	/// goes down evenly to smallSize, wider ones stay at smallSize.
	/// </summary>
	public static void limitedLabelSize(UILabel label, float maxWidth, float fitWidth, float size, float smallSize)
	{
		float width = label.relativeSize.x * size;
		float scale = size;
		if (width >= maxWidth) scale = smallSize;
		else if (width > fitWidth) scale = size - (size - smallSize) * (width - fitWidth) / (maxWidth - fitWidth);
		label.transform.localScale = new Vector3(scale, scale, 1f);
	}
	
	//==============================================
	//	numbers
	//==============================================
	public static Rect GetMapSize()
	{
		return new Rect(-MAP_HALF, -MAP_HALF, MAP_HALF * 2f, MAP_HALF * 2f);
	}
	
	// The map area a body of this size can stand in with its centre.
	public static Rect GetMapSize(float sizeX, float sizeZ)
	{
		return new Rect(-MAP_HALF + sizeX * 0.5f, -MAP_HALF + sizeZ * 0.5f, MAP_HALF * 2f - sizeX, MAP_HALF * 2f - sizeZ);
	}
	
	public static float GetPointOne(float value)
	{
		return Mathf.Round(value * 10f) / 10f;
	}
	
	public static float GetPointThree(float value)
	{
		return Mathf.Round(value * 1000f) / 1000f;
	}
	
	// Shuffles the array in place and returns it.
	public static int[] GetShuffleArray(int[] array)
	{
		for (int i = array.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			int temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
		return array;
	}
	
	//==============================================
	//	tweens
	//==============================================
	// Sets the alpha of every widget under go to from at once, then to "to" after delay over duration;
	// the object's TweenAlpha keeps the callback a scene set on it (WIN_Confirm closes itself so).
	public static void SetAlphaTween(GameObject go, float from, float to, float delay, float duration)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (!tween) tween = go.AddComponent<TweenAlpha>();
		tween.from = from;
		tween.to = to;
		tween.delay = delay;
		tween.duration = duration;
		tween.Reset();
		tween.Play(true);
	}
	
	// Tints every widget under go; -1 takes the default, 0 / 0 applies at once. A null go is ignored.
	public static void SetColorTween(GameObject go, Color color, float delay = -1f, float duration = -1f)
	{
		if (!go) return;
		if (delay < 0f) delay = 0f;
		if (duration < 0f) duration = COLOR_TWEEN_TIME;
		
		ColorTween tween = go.GetComponent<ColorTween>();
		if (!tween) tween = go.AddComponent<ColorTween>();
		tween.To = color;
		tween.Begin(delay, duration);
	}
	
	// Moves go along its local x from -> to (the only axis the callers name).
	public static void SetMoveTween(GameObject go, string axis, float from, float to, float delay, float duration)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if (!tween) tween = go.AddComponent<TweenPosition>();
		
		Vector3 pos = go.transform.localPosition;
		tween.from = new Vector3(from, pos.y, pos.z);
		tween.to = new Vector3(to, pos.y, pos.z);
		tween.delay = delay;
		tween.duration = duration;
		tween.Reset();
		tween.Play(true);
	}
	
	// One frame of easing the mover toward the target on the ground (y 0); called every frame in slow motion.
	public static void SetMoveTweenObj(Transform mover, Transform target, float duration)
	{
		Vector3 goal = new Vector3(target.position.x, 0f, target.position.z);
		mover.position = Vector3.Lerp(mover.position, goal, Time.deltaTime / duration);
	}
	
	public static void SetScaleTween(TweenScale tween, Vector3 from, Vector3 to, float delay, float duration)
	{
		tween.from = from;
		tween.to = to;
		tween.delay = delay;
		tween.duration = duration;
		tween.Reset();
		tween.Play(true);
	}
	
	/// <summary>
	/// Changes the colour of every UISprite and UILabel under its GameObject on real time, like NGUI's
	/// tweens (windows fade while the game is paused), without touching alpha (alpha belongs to the
	/// window fades). Each frame covers its share of what is left, so every widget moves evenly from
	/// where it was when the change started.
	/// </summary>
	private class ColorTween : MonoBehaviour
	{
		public Color To;
		private float _start;
		private float _end;
		private float _last;
		
		public void Begin(float delay, float duration)
		{
			_start = _last = Time.realtimeSinceStartup + delay;
			_end = _start + duration;
			enabled = true;
			Update();
		}
		
		void Update()
		{
			float now = Time.realtimeSinceStartup;
			if (now < _start) return;
			
			float share = now >= _end ? 1f : (now - _last) / (_end - _last);
			_last = now;
			foreach (UISprite sprite in gameObject.GetComponentsInChildren<UISprite>()) {
				sprite.color = step(sprite.color, share);
			}
			foreach (UILabel label in gameObject.GetComponentsInChildren<UILabel>()) {
				label.color = step(label.color, share);
			}
			if (share >= 1f) enabled = false;
		}
		
		private Color step(Color c, float share)
		{
			return new Color(c.r + (To.r - c.r) * share, c.g + (To.g - c.g) * share, c.b + (To.b - c.b) * share, c.a);
		}
	}
}
