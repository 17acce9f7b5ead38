// Stand-in for the game's leaderboard service wrapper (Game Center): only the members the game
// calls. Nobody is signed in: nothing is shown or sent, each call logs so.
using UnityEngine;

public static class WBGameCenter
{
	public static void ShowLeaderboard()
	{
		Debug.Log("WBGameCenter.ShowLeaderboard: not signed in, no leaderboard to show.");
	}

	public static void ReportScore(string leaderboardId, int score)
	{
		Debug.Log("WBGameCenter.ReportScore(" + leaderboardId + ", " + score + "): not signed in, score not sent.");
	}
}
