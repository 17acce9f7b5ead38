// Stand-in for the game's Facebook service wrapper (sign-in, friends' scores, like, share,
// invite): only the members the game calls. Nobody is ever signed in: each call logs so and
// changes nothing.
using UnityEngine;

public class WBFaceBook
{
	public static WBFaceBook instance = new WBFaceBook();

	// Set by the lobby to ask for friends' scores once signed in.
	public bool IsGetFacebookScore;

	public void Login()
	{
		notSignedIn("Login");
	}

	public void GameScores()
	{
		notSignedIn("GameScores");
	}

	public void Like()
	{
		notSignedIn("Like");
	}

	public void Brag()
	{
		notSignedIn("Brag");
	}

	public void ChallengerInvite()
	{
		notSignedIn("ChallengerInvite");
	}

	private void notSignedIn(string call)
	{
		Debug.Log("WBFaceBook." + call + ": not signed in to Facebook, nothing done.");
	}
}
