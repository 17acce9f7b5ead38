// What the Unity player does for the game's scripts: it loads the scene list, starts at
// LoadingScene, steps frames and turns typed commands into the player's touches.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GameHost
{
	public static bool Quit { get { return Engine.QuitRequested; } }

	// Starts the game at LoadingScene with the save kept at savePath.
	public static void Boot(string savePath)
	{
		PlayerPrefs.FilePath = savePath;
		Resources.Root = FindResources();
		Scenes.Register();
		// Each launch rolls anew, as Unity seeds from the clock; GAME_SEED fixes the rolls.
		string seed = Environment.GetEnvironmentVariable("GAME_SEED");
		Engine.Start("LoadingScene", seed != null ? int.Parse(seed, CultureInfo.InvariantCulture) : Environment.TickCount);
	}

	static string FindResources()
	{
		for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
			if (Directory.Exists(Path.Combine(dir, "Resources")) && Directory.Exists(Path.Combine(dir, "host"))) return Path.Combine(dir, "Resources");
		for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
			if (Directory.Exists(Path.Combine(dir, "Resources")) && Directory.Exists(Path.Combine(dir, "host"))) return Path.Combine(dir, "Resources");
		return "Resources";
	}

	// One command; returns what it prints (empty for most).
	public static string Execute(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return "";
		var inv = CultureInfo.InvariantCulture;
		switch (w[0])
		{
			case "wait":
				Engine.Run(float.Parse(w[1], inv));
				return "";
			case "show":
				return Show(Rest(line, 1));
			case "where":
				return Where(Rest(line, 1));
			case "tap":
				return Tap(w[1], w[2], w.Length > 3 ? Rest(line, 3) : null);
			case "drag":
				// The path may hold spaces ("UI Root (2D)/..."): X and Y are the last two words.
				string stickPath = line.Trim();
				for (int i = 0; i < 2; i++) stickPath = stickPath.Substring(0, stickPath.LastIndexOfAny(new[] { ' ', '\t' })).TrimEnd();
				GameObject stick = GameObject.Find(Rest(stickPath, 1));
				if (stick == null) return "no object " + Rest(stickPath, 1);
				stick.transform.localPosition = new Vector3(float.Parse(w[w.Length - 2], inv), float.Parse(w[w.Length - 1], inv), 0);
				Engine.Step();
				return "";
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				Engine.Step();
				return "";
			case "pause":
			case "resume":
				Engine.ApplicationPause(w[0] == "pause");
				Engine.Step();
				return "";
			case "quit":
				Engine.ApplicationQuit();
				return "";
			default:
				return "unknown command: " + w[0];
		}
	}

	static string Rest(string line, int words)
	{
		string s = line.Trim();
		for (int i = 0; i < words; i++) s = s.Substring(s.IndexOfAny(new[] { ' ', '\t' })).TrimStart();
		return s;
	}

	// What an NGUI button does when touched: sends the handler to the object, with the button.
	// A check box sends its new state instead: "true" or "false" in place of the button.
	static string Tap(string objectPath, string handler, string buttonPath)
	{
		GameObject target = Engine.Lookup(objectPath);
		if (target == null) return "no object " + objectPath;
		if (buttonPath == "true" || buttonPath == "false")
		{
			target.SendMessage(handler, buttonPath == "true");
			Engine.Step();
			return "";
		}
		GameObject button = buttonPath == null ? null : GameObject.Find(buttonPath) ?? Engine.Lookup(buttonPath);
		if (buttonPath != null && button == null) return "no button " + buttonPath;
		// A button that is not shown (it or a parent inactive) takes no touch, nor does one whose collider is off.
		if (button != null && !button.activeInHierarchy) return "button hidden: " + buttonPath;
		Collider collider = button != null ? button.GetComponent<Collider>() : null;
		if (collider != null && !collider.enabled) return "button off: " + buttonPath;
		if (button != null && OffScreen(button.transform)) return "button off screen: " + buttonPath;
		if (button != null) target.SendMessage(handler, button);
		else target.SendMessage(handler);
		Engine.Step();
		return "";
	}

	// NGUI's camera sees a 1136 x 640 screen. Here the anchors sit at its centre, so a button the screen
	// shows lies within a screen's width and height of it; a menu moved aside lies further.
	static bool OffScreen(Transform button)
	{
		Vector3 p = button.root.InverseTransformPoint(button.position);
		return Math.Abs(p.x) > 1136 || Math.Abs(p.y) > 640;
	}

	// Where an object is on screen: its world position and scale, and how full a filled sprite (a bar) is.
	static string Where(string path)
	{
		GameObject go = Engine.Lookup(path);
		if (go == null) return path + ": missing";
		UIFilledSprite bar = go.GetComponents<UIFilledSprite>().FirstOrDefault();
		return path + ": at " + go.transform.position + " scale " + go.transform.localScale
			+ (bar != null ? " fill " + bar.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "");
	}

	// A label's text, a sprite's name (either marked when the widget is off), or the active state;
	// "scene" is the loaded scene's name.
	static string Show(string path)
	{
		if (path == "scene") return "scene: " + Application.loadedLevelName;
		GameObject go = Engine.Lookup(path);
		if (go == null) return path + ": missing";
		UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
		if (label != null) return path + ": " + label.text + (label.enabled ? "" : " (hidden)");
		UISprite sprite = go.GetComponents<UISprite>().FirstOrDefault();
		if (sprite != null) return path + ": " + sprite.spriteName + (sprite.enabled ? "" : " (hidden)");
		return path + ": " + (go.activeInHierarchy ? "active" : "inactive");
	}
}
