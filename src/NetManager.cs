/*
 * Wraps Unity's legacy matchmaking for a two-player match. A host creates an advertised match and
 * starts a host, while a joining player lists matches into a room view and connects as a client.
 * Both sides register the same client handlers, and only the host also registers server handlers.
 * Paired MessageServer and MessageClients overloads send through the client connection or
 * broadcast from the server. The server pushes map, mode and a shared seed to each new connection,
 * tracks two ready flags, and tells clients to begin once both are set; stopping destroys the
 * match and returns to the lobby scene.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using UnityEngine.UI;

// Class that manages multiplayer functions
public class NetManager : NetworkManager
{
    /// <summary>
    /// Looked up by name in OnMatchList each time a match list arrives, not in Start.
    /// </summary>
    RoomViewController roomDataSource;
    NetworkMatch networkMatch;
    /// <summary>
    /// Created in Start around this manager; every handler registered in RegisterHandlers is a
    /// method on it, so it must exist before RegisterHandlers runs.
    /// </summary>
    NetworkMessageHandler messageHandler;

    public string mapName;
    public string modeName;
    /// <summary>
    /// Cleared in Start, appended as the last "~" field of a hosted match name and sent to the
    /// server when connected.
    /// </summary>
    public string playerName;
    public int playerId;
    /// <summary>
    /// Ready flags: player one is playerNum 0, player two is any other number; onPlayerReady sets
    /// them, and both are cleared once both are set or when startGame runs.
    /// </summary>
    bool playerOneReady;
    bool playerTwoReady;
    /// <summary>
    /// Each instance draws its own seed, but the server broadcasts its value on every connection so
    /// all clients share the host's seed.
    /// </summary>
    int rngSeed;

    // Can we start our game
    public bool canStart;

    // Set if we are the server or a client
    bool isServer;
    public bool IsServer() { return isServer; }

    // Start is called before the first frame update
    void Start()
    {
        StartMatchMaker();
        // Fetched after StartMatchMaker so create, list, join and destroy calls all go through the
        // NetworkMatch on this object.
        networkMatch = GetComponent<NetworkMatch>();
        networkMatch.SetProgramAppID((AppID)0);
        messageHandler = new NetworkMessageHandler(this);
        playerOneReady = false;
        playerTwoReady = false;
        canStart = false;
        playerName = string.Empty;
        // Hashing a fresh GUID gives a per-run int that may be negative.
        rngSeed = System.Guid.NewGuid().GetHashCode();
    }

    /// <summary>
    /// Repeats the matchmaker setup only; ready flags, player name and seed keep their values.
    /// </summary>
    public void Restart()
    {
        StartMatchMaker();
        networkMatch = GetComponent<NetworkMatch>();
        networkMatch.SetProgramAppID((AppID)0);
    }

    // Hosting a game
    public void OnHostClick(string name, string password)
    {
        CreateMatchRequest match = new CreateMatchRequest();
        Debug.Log(GameLoad.mapName);
        // Packs four "~"-separated fields, e.g. "Room~Forest~Duel~Ann"; a name containing "~"
        // would make a split on "~" yield more than four parts.
        match.name = name + "~" + GameLoad.mapName + "~" + GameLoad.modeName + "~" + playerName;
        Debug.Log(match.name);
        // Two slots: the host plus one joiner.
        match.size = 2;
        match.advertise = true;
        match.password = password;
        match.projectId = "YOUR_PROJECT_ID";
        networkMatch.CreateMatch(match, OnMatchCreate);
    }

    // Create a new match using networking solution.
    public override void OnMatchCreate(CreateMatchResponse matchResponse)
    {
        if (matchResponse.success)
        {
            Debug.Log("Create match succeeded");
            // The access token is set before listening or hosting so those calls can use the relay
            // for this network id.
            Utility.SetAccessTokenForNetwork(matchResponse.networkId, new NetworkAccessToken(matchResponse.accessTokenString));
            matchInfo = new MatchInfo(matchResponse);
            // Listens on port 9000 through the match, then StartHost assigns the host's local
            // client, which RegisterHandlers needs.
            NetworkServer.Listen(matchInfo, 9000);
            client = StartHost(matchInfo);
            // Set before RegisterHandlers so the server handlers are added too.
            isServer = true;
            RegisterHandlers();
        }
        else
            Debug.LogError("Create match failed");
    }

    // Starts listing the available matches
    public void OnJoinClick()
    {
        // Requests the first page of up to 20 matches with no name filter; results arrive in
        // OnMatchList.
        networkMatch.ListMatches(0, 20, "", OnMatchList);
    }

    // Criado para receber a list de match disponíveis
    public override void OnMatchList(ListMatchResponse matchList)
    {
        // Needs an object named TableViewController with a RoomViewController in the current scene
        // when the list arrives.
        roomDataSource = GameObject.Find("TableViewController").GetComponent<RoomViewController>();
        roomDataSource.Init(matchList.matches);
    }

    // Required for joining a game
    public void joinGame(NetworkID netId)
    {
        // Joins with an empty password and routes the result to OnMatchJoinedCustom rather than
        // the base OnMatchJoined.
        networkMatch.JoinMatch(netId, "", OnMatchJoinedCustom);
    }

    // Join match created by another player.
    public void OnMatchJoinedCustom(JoinMatchResponse matchJoin)
    {
        if (matchJoin.success)
        {
            Debug.Log("Join match succeeded");
            Utility.SetAccessTokenForNetwork(matchJoin.networkId, new NetworkAccessToken(matchJoin.accessTokenString));
            matchInfo = new MatchInfo(matchJoin);
            client = StartClient(matchInfo);
            client.Connect(matchInfo);
            // isServer is still false here, so a joiner registers client handlers only.
            RegisterHandlers();
        }
        else
            Debug.LogError("Join match failed");
    }

    // Message a server with a string
    public void MessageServer(string msg, short messageType)
    {
        NetworkSystem.StringMessage message = new NetworkSystem.StringMessage(msg);
        client.Send(messageType, message);
    }

    // Message all clients with a string
    public void MessageClients(string msg, short messageType)
    {
        NetworkSystem.StringMessage message = new NetworkSystem.StringMessage(msg);
        NetworkServer.SendToAll(messageType, message);
    }

    // Message server with an integer
    public void MessageServer(int msg, short messageType)
    {
        NetworkSystem.IntegerMessage message = new NetworkSystem.IntegerMessage(msg);
        client.Send(messageType, message);
    }

    // Message all clients with an integer
    public void MessageClients(int msg, short messageType)
    {
        NetworkSystem.IntegerMessage message = new NetworkSystem.IntegerMessage(msg);
        NetworkServer.SendToAll(messageType, message);
    }

    // Message server with a spawn unit package
    public void MessageServer(SpawnUnitMessage msg)
    {
        client.Send(MessageTypes.ServerMsgType.UnitSpawn, msg);
    }

    // Message all clients with a spawn unit package
    public void MessageClients(SpawnUnitMessage msg)
    {
        NetworkServer.SendToAll(MessageTypes.ClientMsgType.UnitSpawn, msg);
    }

    // Message server with unit package
    public void MessageServer(UnitActionMessage msg, short messageType)
    {
        client.Send(messageType, msg);
    }

    // Message all clients with unit package
    public void MessageClients(UnitActionMessage msg, short messageType)
    {
        NetworkServer.SendToAll(messageType, msg);
    }

    // Message server tutorial package
    public void MessageServer(TutorialActionMessage msg, short messageType)
    {
        client.Send(messageType, msg);
    }

    // Message all clients tutorial package
    public void MessageClients(TutorialActionMessage msg, short messageType)
    {
        NetworkServer.SendToAll(messageType, msg);
    }

    // Message server with mouse package
    public void MessageServer(MousePositionMessage msg, short messageType)
    {
        client.Send(messageType, msg);
    }

    // Message all clients with mouse package
    public void MessageClients(MousePositionMessage msg, short messageType)
    {
        NetworkServer.SendToAll(messageType, msg);
    }

    // Message server with the camera movement 
    public void MessageServer(CameraMoveMessage msg, short messageType)
    {
        client.Send(messageType, msg);
    }

    // Message all clients with the camera movement 
    public void MessageClients(CameraMoveMessage msg, short messageType)
    {
        NetworkServer.SendToAll(messageType, msg);
    }

    // Registers handlers for both server and client streams
    public void RegisterHandlers()
    {
        client.RegisterHandler(MsgType.Connect, messageHandler.OnConnected);
        client.RegisterHandler(MessageTypes.ClientMsgType.Chat, messageHandler.OnClientChat);
        client.RegisterHandler(MessageTypes.ClientMsgType.StartLoad, messageHandler.OnClientStart);
        client.RegisterHandler(MessageTypes.ClientMsgType.Joined, messageHandler.OnClientJoined);
        client.RegisterHandler(MessageTypes.ClientMsgType.Left, messageHandler.OnClientLeft);
        client.RegisterHandler(MessageTypes.ClientMsgType.GameData, messageHandler.OnClientGameData);
        client.RegisterHandler(MessageTypes.ClientMsgType.StartGame, messageHandler.OnClientStartGame);
        client.RegisterHandler(MessageTypes.ClientMsgType.Flip, messageHandler.OnClientFlip);
        client.RegisterHandler(MessageTypes.ClientMsgType.Faction, messageHandler.OnClientFaction);
        client.RegisterHandler(MessageTypes.ClientMsgType.Seed, messageHandler.OnClientSeed);
        client.RegisterHandler(MessageTypes.ClientMsgType.SelectStart, messageHandler.OnClientSelectStart);
        client.RegisterHandler(MessageTypes.ClientMsgType.PlayerReady, messageHandler.OnClientPlayerReady);
        client.RegisterHandler(MessageTypes.ClientMsgType.UnitSpawn, messageHandler.OnClientUnitSpawn);
        client.RegisterHandler(MessageTypes.ClientMsgType.ConfirmSpawn, messageHandler.OnClientConfirmSpawn);
        client.RegisterHandler(MessageTypes.ClientMsgType.UnitRemove, messageHandler.OnClientUnitRemove);
        client.RegisterHandler(MessageTypes.ClientMsgType.EndTurn, messageHandler.OnClientEndTurn);
        client.RegisterHandler(MessageTypes.ClientMsgType.UnitMove, messageHandler.OnClientMove);
        client.RegisterHandler(MessageTypes.ClientMsgType.UnitAttack, messageHandler.OnClientAttack);
        client.RegisterHandler(MessageTypes.ClientMsgType.UnitRelic, messageHandler.OnClientRelic);
        client.RegisterHandler(MessageTypes.ClientMsgType.TutorialFinishState, messageHandler.OnClientTutorialFinishState);
        client.RegisterHandler(MessageTypes.ClientMsgType.TutorialAction, messageHandler.OnClientTutorialAction);
        client.RegisterHandler(MessageTypes.ClientMsgType.MousePosition, messageHandler.OnClientMousePosition);
        client.RegisterHandler(MessageTypes.ClientMsgType.CameraPosition, messageHandler.OnClientCameraMove);
        client.RegisterHandler(MessageTypes.ClientMsgType.TutorialStart, messageHandler.OnClientTutorialStart);

        // Server-bound types are only handled where the server runs, i.e. after OnMatchCreate.
        if (isServer)
        {
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.Joined, messageHandler.onServerJoin);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.Chat, messageHandler.OnServerChat);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.Faction, messageHandler.OnServerFaction);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.StartGame, messageHandler.OnServerStartGame);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.UnitSpawn, messageHandler.OnServerUnitSpawn);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.ConfirmSpawn, messageHandler.OnServerConfirmSpawn);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.EndTurn, messageHandler.OnServerEndTurn);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.UnitMove, messageHandler.OnServerMove);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.UnitAttack, messageHandler.OnServerAttack);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.UnitRelic, messageHandler.OnServerRelic);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.UnitRemove, messageHandler.OnServerUnitRemove);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.ClientName, messageHandler.OnServerClientName);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.TutorialFinishState, messageHandler.OnServerTutorialFinishState);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.TutorialAction, messageHandler.OnServerTutorialAction);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.MousePosition, messageHandler.OnServerMousePosition);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.CameraPosition, messageHandler.OnServerCameraMovement);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.Ready, messageHandler.OnServerReady);
            NetworkServer.RegisterHandler(MessageTypes.ServerMsgType.Seed, messageHandler.OnServerSeed);
        }
    }

    /// <summary>
    /// Requires matchInfo from a created or joined match; teardown of the connection happens in
    /// OnMatchDestroy.
    /// </summary>
    public void Stop()
    {
        networkMatch.DestroyMatch(matchInfo.networkId, OnMatchDestroy);
    }

    /// <summary>
    /// The host stops the host, and a client stops only if still connected.
    /// </summary>
    void OnMatchDestroy(BasicResponse response)
    {
        if (isServer)
            StopHost();
        else if (client.isConnected)
            StopClient();
    }

    /// <summary>
    /// Both stop overrides reload the NetLobby scene after the base cleanup.
    /// </summary>
    public override void OnStopHost()
    {
        base.OnStopHost();
        Application.LoadLevel("NetLobby");
    }

    public override void OnStopClient()
    {
        base.OnStopClient();
        Application.LoadLevel("NetLobby");
    }
    void OnConnectedToServer()
    {
        // Announces this player's name to the server under the Joined type.
        MessageServer(playerName, MessageTypes.ServerMsgType.Joined);
    }

    /// <summary>
    /// Each new connection gets "map~mode" sent to it alone, then the seed goes to everyone.
    /// Example: the host's local client connects and gets the seed; a joiner connects and gets
    /// GameData, while both receive the same seed again.
    /// </summary>
    public override void OnServerConnect(NetworkConnection conn)
    {
        base.OnServerConnect(conn);

        NetworkSystem.StringMessage message = new NetworkSystem.StringMessage(GameLoad.mapName + "~" + GameLoad.modeName);
        NetworkServer.SendToClient(conn.connectionId, MessageTypes.ClientMsgType.GameData, message);

        MessageClients(rngSeed, MessageTypes.ClientMsgType.Seed);
    }

    public override void OnServerDisconnect(NetworkConnection conn)
    {
        base.OnServerDisconnect(conn);
        // Broadcasts a text notice such as "[1] Has Disconnected!" using the connection id.
        MessageClients("[" + conn.connectionId + "] Has Disconnected!", MessageTypes.ClientMsgType.Left);
    }

    // Have both players say they are ready so we can start
    public void onPlayerReady(int playerNum)
    {
        if (playerNum == 0)
        {
            playerOneReady = true;
            MessageClients(playerNum, MessageTypes.ClientMsgType.PlayerReady);
        }
        else
        {
            playerTwoReady = true;
            MessageClients(playerNum, MessageTypes.ClientMsgType.PlayerReady);
        }

        // If both players ready, then engage!
        if (playerOneReady && playerTwoReady)
        {
            if (GameLogic.tutorialMode)
            {
                MessageClients(string.Empty, MessageTypes.ClientMsgType.TutorialStart);
                playerOneReady = false;
                playerTwoReady = false;
            }
            else
            {
                MessageClients(string.Empty, MessageTypes.ClientMsgType.SelectStart);
                playerOneReady = false;
                playerTwoReady = false;
            }
        }
    }

    // When both reset players as not ready so they can make a new game
    public void startGame()
    {
        playerOneReady = false;
        playerTwoReady = false;
        canStart = false;
    }
}
