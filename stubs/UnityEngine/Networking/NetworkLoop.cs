// Stand-in for Unity's networking (UNet), not Unity itself: the main-thread side of the transport.
// Background threads (socket readers, the listener) and the in-process host pair queue their work here;
// it runs on the main thread at the start of the next frame, as UNet handles messages in its update.
using System;
using System.Collections.Concurrent;

namespace UnityEngine.Networking
{
	internal static class NetworkLoop
	{
		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

		static NetworkLoop() { Engine.FrameStarted += Run; }

		internal static void Post(Action action) { queue.Enqueue(action); }

		// Runs what was queued before this frame; what the handlers queue now waits for the next frame.
		static void Run()
		{
			int count = queue.Count;
			for (int i = 0; i < count && queue.TryDequeue(out Action action); i++)
				Engine.Run(action);
		}
	}
}
