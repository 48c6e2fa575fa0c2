using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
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

		public string Run(params string[] commands) { return Play(null, commands); }

		/// <summary>Runs the player as Run does, then plays on what it shows: each line it prints is handed to answer, whose
		/// commands are typed next; the input ends at the first line answered with null.</summary>
		public string Play(Func<string, string[]> answer, params string[] commands)
		{
			string dll = Path.Combine(AppContext.BaseDirectory, "player.dll");
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			foreach (string a in new[] { dll, "--data", data }) start.ArgumentList.Add(a);
			using Process p = Process.Start(start);
			var err = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(string.Join("\n", commands) + "\n");
			if (answer == null) p.StandardInput.Close(); else p.StandardInput.Flush();
			var output = answer == null ? p.StandardOutput.ReadToEndAsync() : Task.Run(() => Answer(p, answer));
			bool exited = p.WaitForExit(180_000);
			if (!exited) p.Kill(true);
			string log = err.Result;
			Assert.True(exited, "the player did not end in time\n" + output.Result + "\n" + Tail(log));
			Assert.True(p.ExitCode == 0, "the player failed\n" + output.Result + "\n" + Tail(log));
			lastLog = log;
			return output.Result;
		}

		static string Answer(Process p, Func<string, string[]> answer)
		{
			var o = new StringBuilder();
			bool typing = true;
			for (string line; (line = p.StandardOutput.ReadLine()) != null; )
			{
				o.Append(line).Append('\n');
				string[] more = typing ? answer(line) : null;
				if (more != null) { p.StandardInput.Write(string.Join("", more.Select(c => c + "\n"))); p.StandardInput.Flush(); }
				else if (typing) { typing = false; p.StandardInput.Close(); }
			}
			return o.ToString();
		}

		/// <summary>A record the game saved in the data folder (PlayerPrefs' file).</summary>
		public JsonNode Record(string name)
		{
			return JsonNode.Parse((string)JsonNode.Parse(File.ReadAllText(Path.Combine(data, "playerprefs.json")))["strings"][name]);
		}

		/// <summary>The ten records a backup holds (MenuUI's RecordDictionary), as this player saved them.</summary>
		public JsonObject Backup()
		{
			var records = new JsonObject();
			foreach (string name in new[] { "User", "Guide", "Quest", "Camp", "Area", "Catnip", "Mastery", "Boss", "Achievement", "Unlock" })
				records[char.ToLower(name[0]) + name.Substring(1) + "Record"] = Record(name + "Record");
			return records;
		}

		/// <summary>The server gives the records back by the game's own restore: a "recover" response, applied at the
		/// next start.</summary>
		public void Restore(JsonObject records)
		{
			Run("db responses/{uid}/restore " + new JsonObject { ["category"] = "recover", ["success"] = true, ["msg"] = records.ToJsonString() }.ToJsonString());
		}

		/// <summary>The standard error of the last run (game logs), for failure messages.</summary>
		public string lastLog = "";

		static string Tail(string s) { return s.Length > 4000 ? s.Substring(s.Length - 4000) : s; }

		public void Dispose() { try { Directory.Delete(data, true); } catch (IOException) { } }
	}
}
