// Stand-in for the Firebase SDK's task extensions (Firebase.Extensions): a continuation that runs on the
// main thread, through the engine's synchronization context of the thread that asks for it. What it throws
// is logged, as the engine logs what a frame throws.
using System;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			return task.ContinueWith(t => Logged(() => continuation(t)), TaskScheduler.FromCurrentSynchronizationContext());
		}

		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
		{
			return task.ContinueWith(t => Logged(() => continuation(t)), TaskScheduler.FromCurrentSynchronizationContext());
		}

		static void Logged(Action run)
		{
			try { run(); }
			catch (Exception e) { UnityEngine.Debug.LogException(e); throw; }
		}
	}
}
