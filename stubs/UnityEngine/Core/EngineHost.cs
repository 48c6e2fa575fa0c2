// Stand-in for the Unity player loop, for the host program (not a Unity API): runs one frame at a time
// in Unity's order, advances Time by a fixed step, and passes application pause and quit to the game.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Seconds of game time per frame.</summary>
		public static float frameStep = 1f / 30f;
		/// <summary>Raised at each frame start once Time has moved (for the host, e.g. the device clock).</summary>
		public static event Action frameStarted;
		/// <summary>Set by Quit() and Application.Quit().</summary>
		public static bool quitRequested;
		/// <summary>The project's script execution order, as far as it goes here: these scripts wake before the
		/// others of an object tree that becomes active.</summary>
		public static readonly HashSet<Type> earlyScripts = new HashSet<Type>();

		internal static int holdCount;
		internal static bool holding { get { return holdCount > 0; } }
		internal static bool inFrame, atEndOfFrame;
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Behaviour> live = new List<Behaviour>(), pendingStart = new List<Behaviour>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		const double fixedStep = 0.02;
		static double fixedTime;

		/// <summary>Runs an action on the main thread at the start of the next frame (thread-safe).</summary>
		public static void Post(Action a) { posted.Enqueue(a); }

		/// <summary>Frames run as a task on this scheduler, so a ContinueWith that game code starts in a
		/// frame runs its continuation on the main thread at the next frame start.</summary>
		static readonly MainThreadScheduler scheduler = new MainThreadScheduler();

		public static void Frame()
		{
			scheduler.main = Thread.CurrentThread;
			// Unity's main thread has a synchronization context that posts to the next frame
			if (!(SynchronizationContext.Current is MainThreadContext)) SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
			var frame = new Task(FrameBody);
			frame.RunSynchronously(scheduler);
			if (frame.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(frame.Exception.InnerException).Throw();
		}

		static void FrameBody()
		{
			inFrame = true;
			Time.frameCount++;
			Time.unscaledDeltaTime = frameStep;
			Time.deltaTime = frameStep * Time.timeScale;
			Time.unscaled += frameStep;
			Time.scaled += Time.deltaTime;
			frameStarted?.Invoke();
			Input.NextFrame();
			SceneManagement.SceneManager.LoadPending();
			while (posted.TryDequeue(out Action a))
				try { a(); } catch (Exception e) { LogException(e, null); }

			Behaviour[] starting = pendingStart.ToArray();
			pendingStart.Clear();
			foreach (Behaviour b in starting)
			{
				if (b.started || !b.enableCalled || b.destroyed) continue;
				b.started = true;
				if (Messages.Send(b, "Start") is IEnumerator routine && b is MonoBehaviour m) m.StartCoroutine(routine);
			}
			if (Time.frameCount == 1) SendAll("OnApplicationFocus", true); // the app gains focus as it starts
			for (; fixedTime + fixedStep <= Time.scaled; fixedTime += fixedStep) Broadcast("FixedUpdate");
			Broadcast("Update");
			RunCoroutines(false);
			Broadcast("LateUpdate");
			atEndOfFrame = true;
			RunCoroutines(true);
			atEndOfFrame = false;
			Object[] dying = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in dying) Object.DestroyImmediate(o);
			inFrame = false;
		}

		/// <summary>Runs frames until the given game time (unscaled) has passed.</summary>
		public static void Advance(float seconds)
		{
			double end = Time.unscaled + seconds - 1e-6;
			while (Time.unscaled < end) Frame();
		}

		static void Broadcast(string message)
		{
			live.RemoveAll(b => { bool gone = !b.enableCalled || b.destroyed; if (gone) b.inLive = false; return gone; });
			foreach (Behaviour b in live.ToArray())
				if (b.enableCalled && b.started && !b.destroyed) Messages.Send(b, message);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			coroutines.RemoveAll(c => c.done);
			foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(endOfFrame)) c.Step();
		}

		/// <summary>Sends a message to every awake component of the active objects.</summary>
		static void SendAll(string message, params object[] args)
		{
			foreach (GameObject root in GameObject.roots.ToArray())
				if (root.activeSelf)
					foreach (GameObject go in root.Walk(true).ToArray())
						foreach (Component c in go.components.ToArray())
							if (c.awoken && !c.destroyed) Messages.Send(c, message, args);
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			Application.isFocused = !paused;
			SendAll("OnApplicationPause", paused);
			SendAll("OnApplicationFocus", !paused);
		}

		public static void Quit()
		{
			SendAll("OnApplicationQuit");
			quitRequested = true;
			// then every object goes (OnDisable, OnDestroy): at the end of the frame when the game quits in one
			foreach (GameObject root in GameObject.roots.ToArray())
				if (inFrame) Object.Destroy(root); else Object.DestroyImmediate(root);
		}

		sealed class MainThreadScheduler : TaskScheduler
		{
			internal Thread main;
			protected override void QueueTask(Task t)
			{
				Post(() => { TryExecuteTask(t); if (t.IsFaulted) LogException(t.Exception.InnerException, null); });
			}
			protected override bool TryExecuteTaskInline(Task t, bool queued) { return Thread.CurrentThread == main && TryExecuteTask(t); }
			protected override IEnumerable<Task> GetScheduledTasks() { return null; }
		}

		sealed class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) { EngineHost.Post(() => d(state)); }
		}

		internal static void LogException(Exception e, Object context) { Debug.LogException(e, context); }
		internal static void LogError(string message, Object context) { Debug.LogError(message, context); }
	}
}
