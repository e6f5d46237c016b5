// Stand-in for Unity's networking (UNet), not Unity itself: the main-thread side of the transport.
// Background threads (socket readers, the listener) and the in-process host pair queue their work here;
// it runs on the main thread after the Update calls of the next frame, as UNet handles messages after the scripts' updates.
using System;
using System.Collections.Concurrent;

namespace UnityEngine.Networking
{
	internal static class NetworkLoop
	{
		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

		static NetworkLoop() { Engine.UpdatesDone += Run; }

		internal static void Post(Action action) { queue.Enqueue(action); }

		// Runs what is queued, including what the handlers queue on the way: the host's own client gets the
		// server's answers in the same update, as Unity's local client does.
		static void Run()
		{
			while (queue.TryDequeue(out Action action))
				Engine.Run(action);
		}
	}
}
