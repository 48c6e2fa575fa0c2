using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Runs the built player as its own process (engine and game state are static per process) on a
	/// data folder, with typed commands on standard input, and gives back what it printed.
	/// </summary>
	public sealed class Player : IDisposable
	{
		public readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		public string Run(params string[] commands)
		{
			string dll = Path.Combine(AppContext.BaseDirectory, "player.dll");
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			foreach (string a in new[] { dll, "--data", data }) start.ArgumentList.Add(a);
			using Process p = Process.Start(start);
			var err = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(string.Join("\n", commands) + "\n");
			p.StandardInput.Close();
			bool exited = p.WaitForExit(180_000);
			if (!exited) p.Kill(true);
			string log = err.Result;
			Assert.True(exited, "the player did not end in time\n" + output.Result + "\n" + Tail(log));
			Assert.True(p.ExitCode == 0, "the player failed\n" + output.Result + "\n" + Tail(log));
			lastLog = log;
			return output.Result;
		}

		/// <summary>The standard error of the last run (game logs), for failure messages.</summary>
		public string lastLog = "";

		static string Tail(string s) { return s.Length > 4000 ? s.Substring(s.Length - 4000) : s; }

		public void Dispose() { try { Directory.Delete(data, true); } catch (IOException) { } }
	}
}
