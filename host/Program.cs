// The start: boots the game at LoadingScene and reads the player's touches, one command a line.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		GameHost.Boot(Environment.GetEnvironmentVariable("GAME_SAVE") ?? "save/PlayerPrefs.txt");
		string line;
		while (!GameHost.Quit && (line = Console.ReadLine()) != null)
		{
			string output = GameHost.Execute(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		return 0;
	}
}
