// Stand-in for Unity's networking (UNet), not Unity itself: the main-thread side of the transport.
// Background threads (socket readers, the listener) and the in-process host pair queue their work here;
// it runs on the main thread after the Update calls of the next frame, as UNet handles messages after the scripts' updates.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	internal static class NetworkLoop
	{
		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
		static readonly List<Action> nextFrame = new List<Action>();

		static NetworkLoop() { Engine.UpdatesDone += Run; }

		internal static void Post(Action action) { queue.Enqueue(action); }

		// For the main thread: work for the next frame's network update, not this one's.
		internal static void PostNextFrame(Action action) { nextFrame.Add(action); }

		// Runs what is queued, including what the handlers queue on the way: the host's own client gets the
		// server's answers in the same update, as Unity's local client does.
		static void Run()
		{
			Action[] due = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action action in due) Engine.Run(action);
			while (queue.TryDequeue(out Action action))
				Engine.Run(action);
		}
	}
}
