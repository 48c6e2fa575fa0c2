using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// Joins the device clock stand-in (stubs/DeviceClock): the player runs itself again with the clock
/// preloaded, and at each frame sets the wall clock to the time at start plus the game time, so the
/// game's timers on DateTime.UtcNow move with its frames as they would on a phone.
/// </summary>
static class DeviceClock
{
	const string Library = "libdeviceclock.so";

	[DllImport(Library)]
	static extern void deviceclock_set(double seconds);

	static bool loaded { get { return (Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "").Contains(Library); } }

	/// <summary>The exit code of the run with the clock, or null when this run has it (or it wasn't built).</summary>
	public static int? Relaunch()
	{
		string library = Path.Combine(AppContext.BaseDirectory, Library);
		if (loaded || !File.Exists(library)) return null;
		var start = new ProcessStartInfo(Environment.ProcessPath);
		if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet") start.ArgumentList.Add(typeof(DeviceClock).Assembly.Location);
		foreach (string arg in Environment.GetCommandLineArgs().Skip(1)) start.ArgumentList.Add(arg);
		start.Environment["LD_PRELOAD"] = library;
		using (Process run = Process.Start(start))
		{
			run.WaitForExit();
			return run.ExitCode;
		}
	}

	public static void Follow()
	{
		if (loaded) UnityEngine.EngineHost.frameStarted += () => deviceclock_set(UnityEngine.Time.unscaledTime);
	}
}
