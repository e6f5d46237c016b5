using System;
using System.Collections.Generic;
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
/// second player, a bare client that joins through the matchmaker. Each test has its own match folder and
/// stops the host at the end (the server's state is static).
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
	public void AChatLineRelayedByTheHostReachesEveryClient()
	{
		Host("Ann", string.Empty);
		MatchDesc match = ListMatches().Single();
		Assert.Equal("k~ClubNight~3v3Mode~Ann", match.name);
		Assert.Equal("ClubNight", Text("MapNameLabel"));
		Assert.Equal("3v3", Text("UnitCount"));
		Assert.Equal("2/4", Text("RelicAmountLabel"));

		RemotePlayer bob = Join(match, string.Empty);
		Until(() => bob.Got(MessageTypes.ClientMsgType.GameData).Contains("ClubNight~3v3Mode"));
		Until(() => bob.Got(MessageTypes.ClientMsgType.Seed).Count == 1);

		// What the game's joiner sends once connected: its name, announced to everyone.
		bob.client.Send(MessageTypes.ServerMsgType.Joined, new NetworkSystem.StringMessage("Bob"));
		Until(() => Text("ChatText").Contains("[Bob] Has Connected!") && bob.Got(MessageTypes.ClientMsgType.Joined).Contains("[Bob] Has Connected!"));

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
	public void TheMatchmakerListsACreatedMatchAndRefusesAWrongPassword()
	{
		Host("Cy", "secret");
		MatchDesc match = ListMatches().Single();
		Assert.Equal("k~ClubNight~3v3Mode~Cy", match.name);

		Assert.False(JoinMatch(match.networkId, "wrong").success);
		// The game's own join sends an empty password.
		Assert.False(JoinMatch(match.networkId, string.Empty).success);
		JoinMatchResponse joined = JoinMatch(match.networkId, "secret");
		Assert.True(joined.success);
		Assert.Equal(match.networkId, joined.networkId);

		Manager().Stop();
		Until(() => Engine.CurrentScene == "NetLobby");
		Assert.Empty(ListMatches());
		Assert.False(play.Failed);
	}

	// ---- the host: the player's scenes and the game's NetManager ----

	/// <summary>Names the player in the net lobby, then hosts ClubNight as the lobby's play button does, and waits in the waiting room.</summary>
	void Host(string name, string password)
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
		Manager().OnHostClick("k", password);
		Until(() => Engine.CurrentScene == "WaitingRoom" && Text("ChatText").Contains("[" + name + "] Has Connected"));
		Assert.True(Manager().IsServer());
		Assert.Equal(0, Manager().playerId);
	}

	static NetManager Manager()
	{
		GameObject g = GameObject.Find("NetworkManager");
		return g == null ? null : g.GetComponent<NetManager>();
	}

	static string Text(string name) { return Commands.Find(name).GetComponent<Text>().text; }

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

	JoinMatchResponse JoinMatch(UnityEngine.Networking.Types.NetworkID id, string password)
	{
		return Ask<JoinMatchResponse>(done => Matchmaker().JoinMatch(id, password, done));
	}

	RemotePlayer Join(MatchDesc match, string password)
	{
		JoinMatchResponse joined = JoinMatch(match.networkId, password);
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
				MessageTypes.ClientMsgType.Left, MessageTypes.ClientMsgType.GameData, MessageTypes.ClientMsgType.Faction,
				MessageTypes.ClientMsgType.StartGame, MessageTypes.ClientMsgType.ConfirmSpawn, MessageTypes.ClientMsgType.EndTurn })
			{
				short type = id;
				client.RegisterHandler(type, msg => Got(type).Add(msg.reader.ReadString()));
			}
			foreach (short id in new[] { MessageTypes.ClientMsgType.Seed, MessageTypes.ClientMsgType.Flip, MessageTypes.ClientMsgType.PlayerReady })
			{
				short type = id;
				client.RegisterHandler(type, msg => Got(type).Add(msg.ReadMessage<NetworkSystem.IntegerMessage>().value.ToString()));
			}
		}

		public List<string> Got(short type)
		{
			if (!received.TryGetValue(type, out List<string> list)) received[type] = list = new List<string>();
			return list;
		}
	}
}
