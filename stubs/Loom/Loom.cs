// Replacement for Loom (Frankfort.Threading): StartSingleThread runs the work on a real thread;
// DispatchToMainThread queues an action that the frame loop runs on the main thread.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Frankfort.Threading
{
	public static class Loom
	{
		static readonly Queue<Action> queue = new Queue<Action>();

		public static Thread StartSingleThread(ThreadStart work)
		{
			Thread t = new Thread(work) { IsBackground = true };
			t.Start();
			return t;
		}
		public static void DispatchToMainThread(Action action)
		{
			lock (queue) queue.Enqueue(action);
		}
		// called by the frame loop each frame
		public static void RunQueued()
		{
			while (true)
			{
				Action a;
				lock (queue)
				{
					if (queue.Count == 0) return;
					a = queue.Dequeue();
				}
				a();
			}
		}
	}
}
