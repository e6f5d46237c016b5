// Stand-in for Unity's networking (UNet), not Unity itself: a client. Connect reaches the match's host
// over TCP on the loopback address, once: a second Connect keeps the first connection. The host's own
// client (StartHost) is connected in-process, with connection id -1.
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
	public class NetworkClient
	{
		readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		NetworkConnection m_Connection;
		bool connectCalled;
		// The manager that started this client, told when it loses its server.
		internal NetworkManager manager;

		public NetworkClient() { }

		public NetworkConnection connection { get { return m_Connection; } }
		public bool isConnected { get; private set; }

		public void Connect(MatchInfo matchInfo)
		{
			if (connectCalled) return;
			connectCalled = true;
			TcpClient tcp = new TcpClient();
			try { tcp.Connect(matchInfo.address, matchInfo.port); }
			catch (SocketException e)
			{
				Debug.LogError("NetworkClient cannot connect to " + matchInfo.address + ":" + matchInfo.port + ": " + e.Message);
				tcp.Close();
				NetworkLoop.Post(() => { if (connectCalled) Lost(null); });
				return;
			}
			tcp.NoDelay = true;
			m_Connection = new NetworkConnection(1, tcp);
			Open(true);
		}

		internal void ConnectLocal()
		{
			connectCalled = true;
			m_Connection = NetworkServer.AddLocalClient(this);
			Open(false);
		}

		void Open(bool remote)
		{
			m_Connection.received = Received;
			m_Connection.lost = Lost;
			isConnected = true;
			NetworkConnection conn = m_Connection;
			NetworkLoop.Post(() =>
			{
				if (!conn.isOpen) return;
				NetworkMessage.Invoke(handlers, conn, MsgType.Connect, new byte[0]);
				// Over UNet's relay the server's answers need a round trip: they come from the next frame on.
				if (remote) NetworkLoop.PostNextFrame(conn.StartReading);
			});
		}

		void Received(NetworkConnection conn, short msgType, byte[] payload) { NetworkMessage.Invoke(handlers, conn, msgType, payload); }

		void Lost(NetworkConnection conn)
		{
			isConnected = false;
			NetworkMessage.Invoke(handlers, conn, MsgType.Disconnect, new byte[0]);
			if (manager != null) manager.ClientLost(this);
		}

		public bool Send(short msgType, MessageBase msg)
		{
			if (!isConnected)
			{
				Debug.LogError("NetworkClient Send when not connected to a server");
				return false;
			}
			return m_Connection.Send(msgType, msg);
		}

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }

		internal void Disconnect()
		{
			connectCalled = false;
			isConnected = false;
			if (m_Connection != null) m_Connection.Close();
		}
	}
}
