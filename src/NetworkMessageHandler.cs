/*
 * Routes Unity networking messages to scene objects on the client and relays messages between
 * clients on the server. Each client handler (OnClient...) reads its payload, finds a named scene
 * object with GameObject.Find and calls into that object's component. It returns without effect
 * when the object is not in the current scene. Most server handlers read a payload and send it
 * straight back out to every client through NetManager.MessageClients. The NetManager passed to
 * the constructor is shared state that holds the player ID, the player name and the chosen map and
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class NetworkMessageHandler
{
    private NetManager netMan;
	private ChatController chatController;


	public NetworkMessageHandler(NetManager nm)
    {
        netMan = nm;
    }

    /// <summary>
    /// Tutorial action codes, carried as ints in TutorialActionMessage.type, so CLICKED_SPAWN_TILE
    /// is 0 and CLICKED_SPAWN_ICON is 1; reordering them changes what received messages mean.
    /// </summary>
    public enum ACTION_TYPE
    {
        CLICKED_SPAWN_TILE,
        CLICKED_SPAWN_ICON,
    }
    //Set PlayerId, load the waiting room
    public void OnConnected(NetworkMessage msg)
	{
		// Only the sign of the connection ID matters: any negative ID becomes player 0 and any ID
		// of zero or more becomes player 1, so an ID of 3 gives player 1.
		int playerId = netMan.client.connection.connectionId;
		if (playerId < 0) playerId = 0;//Minus numbers will not work for our player ID system
		else playerId = 1;
		//Store my assigned player ID
		netMan.playerId = playerId;

		//Load the waiting room once you connect to a game
		Application.LoadLevel("WaitingRoom");
	}

    //Set the map and mode received from the server
	public void OnClientGameData(NetworkMessage msg)
	{
		// The payload is "map~mode" split at the first '~', so "A~B~C" gives map "A" and mode
		// "B~C"; a payload with no '~' makes IndexOf return -1 and Substring throw.
		var message = msg.reader.ReadString();
        int splitIndex = message.IndexOf('~');
        var map = message.Substring(0, splitIndex);
        var mode = message.Substring(splitIndex + 1);
        //Set the manager info
		netMan.mapName = map;
        netMan.modeName = mode;

        //Set the static GameLoad info
        GameLoad.mapName = map;
        GameLoad.modeName = mode;


        //Load the information about the map into the waiting room
        GameObject Waiting = GameObject.Find("WaitingRoom");
        // Both the manager and the static GameLoad copies are written before this check, so the
        // map and mode are kept even when no waiting room is loaded; in that case the name below
        // is not sent either.
        if (Waiting == null)
            return;
        NetworkWaitingRoom networkScript = Waiting.GetComponent<NetworkWaitingRoom>();
        networkScript.LoadGameInfo();

		// Sent only after the waiting room has loaded the game info, so this client's name reaches
		// the server after the game data has arrived.
		netMan.MessageServer(netMan.playerName, MessageTypes.ServerMsgType.ClientName);

	}

	public void OnClientChat(NetworkMessage msg)
    {
		// Looked up fresh on every message; if the scene has no ChatController object, or it lacks
		// the component, the chat line is dropped unread.
		GameObject chatControllerObject = GameObject.Find("ChatController");
        if (chatControllerObject == null)
            return;
		chatController = chatControllerObject.GetComponent<ChatController>();
        if (chatController == null)
            return;
		chatController.appendMessage(msg.reader.ReadString());

	}
		

	//Set the second player to start the game 
	public void OnClientStart(NetworkMessage msg)
	{
        //Start the world
        GameLoad.totalPlayerNum = 2;
        // A "TUTORIAL" payload loads the tutorial scene at once and skips GameLogic.clear and the
        // map and mode copy; any other string takes the normal path through the GameLoad scene.
        // The player count is set to 2 in both cases.
        if (msg.reader.ReadString() == "TUTORIAL")
        {
            GameLogic.enableTutorialMode();
            Application.LoadLevel("Corporate Occult");
            return;
        }
        GameLogic.clear();
        GameLogic.mapName = netMan.mapName;
        GameLogic.modeName = netMan.modeName;
        Application.LoadLevel("GameLoad");
    }

	public void OnClientFlip(NetworkMessage msg)
	{
		GameObject Coin = GameObject.Find("Coin");
        // The toss value is read before the Coin lookup, so the message is consumed even when no
        // coin is in the scene.
        int tossResult = msg.ReadMessage<NetworkSystem.IntegerMessage>().value;
        if (Coin == null)
            return;
        CoinFlipBehavior coinFlip = Coin.GetComponent<CoinFlipBehavior>();
        // The result goes into the static field before OnCoinToss runs, and the coin's collider is
        // switched off after the toss starts.
        CoinFlipBehavior.tossResult = tossResult;
        coinFlip.OnCoinToss();
		Coin.GetComponent<BoxCollider>().enabled = false;
	}

	public void OnClientJoined(NetworkMessage msg)
	{
		GameObject chatControllerObject = GameObject.Find("ChatController");
        if (chatControllerObject == null)
            return;
        chatController = chatControllerObject.GetComponent<ChatController>();
		chatController.appendMessage(msg.reader.ReadString());
		chatController.clientJoined();
	}

	public void OnClientLeft(NetworkMessage msg)
	{
		GameObject chatControllerObject = GameObject.Find("ChatController");
        if (chatControllerObject == null)
            return;
		chatController = chatControllerObject.GetComponent<ChatController>();
		chatController.appendMessage(msg.reader.ReadString());
	}

	public void OnClientFaction(NetworkMessage msg)
	{
		string packet = msg.reader.ReadString() ;
		// The first character is a one-digit team ID and the rest is the asset name, so "2abc"
		// gives team 2 and asset "abc"; a non-digit first character makes int.Parse throw, and IDs
		// above 9 cannot be sent this way.
		int teamID = int.Parse(packet.Substring(0,1));
		string assetName = packet.Substring(1);
        GameObject gameLoadObj = GameObject.Find("LoadScene");
        if (gameLoadObj == null)
            return;
        GameLoad gameLoad = gameLoadObj.GetComponent<GameLoad>();
        gameLoad.FactionSelected(teamID, assetName);
	}
	public void OnClientStartGame(NetworkMessage msg)
	{
        GameObject gameLoadObj = GameObject.Find("LoadScene");
        if (gameLoadObj == null)
            return;
        GameLoad gameLoad = gameLoadObj.GetComponent<GameLoad>();
        gameLoad.StartGame();
    }

	public void OnClientUnitSpawn(NetworkMessage msg)
	{
        // The spawn message is deserialized before the World lookup, then passed field by field to
        // GameWorld.spawnUnit.
        SpawnUnitMessage unitMsg = msg.ReadMessage<SpawnUnitMessage>();
        GameObject worldObj = GameObject.Find("World");
        if (worldObj == null)
            return;
        GameWorld gameWorld = worldObj.GetComponent<GameWorld>();
        gameWorld.spawnUnit(unitMsg.unitName, unitMsg.unitType, unitMsg.heroPassive, unitMsg.tilePos, unitMsg.spawningUnitText, unitMsg.heroName);
	}
	public void OnClientConfirmSpawn(NetworkMessage msg)
	{
		GameObject worldObj = GameObject.Find("World");
        if (worldObj == null)
            return;
        GameWorld gameWorld = worldObj.GetComponent<GameWorld>();
        gameWorld.doConfirmUnitSpawn();
	}
	public void OnClientEndTurn(NetworkMessage msg)
	{
		GameObject worldObj = GameObject.Find("World");
        if (worldObj == null)
            return;
        GameWorld gameWorld = worldObj.GetComponent<GameWorld>();
        gameWorld.doEndTurn();
    }
	public void OnClientMove(NetworkMessage msg)
	{
        // Move, attack and relic actions go straight to static GameLogic methods with unitPos and
        // tilePos in that order, so they need no scene lookup.
        UnitActionMessage message = msg.ReadMessage<UnitActionMessage>();
        GameLogic.doMoveLogic(message.unitPos, message.tilePos);
	}
	public void OnClientAttack(NetworkMessage msg)
	{
        UnitActionMessage message = msg.ReadMessage<UnitActionMessage>();
        GameLogic.doAttackLogic(message.unitPos, message.tilePos);
	}

	public void OnClientRelic(NetworkMessage msg)
	{
        UnitActionMessage message = msg.ReadMessage<UnitActionMessage>();
        GameLogic.doTradeRelic(message.unitPos, message.tilePos);
	}
	public void OnClientUnitRemove(NetworkMessage msg)
	{
        GameObject worldObj = GameObject.Find("World");
        if (worldObj == null)
            return;
        GameWorld gameWorld = worldObj.GetComponent<GameWorld>();
		// Only tilePos is used here; the message's unitPos is ignored.
		UnitActionMessage actionMsg = msg.ReadMessage<UnitActionMessage>();
		gameWorld.doRemoveUnit(actionMsg.tilePos);
	}
    public void OnClientTutorialFinishState(NetworkMessage msg)
    {
        GameObject tutorialObj = GameObject.Find("Tutorial");
        if (tutorialObj == null)
            return;
        TutorialScene tutorialScene = tutorialObj.GetComponent<TutorialScene>();
        // finishState runs only when skipDialog returns false.
        if (!tutorialScene.skipDialog())
            tutorialScene.finishState();
    }

    public void OnClientTutorialAction(NetworkMessage msg)
    {
        TutorialActionMessage actionMsg = msg.ReadMessage<TutorialActionMessage>();

        GameObject worldObj = GameObject.Find("World");
        if (worldObj == null)
            return;
        GameWorld gameWorld = worldObj.GetComponent<GameWorld>();
        // Type values other than the two ACTION_TYPE codes are ignored.
        if (actionMsg.type == (int)ACTION_TYPE.CLICKED_SPAWN_TILE)
            gameWorld.activateSpawnMenu(actionMsg.clickedTilePos);
        else if (actionMsg.type == (int)ACTION_TYPE.CLICKED_SPAWN_ICON)
            gameWorld.displayUnitDetail(actionMsg.spawningUnitType, actionMsg.isHero);

    }

    public void OnClientMousePosition(NetworkMessage msg)
    {
        MousePositionMessage mousePosMsg = msg.ReadMessage<MousePositionMessage>();
        GameObject tutorialObj = GameObject.Find("Tutorial");
        if (tutorialObj == null)
            return;
        TutorialScene tutorialScene = tutorialObj.GetComponent<TutorialScene>();
        tutorialScene.UpdateMousePosition(mousePosMsg.mouse_x, mousePosMsg.mouse_y, mousePosMsg.player);
    }

    public void OnClientCameraMove(NetworkMessage msg)
    {
        CameraMoveMessage cameraMsg = msg.ReadMessage<CameraMoveMessage>();
        GameObject tutorialObj = GameObject.Find("Tutorial");
        if (tutorialObj == null)
            return;
        TutorialScene tutorialScene = tutorialObj.GetComponent<TutorialScene>();
        tutorialScene.UpdateCameraPosition(cameraMsg.camera_pos, cameraMsg.camera_rotate, cameraMsg.camera_zoom, cameraMsg.player);
    }

    public void OnClientTutorialStart(NetworkMessage msg)
    {
        GameObject tutorialObj = GameObject.Find("Tutorial");
        if (tutorialObj == null)
            return;
        TutorialScene tutorialScene = tutorialObj.GetComponent<TutorialScene>();
        tutorialScene.StartTutorial();
    }
    public void OnClientSelectStart(NetworkMessage msg)
    {
        GameObject gameLoadObj = GameObject.Find("LoadScene");
        if (gameLoadObj == null)
            return;
        GameLoad gameLoad = gameLoadObj.GetComponent<GameLoad>();
        gameLoad.EnterFactionSelect();
    }

    public void OnClientSeed(NetworkMessage msg)
    {
        NetworkSystem.IntegerMessage seedMsg = msg.ReadMessage<NetworkSystem.IntegerMessage>();
        GameLogic.SeedRNG(seedMsg.value);
    }

    public void OnClientPlayerReady(NetworkMessage msg)
    {
        NetworkSystem.IntegerMessage readyMsg = msg.ReadMessage<NetworkSystem.IntegerMessage>();
        // The ready value goes to the TutorialScene in tutorial mode and to the GameLoad scene
        // otherwise, unchanged in both cases.
        if (GameLogic.tutorialMode)
        {
            GameObject tutorialObj = GameObject.Find("Tutorial");
            if (tutorialObj == null)
                return;
            TutorialScene tutorial = tutorialObj.GetComponent<TutorialScene>();
            tutorial.SetPlayerReady(readyMsg.value);
        }
        else
        {
            GameObject loadObj = GameObject.Find("LoadScene");
            if (loadObj == null)
                return;
            GameLoad gameLoad = loadObj.GetComponent<GameLoad>();
            gameLoad.SetPlayerReady(readyMsg.value);
        }
    }




	//Send message to all connected clients that a new use has joined ( and how many more they need )
	public void onServerJoin(NetworkMessage msg)
    {
        //Send a message to the client with the players name to all clients
        netMan.MessageClients("[" + msg.reader.ReadString() + "] Has Connected!", MessageTypes.ClientMsgType.Joined);
	}
	/// <summary>
	/// Chat, faction, start-game, confirm-spawn and end-turn strings are relayed unchanged to every
	/// client under the matching client message type.
	/// </summary>
	public void OnServerChat(NetworkMessage msg)
	{
		netMan.MessageClients(msg.reader.ReadString(), MessageTypes.ClientMsgType.Chat);
	}
	public void OnServerFaction(NetworkMessage msg)
    {
        netMan.MessageClients(msg.reader.ReadString(), MessageTypes.ClientMsgType.Faction);
    }
    public void OnServerStartGame(NetworkMessage msg)
    {
        netMan.MessageClients(msg.reader.ReadString(), MessageTypes.ClientMsgType.StartGame);
    }
    public void OnServerUnitSpawn(NetworkMessage msg)
	{
		// Uses the MessageClients overload that takes only the spawn message, with no client
		// message type given here.
		netMan.MessageClients(msg.ReadMessage<SpawnUnitMessage>());
	}
	public void OnServerConfirmSpawn(NetworkMessage msg)
	{
		netMan.MessageClients(msg.reader.ReadString(), MessageTypes.ClientMsgType.ConfirmSpawn);
	}
	public void OnServerEndTurn(NetworkMessage msg)
	{
		netMan.MessageClients(msg.reader.ReadString(), MessageTypes.ClientMsgType.EndTurn);
	}
	public void OnServerMove(NetworkMessage msg)
	{
		// Unit actions are deserialized and re-sent as the same UnitActionMessage under the
		// matching client type.
		netMan.MessageClients(msg.ReadMessage<UnitActionMessage>(), MessageTypes.ClientMsgType.UnitMove);
	}
	public void OnServerAttack(NetworkMessage msg)
    {
        netMan.MessageClients(msg.ReadMessage<UnitActionMessage>(), MessageTypes.ClientMsgType.UnitAttack);
	}
	public void OnServerRelic(NetworkMessage msg)
	{
		netMan.MessageClients(msg.ReadMessage<UnitActionMessage>(), MessageTypes.ClientMsgType.UnitRelic);
	}
	public void OnServerUnitRemove(NetworkMessage msg)
	{
		netMan.MessageClients(msg.ReadMessage<UnitActionMessage>(), MessageTypes.ClientMsgType.UnitRemove);
	}
    /// <summary>
    /// The name is wrapped and broadcast as a Joined message, so a name X becomes "[X] Has
    /// Connected".
    /// </summary>
    public void OnServerClientName(NetworkMessage msg )
    {
        //Get the name from the client
        string name = msg.reader.ReadString();//name
        
        //Print out to all clients that he has connected
        netMan.MessageClients("[" + name + "] Has Connected", MessageTypes.ClientMsgType.Joined);
    }

    public void OnServerTutorialFinishState(NetworkMessage msg)
    {
        // The incoming payload is not read; only the signal matters, so an empty string is sent.
        netMan.MessageClients(string.Empty, MessageTypes.ClientMsgType.TutorialFinishState);
    }

    public void OnServerTutorialAction(NetworkMessage msg)
    {
        netMan.MessageClients(msg.ReadMessage<TutorialActionMessage>(), MessageTypes.ClientMsgType.TutorialAction);
    }

    public void OnServerMousePosition(NetworkMessage msg)
    {
        netMan.MessageClients(msg.ReadMessage<MousePositionMessage>(), MessageTypes.ClientMsgType.MousePosition);
    }

    public void OnServerCameraMovement(NetworkMessage msg)
    {
        netMan.MessageClients(msg.ReadMessage<CameraMoveMessage>(), MessageTypes.ClientMsgType.CameraPosition);
    }

    //Log which player is ready
    public void OnServerReady(NetworkMessage msg)
    {
        // Not relayed: the player number is logged and handed to the manager instead of broadcast.
        NetworkSystem.IntegerMessage readyMsg = msg.ReadMessage<NetworkSystem.IntegerMessage>();
        Debug.Log("Player Num = " + readyMsg.value);
        netMan.onPlayerReady(readyMsg.value);
    }

    public void OnServerSeed(NetworkMessage msg)
    {
        NetworkSystem.IntegerMessage seedMsg = msg.ReadMessage<NetworkSystem.IntegerMessage>();
        // The seed is broadcast so both clients seed their random generator with the same value in
        // OnClientSeed.
        netMan.MessageClients(seedMsg.value, MessageTypes.ClientMsgType.Seed);
    }
	
}
