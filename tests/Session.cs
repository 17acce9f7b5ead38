// Plays a session through the host, as a player would: a fresh process started at LoadingScene with
// its own save file, fed typed commands. Returns what it printed; Save reads the save it left.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public sealed class Session
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public string SavePath { get { return Path.Combine(Dir, "PlayerPrefs.txt"); } }
	// The rolls: the same every run.
	public string Seed = "0";

	static readonly string RepoRoot = typeof(Session).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

	public Session() { Directory.CreateDirectory(Dir); }

	// Writes save entries before the start: "key", type and value as PlayerPrefs keeps them.
	public void Preset(params string[] lines) { File.AppendAllLines(SavePath, lines.Select(l => l.Replace(' ', '\t'))); }

	public string Play(params string[] commands)
	{
		var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = RepoRoot, UseShellExecute = false,
		};
		psi.Environment["GAME_SAVE"] = SavePath;
		psi.Environment["GAME_SEED"] = Seed;
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			foreach (string c in commands) p.StandardInput.WriteLine(c);
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000), "the host did not end");
			Assert.True(err.Result.Length == 0, "scripts threw:\n" + err.Result);
			return output;
		}
	}

	// A save past the loading screen's migration (which would reset scores, ranks and stages), with these entries.
	public static Session Past(params string[] save)
	{
		var s = new Session();
		s.Preset("CheckData int 7");
		s.Preset(save);
		return s;
	}

	// What show or where printed for the path, each time in order.
	public static List<string> All(string output, string path)
	{
		return output.Split('\n').Where(l => l.StartsWith(path + ":")).Select(l => l.Substring(path.Length + 1).Trim()).ToList();
	}

	public static string Line(string output, string path) { return All(output, path).FirstOrDefault(); }

	public Dictionary<string, string> Save()
	{
		return File.ReadAllLines(SavePath).Select(l => l.Split('\t')).Where(p => p.Length == 3)
			.ToDictionary(p => p[0].TrimStart('\uFEFF'), p => p[2]);
	}
}
