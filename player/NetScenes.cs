using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using static GamePlayer.Ui;

namespace GamePlayer
{
	public static partial class Scenes
	{
		/// <summary>
		/// Name entry, then host, join or back. The "NetworkManager" object is made here only the first time:
		/// it survives loads, keeping the player's name.
		/// </summary>
		static void NetLobby()
		{
			GameObject canvas = Canvas("NetCanvas");
			if (GameObject.Find("NetworkManager") == null)
			{
				GameObject manager = Go("NetworkManager");
				NetManager net = Add<NetManager>(manager);
				Add<NetworkMatch>(manager);
				// A scene's public strings are saved as empty ones.
				net.mapName = net.modeName = net.playerName = string.Empty;
			}
			NetLobbyNavigation nav = Add<NetLobbyNavigation>(Go("NetLobbyNavigation"));
			Label("Title", canvas, "Network Play");
			nav.hostButton = Btn("HostButton", canvas, nav.OnHostClick);
			nav.joinButton = Btn("JoinButton", canvas, nav.OnJoinClick);
			nav.backButton = Btn("BackButton", canvas, nav.OnBackClick);

			// Shown by NetLobbyNavigation.Start while the player has no name.
			nav.namePanel = Panel("NamePanel", canvas, false);
			Label("NamePrompt", nav.namePanel, "Enter your name");
			nav.nameField = Add<InputField>(Panel("NameField", nav.namePanel));
			nav.nameField.onValueChanged.AddListener(text => nav.OnNameChange());
			nav.donezo = Btn("ConfirmNameButton", nav.namePanel, nav.OnNameConfirmPress);
			nav.donezo.interactable = false;
		}

		/// <summary>The list button asks the matchmaker for the open matches; TableViewController shows one button each.</summary>
		static void RoomSelection()
		{
			GameObject canvas = Canvas("RoomCanvas");
			MainMenuNavigation nav = Add<MainMenuNavigation>(Go("MainMenuNavigation"));
			Label("Title", canvas, "Rooms");
			Btn("ListRoomsButton", canvas, () => GameObject.Find("NetworkManager").GetComponent<NetManager>().OnJoinClick());
			Add<RoomViewController>(Panel("TableViewController", canvas));
			Btn("BackButton", canvas, nav.OnBackToNetMenuClick);
		}

		/// <summary>The match's map and mode, the chat, the host's start buttons and the leave button.</summary>
		static void WaitingRoom()
		{
			GameObject canvas = Canvas("WaitingCanvas");
			GameObject info = Panel("WaitingRoom", canvas);
			NetworkWaitingRoom room = Add<NetworkWaitingRoom>(info);
			room.MapNameLabel = Label("MapNameLabel", info);
			room.MapScreenshot = Img("MapScreenshot", info);
			room.UnitCount = Label("UnitCount", info);
			room.RelicAmountLabel = Label("RelicAmountLabel", info);
			room.RandomDamageEnabled = Label("RandomDamageEnabled", info);

			GameObject chatPanel = Panel("ChatController", canvas);
			ChatController chat = Add<ChatController>(chatPanel);
			chat.chatText = Label("ChatText", chatPanel);
			chat.chatInput = Add<InputField>(Panel("ChatInput", chatPanel));
			Btn("SendButton", chatPanel, chat.OnSendClick);

			Btn("StartGameButton", canvas, chat.OnStartGameClick);
			Btn("StartTutorialButton", canvas, chat.OnStartTutorialClick);
			Btn("LeaveButton", canvas, () => GameObject.Find("NetworkManager").GetComponent<NetManager>().Stop());
		}
	}
}
