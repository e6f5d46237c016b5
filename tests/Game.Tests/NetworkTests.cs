using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GamePlayer;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Networked play across the loopback for real: the game hosts through its NetManager, and the test is the
/// second player, a bare client that joins through the matchmaker (or the game joins a host run as the player
/// program). Each test has its own match folder and stops the host at the end (the server's state is static).
/// </summary>
public class NetworkTests : IDisposable
{
	readonly string matchDir = Path.Combine(Path.GetTempPath(), "net-tests-" + Guid.NewGuid().ToString("N"));
	readonly string previousMatchDir = Environment.GetEnvironmentVariable("UNET_MATCH_DIR");
	Commands play;

	public NetworkTests() { Environment.SetEnvironmentVariable("UNET_MATCH_DIR", matchDir); }

	public void Dispose()
	{
		NetManager manager = Manager();
		if (manager != null) manager.StopHost();
		Environment.SetEnvironmentVariable("UNET_MATCH_DIR", previousMatchDir);
		if (Directory.Exists(matchDir)) Directory.Delete(matchDir, true);
	}

	[Fact]
	public void AChatLineRelayedByTheHostReachesEveryClientAndLeavingEndsTheMatch()
	{
		Host("Ann");
		MatchDesc match = ListMatches().Single();
		Assert.Equal("k~ClubNight~3v3Mode~Ann", match.name);
		Assert.Equal("ClubNight", Text("MapNameLabel"));
		Assert.Equal("3v3", Text("UnitCount"));
		Assert.Equal("2/4", Text("RelicAmountLabel"));

		RemotePlayer bob = Join(match);
		Until(() => bob.Got(MessageTypes.ClientMsgType.GameData).Contains("ClubNight~3v3Mode"));
		Until(() => bob.Got(MessageTypes.ClientMsgType.Seed).Count == 1);

		// What the game's joiner sends once it has the host's map and mode: its name, announced to everyone.
		bob.client.Send(MessageTypes.ServerMsgType.ClientName, new NetworkSystem.StringMessage("Bob"));
		Until(() => Text("ChatText").Contains("[Bob] Has Connected") && bob.Got(MessageTypes.ClientMsgType.Joined).Contains("[Bob] Has Connected"));

		bob.client.Send(MessageTypes.ServerMsgType.Chat, new NetworkSystem.StringMessage("[Bob] hello"));
		Until(() => Text("ChatText").Contains("[Bob] hello") && bob.Got(MessageTypes.ClientMsgType.Chat).Contains("[Bob] hello"));

		play.Execute("type ChatInput hi there");
		play.Execute("click SendButton");
		Until(() => Text("ChatText").Contains("[Ann] hi there") && bob.Got(MessageTypes.ClientMsgType.Chat).Contains("[Ann] hi there"));

		// Leaving stops the match: the host is back in the net lobby, the client loses its server, the match is gone.
		play.Execute("click LeaveButton");
		Until(() => Engine.CurrentScene == "NetLobby" && bob.disconnected);
		Assert.Empty(ListMatches());

		// Back from the net lobby: the manager goes with its network state.
		play.Execute("click BackButton");
		Assert.Equal("Main Menu", Engine.CurrentScene);
		Assert.Null(Manager());
		Assert.False(play.Failed);
	}

