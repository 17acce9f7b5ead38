// Stand-in for the Unity 4 engine: time, application, input, logging and device facts.
using System;

namespace UnityEngine
{
	public static class Time
	{
		// Scaled by timeScale; realtimeSinceStartup is not.
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float time { get { return Engine.time; } }
		public static float realtimeSinceStartup { get { return Engine.realtime; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
	}

	public static class Application
	{
		public static string loadedLevelName { get { return Engine.loadedLevel; } }
		// Loads at the end of the frame, through the host's scene list.
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		// Scenes are part of the build here, so they are always fully streamed.
		public static float GetStreamProgressForLevel(string levelName) { return 1; }
		public static void OpenURL(string url) { Engine.Out.WriteLine("open URL: " + url); }
		public static void Quit() { Engine.QuitRequested = true; }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Korean, English }

	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public enum KeyCode { None, Escape }
	public enum EventType { KeyUp }

	public static class Input
	{
		// True during the frame after the host typed the key.
		public static bool GetKeyUp(KeyCode key) { return Engine.keyUp == key; }
	}

	public class Event
	{
		public static Event current { get; internal set; }
		public EventType type { get; internal set; }
		public KeyCode keyCode { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine("log: " + message); }
	}
}
