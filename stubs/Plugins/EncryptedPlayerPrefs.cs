// Stand-in for the EncryptedPlayerPrefs plug-in (PlayerPrefs with encrypted values): only the
// members the game calls. Nothing is encrypted; the values live in the engine's PlayerPrefs
// under their own key space ("enc." + key), apart from the plain PlayerPrefs keys.
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	private const string _prefix = "enc.";

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(_prefix + key, value);
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(_prefix + key);
	}
}