	[Fact]
	public void TheGameJoinsAMatchHostedByThePlayerProgramAndIsAnnouncedInTheWaitingRoom()
	{
		// The host is the player program with these commands: it names itself, hosts ClubNight and ends when this side leaves.
		Process host = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true });
		try
		{
			host.StandardInput.Write("key Space\nframes 2\nclick NetworkButton\nframes 1\ntype NameField Ann\nclick ConfirmNameButton\nclick HostButton\nframes 2\nclick PlayButton\nuntil Has Disconnected 6000\n");
			host.StandardInput.Close();
			string line;
			do line = host.StandardOutput.ReadLine(); while (line != null && line != "[Scene] WaitingRoom");

			play = Commands.Start("Main Menu");
			play.Frames(1);
			foreach (string command in new[] { "click NetworkButton", "frames 1", "type NameField Bob", "click ConfirmNameButton", "click JoinButton", "frames 1",
				"click ListRoomsButton", "until Ann - ClubNight (3v3Mode) 100", "click RoomButton(Clone)", "until [Bob] Has Connected 200" })
				play.Execute(command);
			Assert.Equal("WaitingRoom", Engine.CurrentScene);
			Assert.Equal(1, Manager().playerId);
			Assert.Equal("[Bob] Has Connected", Text("ChatText"));
			Assert.Equal(new[] { "ClubNight", "3v3", "2/4" }, new[] { Text("MapNameLabel"), Text("UnitCount"), Text("RelicAmountLabel") });
			Assert.False(play.Failed);

			Manager().StopClient();
			Assert.True(host.WaitForExit(30000));
			Assert.Equal(0, host.ExitCode);
		}
		finally { if (!host.HasExited) host.Kill(); }
	}

	[Fact]
	public void TheOtherPlayersFactionSpawnMoveAndEndTurnChangeTheHostsGame()
	{
		Host("Ann");
		RemotePlayer bob = Join(ListMatches().Single());
		bob.client.Send(MessageTypes.ServerMsgType.ClientName, new NetworkSystem.StringMessage("Bob"));
		Until(() => Text("ChatText").Contains("[Bob] Has Connected"));

		// The host starts a normal game: both load the coin toss. The toss goes to the other player (id 1).
		play.Execute("click StartGameButton");
		Until(() => Engine.CurrentScene == "GameLoad" && bob.Got(MessageTypes.ClientMsgType.StartLoad).Contains("NORMAL"));
		play.Frames(1);
		CoinFlipBehavior.tossResult = 1;
		play.Execute("click Coin");
		Until(() => Text("CoinTossLabel").Contains("Player 2 goes first") && bob.Got(MessageTypes.ClientMsgType.Flip).Contains("1"));
		play.Execute("key Space");
		bob.client.Send(MessageTypes.ServerMsgType.Ready, new NetworkSystem.IntegerMessage(1));
		Until(() => Text("SelectInstructionLabel") == "Opponent is Selecting a Faction");

		// Faction: the other player's pick shows on the host, whose turn it then is.
		bob.client.Send(MessageTypes.ServerMsgType.Faction, new NetworkSystem.StringMessage("1Manufactory"));
		Until(() => !Commands.Find("Manufactory").GetComponent<Button>().interactable && Text("SelectInstructionLabel") == "Select a Faction");
		play.Execute("click Knowledge Cabal");
		play.Execute("click KnowledgeCabalSelectButton");
		Until(() => Commands.Find("StartGameButton") != null && bob.Got(MessageTypes.ClientMsgType.Faction).Count == 2);
		play.Execute("click StartGameButton");
		Until(() => Engine.CurrentScene == Scenes.GameSceneName() && bob.Got(MessageTypes.ClientMsgType.StartGame).Count == 1);
		play.Frames(2);
		Assert.Equal("Manufactory", GameLogic.playerSlots[1].factionName);

		// Spawn: player 1 deploys first, on its slots of row 7, then confirms; then the host deploys on row 0.
		foreach (int x in new[] { 2, 3, 4 }) bob.client.Send(MessageTypes.ServerMsgType.UnitSpawn, Gunner(x, 7));
		Until(() => new[] { 2, 3, 4 }.All(x => TileMap.GetTileAt(x, 7).isUnitStanding()));
		bob.client.Send(MessageTypes.ServerMsgType.ConfirmSpawn, new NetworkSystem.StringMessage(""));
		Until(() => bob.Got(MessageTypes.ClientMsgType.ConfirmSpawn).Count == 1);
		play.Frames(2);
		foreach (int x in new[] { 2, 3, 4 }) Manager().MessageServer(Gunner(x, 0));
		Manager().MessageServer("", MessageTypes.ServerMsgType.ConfirmSpawn);
		Until(() => GameLogic.gameStarted);
		Assert.Equal(GameLogic.GAME_TURN.PLAYER_TWO_TURN, GameLogic.currentTurn);

		// Move: the other player's unit walks on the host's board.
		bob.client.Send(MessageTypes.ServerMsgType.UnitMove, new UnitActionMessage { unitPos = new Vector2(3, 7), tilePos = new Vector2(3, 6) });
		Until(() => TileMap.GetTileAt(3, 6).isUnitStanding() && !TileMap.GetTileAt(3, 7).isUnitStanding());

		// End turn: the turn passes to the host.
		bob.client.Send(MessageTypes.ServerMsgType.EndTurn, new NetworkSystem.StringMessage(""));
		Until(() => GameLogic.currentTurn == GameLogic.GAME_TURN.PLAYER_ONE_TURN);
		Assert.False(play.Failed);
	}

	[Fact]
	public void TheOtherPlayersRelicTradeAndAttackChangeTheHostsGame()
	{
		Host("Ann");
		RemotePlayer bob = Join(ListMatches().Single());

		// A game on ClubNight that the other player (id 1) begins, as the load screen's start sets it up.
		GameLogic.init1V1Setting(2, 1, "Manufactory", "KnowledgeCabal", "ClubNight", "3v3Mode");
		Engine.LoadScene(Scenes.GameSceneName());
		play.Frames(2);
		foreach (int x in new[] { 2, 3, 4 }) bob.client.Send(MessageTypes.ServerMsgType.UnitSpawn, Gunner(x, 7));
		bob.client.Send(MessageTypes.ServerMsgType.ConfirmSpawn, new NetworkSystem.StringMessage(""));
		Until(() => bob.Got(MessageTypes.ClientMsgType.ConfirmSpawn).Count == 1);
		play.Frames(2);
		foreach (int x in new[] { 2, 3, 4 }) Manager().MessageServer(Gunner(x, 0));
		Manager().MessageServer("", MessageTypes.ServerMsgType.ConfirmSpawn);
		Until(() => GameLogic.gameStarted);

		// The other player's gunner takes the relic on (3,4), then gives it to the gunner on (2,7).
		bob.client.Send(MessageTypes.ServerMsgType.UnitMove, new UnitActionMessage { unitPos = new Vector2(3, 7), tilePos = new Vector2(3, 4) });
		Until(() => TileMap.GetTileAt(3, 4).isUnitStanding() && TileMap.GetTileAt(3, 4).getUnit().getRelicCount() == 1);
		bob.client.Send(MessageTypes.ServerMsgType.UnitRelic, new UnitActionMessage { unitPos = new Vector2(3, 4), tilePos = new Vector2(2, 7) });
		Until(() => TileMap.GetTileAt(2, 7).getUnit().getRelicCount() == 1 && bob.Got(MessageTypes.ClientMsgType.UnitRelic).Count == 1);
		Assert.Equal(0, TileMap.GetTileAt(3, 4).getUnit().getRelicCount());

		// Its gunner on (3,4) shoots the host's gunner on (3,0).
		int hp = TileMap.GetTileAt(3, 0).getUnit().getHP();
		bob.client.Send(MessageTypes.ServerMsgType.UnitAttack, new UnitActionMessage { unitPos = new Vector2(3, 4), tilePos = new Vector2(3, 0) });
		Until(() => TileMap.GetTileAt(3, 0).getUnit().getHP() < hp && bob.Got(MessageTypes.ClientMsgType.UnitAttack).Count == 1);
		Assert.False(play.Failed);
	}

	static SpawnUnitMessage Gunner(int x, int z)
	{
		// What a spawn button sends for a gunner with no typed name.
		return new SpawnUnitMessage { unitName = "", unitType = "Gunner", heroPassive = -1, heroName = "", tilePos = new Vector2(x, z), spawningUnitText = "gunner" };
	}

	// ---- the host: the player's scenes and the game's NetManager ----

	/// <summary>Names the player in the net lobby, then hosts ClubNight as the lobby's play button does, and waits in the waiting room.</summary>
	void Host(string name)
	{
		play = Commands.Start("Main Menu");
		play.Frames(1);
		play.Execute("click NetworkButton");
		play.Frames(1);
		play.Execute("type NameField " + name);
		play.Execute("click ConfirmNameButton");
		Assert.Equal(name, Manager().playerName);
		GameLoad.mapName = "ClubNight";
		GameLoad.modeName = "3v3Mode";
		Manager().OnHostClick("k", string.Empty);
		Until(() => Engine.CurrentScene == "WaitingRoom" && Text("MapNameLabel") == GameLoad.mapName);
		Assert.True(Manager().IsServer());
		Assert.Equal(0, Manager().playerId);
	}

	static NetManager Manager()
	{
		GameObject g = GameObject.Find("NetworkManager");
		return g == null ? null : g.GetComponent<NetManager>();
	}

	/// <summary>The text of the active label NAME, empty while it is not shown.</summary>
	static string Text(string name)
	{
		GameObject g = Commands.Find(name);
		return g == null ? string.Empty : g.GetComponent<Text>().text;
	}

	/// <summary>Runs frames (in real time, for the other side's messages) until the condition holds.</summary>
	void Until(Func<bool> done, int frames = 200)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			play.Frames(1);
			Thread.Sleep(5);
		}
		Assert.True(done(), "not reached within " + frames + " frames");
	}

	// ---- the second player: the matchmaker and a bare client ----

	T Ask<T>(Action<NetworkMatch.ResponseDelegate<T>> request) where T : class
	{
		T answer = null;
		request(response => answer = response);
		Until(() => answer != null);
		return answer;
	}

	NetworkMatch Matchmaker() { return new GameObject("RemoteMatchmaker").AddComponent<NetworkMatch>(); }

	List<MatchDesc> ListMatches() { return Ask<ListMatchResponse>(done => Matchmaker().ListMatches(0, 20, "", done)).matches; }

	RemotePlayer Join(MatchDesc match)
	{
		JoinMatchResponse joined = Ask<JoinMatchResponse>(done => Matchmaker().JoinMatch(match.networkId, string.Empty, done));
		Assert.True(joined.success);
		RemotePlayer player = new RemotePlayer();
		player.client.Connect(new MatchInfo(joined));
		Until(() => player.connected);
		return player;
	}

	/// <summary>Records what the host sends it, per message id.</summary>
	class RemotePlayer
	{
		public readonly NetworkClient client = new NetworkClient();
		public bool connected, disconnected;
		readonly Dictionary<short, List<string>> received = new Dictionary<short, List<string>>();

		public RemotePlayer()
		{
			client.RegisterHandler(MsgType.Connect, msg => connected = true);
			client.RegisterHandler(MsgType.Disconnect, msg => disconnected = true);
			foreach (short id in new[] { MessageTypes.ClientMsgType.Chat, MessageTypes.ClientMsgType.StartLoad, MessageTypes.ClientMsgType.Joined,
				MessageTypes.ClientMsgType.GameData, MessageTypes.ClientMsgType.Faction,
				MessageTypes.ClientMsgType.StartGame, MessageTypes.ClientMsgType.ConfirmSpawn, MessageTypes.ClientMsgType.EndTurn })
			{
				client.RegisterHandler(id, msg => Got(id).Add(msg.reader.ReadString()));
			}
			foreach (short id in new[] { MessageTypes.ClientMsgType.Seed, MessageTypes.ClientMsgType.Flip, MessageTypes.ClientMsgType.PlayerReady })
			{
				client.RegisterHandler(id, msg => Got(id).Add(msg.ReadMessage<NetworkSystem.IntegerMessage>().value.ToString()));
			}
			// Game messages with their own classes, or no payload: counted only.
			foreach (short id in new[] { MessageTypes.ClientMsgType.SelectStart, MessageTypes.ClientMsgType.UnitSpawn, MessageTypes.ClientMsgType.UnitMove,
				MessageTypes.ClientMsgType.UnitAttack, MessageTypes.ClientMsgType.UnitRelic })
			{
				client.RegisterHandler(id, msg => Got(id).Add(""));
			}
		}

		public List<string> Got(short type)
		{
			if (!received.TryGetValue(type, out List<string> list)) received[type] = list = new List<string>();
			return list;
		}
	}
}
