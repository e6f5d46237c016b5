// Stand-in for Unity's networking (UNet), not Unity itself: the NetworkManager base of the game's manager.
// Its object survives scene loads. StartHost adds the host's own in-process client to the server (the
// listening socket is opened by NetworkServer.Listen); StartClient connects to the match's host.
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		public MatchInfo matchInfo;
		public NetworkClient client;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void StartMatchMaker()
		{
			if (GetComponent<NetworkMatch>() == null) gameObject.AddComponent<NetworkMatch>();
		}

		public virtual NetworkClient StartHost(MatchInfo info)
		{
			matchInfo = info;
			NetworkServer.RegisterHandler(MsgType.Connect, msg => OnServerConnect(msg.conn));
			NetworkServer.RegisterHandler(MsgType.Disconnect, msg => OnServerDisconnect(msg.conn));
			client = new NetworkClient();
			client.manager = this;
			client.ConnectLocal();
			return client;
		}

		public NetworkClient StartClient(MatchInfo info)
		{
			matchInfo = info;
			client = new NetworkClient();
			client.manager = this;
			client.Connect(info);
			return client;
		}

		public virtual void StopHost()
		{
			OnStopHost();
			NetworkServer.Shutdown();
			StopClient();
		}

		public virtual void StopClient()
		{
			OnStopClient();
			if (client != null)
			{
				client.Disconnect();
				client = null;
			}
		}

		public bool IsClientConnected()
		{
			return client != null && client.isConnected;
		}

		public virtual void OnStopHost() { }
		public virtual void OnStopClient() { }
		public virtual void OnServerConnect(NetworkConnection conn) { }
		public virtual void OnServerDisconnect(NetworkConnection conn) { }
		public virtual void OnMatchCreate(CreateMatchResponse matchInfo) { }
		public virtual void OnMatchList(ListMatchResponse matchList) { }

		// As UNet's manager does, a client that loses its server is stopped.
		internal void ClientLost(NetworkClient lostClient)
		{
			if (this != null && client == lostClient) StopClient();
		}
	}
}
