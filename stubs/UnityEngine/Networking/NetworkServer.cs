// Stand-in for Unity's networking (UNet), not Unity itself: the server. It listens on the loopback
// address (127.0.0.1) at the port given to Listen; remote connections get ids 1 and up, the host's own
// client is connection 0 here. Handlers run on the main thread (see NetworkLoop).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
	public static class NetworkServer
	{
		static TcpListener listener;
		static int lastConnectionId;
		static readonly Dictionary<int, NetworkConnection> connections = new Dictionary<int, NetworkConnection>();
		static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

		// Listens once: a server that is already listening keeps its socket. The port is recorded with the
		// match, so that a player joining it finds the host.
		public static bool Listen(MatchInfo matchInfo, int port)
		{
			if (listener == null)
			{
				TcpListener l = new TcpListener(IPAddress.Loopback, port);
				try { l.Start(); }
				catch (SocketException e)
				{
					Debug.LogError("NetworkServer cannot listen on 127.0.0.1:" + port + ": " + e.Message);
					return false;
				}
				listener = l;
				Thread thread = new Thread(() => Accept(l));
				thread.IsBackground = true;
				thread.Start();
			}
			if (matchInfo != null)
			{
				matchInfo.address = "127.0.0.1";
				matchInfo.port = port;
				MatchStore.SetHostPort(matchInfo.networkId, port);
			}
			return true;
		}

		static void Accept(TcpListener l)
		{
			while (true)
			{
				TcpClient tcp;
				try { tcp = l.AcceptTcpClient(); }
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
				tcp.NoDelay = true;
				NetworkConnection conn = new NetworkConnection(Interlocked.Increment(ref lastConnectionId), tcp);
				conn.received = Received;
				conn.lost = Lost;
				NetworkLoop.Post(() =>
				{
					if (listener != l) { conn.Close(); return; }
					connections[conn.connectionId] = conn;
					NetworkMessage.Invoke(handlers, conn, MsgType.Connect, new byte[0]);
				});
				conn.StartReading();
			}
		}

		// The host's own client: an in-process pair, connection 0 on this side and -1 on the client's.
		internal static NetworkConnection AddLocalClient(NetworkClient client)
		{
			NetworkConnection.LocalPair(0, -1, out NetworkConnection serverSide, out NetworkConnection clientSide);
			serverSide.received = Received;
			connections[0] = serverSide;
			NetworkLoop.Post(() => { if (serverSide.isOpen) NetworkMessage.Invoke(handlers, serverSide, MsgType.Connect, new byte[0]); });
			return clientSide;
		}

		static void Received(NetworkConnection conn, short msgType, byte[] payload) { NetworkMessage.Invoke(handlers, conn, msgType, payload); }

		static void Lost(NetworkConnection conn)
		{
			connections.Remove(conn.connectionId);
			NetworkMessage.Invoke(handlers, conn, MsgType.Disconnect, new byte[0]);
		}

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }

		public static bool SendToAll(short msgType, MessageBase msg)
		{
			bool sent = true;
			foreach (NetworkConnection conn in new List<NetworkConnection>(connections.Values))
				sent &= conn.Send(msgType, msg);
			return sent;
		}

		public static void SendToClient(int connectionId, short msgType, MessageBase msg)
		{
			if (connections.TryGetValue(connectionId, out NetworkConnection conn)) conn.Send(msgType, msg);
			else Debug.LogError("Failed to send message to connection ID '" + connectionId + "', not found in connection list");
		}

		// Stops listening, closes every connection and forgets the handlers, as UNet's server shutdown does.
		internal static void Shutdown()
		{
			if (listener != null) listener.Stop();
			listener = null;
			foreach (NetworkConnection conn in connections.Values) conn.Close();
			connections.Clear();
			handlers.Clear();
			lastConnectionId = 0;
		}
	}
}
