// Stand-in for Unity's networking (UNet), not Unity itself: one end of a connection. A remote connection
// is a TCP socket on the loopback address carrying frames (int length, short msgType, payload written by
// the message's Serialize); the host's own client and server are an in-process pair of connections.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
	public class NetworkConnection
	{
		public int connectionId;

		readonly TcpClient tcp;
		readonly NetworkStream stream;
		// The other end of an in-process pair.
		NetworkConnection peer;
		volatile bool closed;
		// Set by the owner (server or client): a received message, and the far end going away.
		internal Action<NetworkConnection, short, byte[]> received;
		internal Action<NetworkConnection> lost;

		internal NetworkConnection(int connectionId, TcpClient tcp)
		{
			this.connectionId = connectionId;
			this.tcp = tcp;
			stream = tcp.GetStream();
		}

		NetworkConnection(int connectionId) { this.connectionId = connectionId; }

		internal static void LocalPair(int idA, int idB, out NetworkConnection a, out NetworkConnection b)
		{
			a = new NetworkConnection(idA);
			b = new NetworkConnection(idB);
			a.peer = b;
			b.peer = a;
		}

		internal bool isOpen { get { return !closed; } }

		internal bool Send(short msgType, MessageBase msg)
		{
			if (closed) return false;
			NetworkWriter writer = new NetworkWriter();
			msg.Serialize(writer);
			byte[] payload = writer.ToArray();
			if (peer != null)
			{
				NetworkConnection to = peer;
				NetworkLoop.Post(() => { if (!to.closed) to.received(to, msgType, payload); });
				return true;
			}
			byte[] frame = new byte[6 + payload.Length];
			BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), payload.Length + 2);
			BitConverter.TryWriteBytes(new Span<byte>(frame, 4, 2), msgType);
			Buffer.BlockCopy(payload, 0, frame, 6, payload.Length);
			try { stream.Write(frame, 0, frame.Length); }
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { return false; }
			return true;
		}

		// Reads frames on a background thread; each message, and the end of the stream, is handled on the main thread.
		internal void StartReading()
		{
			Thread thread = new Thread(() =>
			{
				try
				{
					BinaryReader reader = new BinaryReader(stream);
					while (true)
					{
						int length = reader.ReadInt32();
						short msgType = reader.ReadInt16();
						byte[] payload = reader.ReadBytes(length - 2);
						if (payload.Length != length - 2) break;
						NetworkLoop.Post(() => { if (!closed) received(this, msgType, payload); });
					}
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { }
				NetworkLoop.Post(() =>
				{
					if (closed) return;
					Close();
					lost(this);
				});
			});
			thread.IsBackground = true;
			thread.Start();
		}

		// Closing from this side raises no loss here; the far end sees its stream end.
		internal void Close()
		{
			closed = true;
			if (tcp != null) tcp.Close();
		}
	}
}
