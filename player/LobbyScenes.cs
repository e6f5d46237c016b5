using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static GamePlayer.Ui;

namespace GamePlayer
{
	public static partial class Scenes
	{
		static readonly string[] LoadFactions = { "Consumer Collective", "Influence Syndicate", "Knowledge Cabal", "Manufactory" };

		/// <summary>
		/// The local lobby: the map carousel with the mode of the map in view, left/right through the maps,
		/// play (the chosen map and mode, then the load to "GameLoad") and back to the main menu.
		/// </summary>
		static void NewLobby()
		{
			GameObject canvas = Canvas("LobbyCanvas");
			MainMenuNavigation nav = Add<MainMenuNavigation>(Go("MainMenuNavigation"));
			LobbyCoverFlowBehavior flow = Add<LobbyCoverFlowBehavior>(Go("LobbyCoverFlow"));
			flow.MapFlowObject = Panel("MapFlow", canvas);
			flow.images = new List<GameObject>();
			flow.mapNameLabel = Label("MapNameLabel", Panel("MapNamePanel", canvas));
			flow.LeftSidePlayerPanel = LobbySquadPanel("LeftSidePlayerPanel", canvas);
			flow.RightSidePlayerPanel = LobbySquadPanel("RightSidePlayerPanel", canvas);
			GameObject mode = Panel("ModePanel", canvas);
			flow.squadSizeLabel = Label("SquadSizeLabel", mode);
			flow.RelicsLabel = Label("RelicsLabel", mode);
			flow.RandomDamageLabel = Label("RandomDamageLabel", mode);

			// Hovering the map name or a mode entry shows its tip (one tip at a time).
			GameObject[] tips =
			{
				LobbyTip("MapTip", canvas, "The map to play on"),
				LobbyTip("SquadSizeTip", canvas, "Units in each squad"),
				LobbyTip("RelicsTip", canvas, "Relics held to win / relics on the map"),
				LobbyTip("RandomDamageTip", canvas, "Damage rolled between its min and max"),
			};
			Text[] hovered = { flow.mapNameLabel, flow.squadSizeLabel, flow.RelicsLabel, flow.RandomDamageLabel };
			for (int i = 0; i < hovered.Length; i++)
			{
				LobbyMouseOverBehavior over = Add<LobbyMouseOverBehavior>(hovered[i].gameObject);
				over.mouseOverObject = tips;
				over.index = i;
			}

			LobbyGlowButton("LeftButton", canvas, flow.OnLeftButtonClick);
			LobbyGlowButton("RightButton", canvas, flow.OnRightButtonClick);
			LobbyGlowButton("PlayButton", canvas, flow.OnPlayButtonClick).onClick.AddListener(nav.OnLoadGameClick);
			LobbyGlowButton("BackButton", canvas, nav.OnBackToMenuClick);
		}

		/// <summary>Six squad marks; the lobby shows as many as the mode's squad size.</summary>
		static GameObject LobbySquadPanel(string name, GameObject parent)
		{
			GameObject panel = Panel(name, parent);
			for (int i = 1; i <= 6; i++) Panel(name.Replace("Panel", string.Empty) + i, panel);
			return panel;
		}

		static GameObject LobbyTip(string name, GameObject parent, string text)
		{
			GameObject tip = Panel(name, parent);
			Label(name + "Label", tip, text);
			return tip;
		}

		/// <summary>A button whose glow pulses while the pointer is on it.</summary>
		static Button LobbyGlowButton(string name, GameObject parent, UnityAction onClick)
		{
			Button b = Btn(name, parent, onClick);
			SpriteFadingBehavior fading = Add<SpriteFadingBehavior>(b.gameObject);
			fading.glowingObject = Panel(name + "Glow", b.gameObject);
			fading.fadingSpeed = 2f;
			return b;
		}

		/// <summary>
		/// The load screen: the coin toss (a click on the world object "Coin" under the main camera), then faction
		/// select (faction buttons, their detail panels with select and close, the start button).
		/// </summary>
		static void GameLoad()
		{
			GameObject canvas = Canvas("LoadCanvas");
			GameLoad load = Add<GameLoad>(Go("LoadScene"));

			load.coinTossPanel = Panel("CoinTossPanel", canvas);
			load.coinTossLabel = Label("CoinTossLabel", load.coinTossPanel, "Click the coin to see who picks first");
			// The ready marks show only in a networked game, while both players confirm the toss.
			load.p1Label = LoadHidden(Label("P1Label", load.coinTossPanel, "Player 1").gameObject);
			load.p2Label = LoadHidden(Label("P2Label", load.coinTossPanel, "Player 2").gameObject);
			load.p1NotReady = Panel("P1NotReady", load.coinTossPanel, false);
			load.p2NotReady = Panel("P2NotReady", load.coinTossPanel, false);
			load.p1Ready = Panel("P1Ready", load.coinTossPanel, false);
			load.p2Ready = Panel("P2Ready", load.coinTossPanel, false);

			load.FactionPanel = Panel("FactionPanel", canvas, false);
			load.SelectInstructionLabel = Label("SelectInstructionLabel", load.FactionPanel, "Select a Faction");
			load.playerOneFactionImage = Panel("PlayerOneFactionImage", load.FactionPanel);
			load.playerTwoFactionImage = Panel("PlayerTwoFactionImage", load.FactionPanel);
			GameObject[] details = new GameObject[LoadFactions.Length];
			for (int i = 0; i < LoadFactions.Length; i++)
			{
				Button faction = SoundButton(LoadFactions[i], load.FactionPanel, load.PlayButtonClickSFX);
				faction.onClick.AddListener(() => load.OnFactionImageClick(faction));
				string key = LoadFactions[i].Replace(" ", string.Empty);
				details[i] = Panel(key + "Panel", load.FactionPanel, false);
				Label(key + "Title", details[i], LoadFactions[i]);
				SoundButton(key + "SelectButton", details[i], load.PlayButtonClickSFX, load.OnFactionSelectButtonClick);
				SoundButton(key + "CloseButton", details[i], load.PlayButtonClickSFX, load.OnCloseFactionDetailPanel);
			}
			load.ConsumerCollectivePanel = details[0];
			load.InfluenceSyndicatePanel = details[1];
			load.KnowledgeCabalPanel = details[2];
			load.ManufactoryPanel = details[3];
			load.StartGameButton = LoadHidden(SoundButton("StartGameButton", load.FactionPanel, load.PlayButtonClickSFX, load.OnStartGameButtonClick).gameObject);

			GameObject camera = Go("Main Camera");
			Add<Camera>(camera);
			camera.transform.position = new Vector3(0f, 0f, -10f);
			GameObject coin = Go("Coin", camera);
			coin.transform.localPosition = new Vector3(0f, 0f, 10f);
			Add<BoxCollider>(coin);
			Add<CoinFlipBehavior>(coin).resultLabel = load.coinTossLabel;
		}

		static GameObject LoadHidden(GameObject g)
		{
			g.SetActive(false);
			return g;
		}
	}
}
