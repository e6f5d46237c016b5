/*
 * Drives local play by scripted input from the main menu to the game scene, checking scene names,
 * UI labels and the static fields that GameLoad and GameLogic carry between scenes. Each test
 * starts its own Commands run, and ToLoadScreen gives later tests a load screen reached on the
 * default map. The coin's draw is overwritten through CoinFlipBehavior.tossResult before the
 * click, so the turn order that follows is fixed.
 */
using System.Linq;
using GamePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Local play from the main menu through the lobby, the coin toss and faction select.</summary>
public class LobbyTests
{
	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	/// <summary>
	/// GameObject.Find only returns active objects, so this is false for hidden panels as well as
	/// missing ones.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name) != null; }

	static int ActiveChildren(string name)
	{
		// Counts only direct children, by their own active flag, whatever their parent's state.
		return GameObject.Find(name).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
	}

	static Commands ToLoadScreen()
	{
		Commands play = Commands.Start("Main Menu");
		play.Frames(1);
		// The first click leaves the main menu for the lobby; the second is the lobby's own Play
		// button, on the map the lobby opens with.
		play.Execute("click PlayButton");
		play.Execute("click PlayButton");
		play.Frames(1);
		Assert.Equal("GameLoad", Engine.CurrentScene);
		return play;
	}

	[Fact]
	public void PlayLeadsFromTheMainMenuToTheLobbyAndBackReturns()
	{
		Commands play = Commands.Start("Main Menu");
		play.Frames(1);
		for (int i = 0; i < 2; i++)
		{
			play.Execute("click PlayButton");
			Assert.Equal("NewLobby", Engine.CurrentScene);
			play.Execute("click BackButton");
			Assert.Equal("Main Menu", Engine.CurrentScene);
		}
		Assert.False(play.Failed);
	}

	[Fact]
	public void LobbyPassesThroughTheMapsWithTheirModesAndPlayTakesTheChosenOne()
	{
		Commands play = Commands.Start("Main Menu");
		play.Frames(1);
		play.Execute("click PlayButton");
		play.Frames(1);
		void AssertMap(string map, string squad, string relics, int marks)
		{
			Assert.Equal(map, Text("MapNameLabel"));
			Assert.Equal(squad, Text("SquadSizeLabel"));
			Assert.Equal(relics, Text("RelicsLabel"));
			Assert.Equal("Disabled", Text("RandomDamageLabel"));
			Assert.Equal(marks, ActiveChildren("LeftSidePlayerPanel"));
			Assert.Equal(marks, ActiveChildren("RightSidePlayerPanel"));
		}
		AssertMap("CLUBNIGHT", "3V3", "2/4 to win", 3);
		// Left always lands on CLUBNIGHT and Right on OFFICERAID, even when repeated, so the run
		// ends on OFFICERAID for Play to take.
		foreach (string click in new[] { "LeftButton", "RightButton", "RightButton", "LeftButton", "RightButton" })
		{
			play.Execute("click " + click);
			play.Frames(4);
			if (click == "LeftButton") AssertMap("CLUBNIGHT", "3V3", "2/4 to win", 3);
			else AssertMap("OFFICERAID", "4V4", "3/6 to win", 4);
		}

		play.Execute("hover SquadSizeLabel");
		Assert.True(Shown("SquadSizeTip"));
		// Hovering a second label must hide the first tip, not just show its own.
		play.Execute("hover RelicsLabel");
		Assert.False(Shown("SquadSizeTip"));
		Assert.True(Shown("RelicsTip"));

		play.Execute("click PlayButton");
		Assert.Equal("GameLoad", Engine.CurrentScene);
		// The load screen stores the map in a different casing from the label, with the mode taken
		// from the squad size.
		Assert.Equal("OfficeRaid", GameLoad.mapName);
		Assert.Equal("4v4Mode", GameLoad.modeName);
		Assert.Equal(2, GameLoad.totalPlayerNum);
		Assert.False(play.Failed);
	}

	[Fact]
	public void ClickingTheCoinNamesWhoPicksFirstAndAKeyGoesToFactionSelect()
	{
		foreach (int side in new[] { 0, 1 })
		{
			Commands play = ToLoadScreen();
			// A key before the toss must not skip to faction select.
			play.Execute("key Space");
			Assert.False(Shown("FactionPanel"));

			// The side is drawn when the coin is made; the test sets it to see both.
			CoinFlipBehavior.tossResult = side;
			play.Execute("click Coin");
			play.Frames(15);
			// Side 0 reads "Player 1", side 1 "Player 2".
			Assert.Equal("Player " + (side + 1) + " goes first!\nPress any key to continue", Text("CoinTossLabel"));
			Assert.Equal(side, GameLoad.tossResult);
			// The coin's collider is off once it has been tossed.
			Assert.False(GameObject.Find("Coin").GetComponent<BoxCollider>().enabled);

			play.Execute("key Space");
			Assert.True(Shown("FactionPanel"));
			Assert.False(Shown("CoinTossPanel"));
			Assert.Equal("Select a Faction", Text("SelectInstructionLabel"));
			Assert.False(play.Failed);
		}
	}

	[Fact]
	public void PlayersPickTwoFactionsInTurnAndStartLoadsTheGameWithThem()
	{
		Commands play = ToLoadScreen();
		CoinFlipBehavior.tossResult = 1;
		play.Execute("click Coin");
		play.Frames(15);
		play.Execute("key Space");

		play.Execute("click Knowledge Cabal");
		Assert.True(Shown("KnowledgeCabalPanel"));
		// Escape closes a faction's panel without selecting it.
		play.Execute("key Escape");
		Assert.False(Shown("KnowledgeCabalPanel"));

		// Player 2 won the toss and picks first.
		play.Execute("click Consumer Collective");
		play.Execute("click ConsumerCollectiveSelectButton");
		Assert.False(GameObject.Find("Consumer Collective").GetComponent<Button>().interactable);
		Assert.Equal("ConsumerCollectiveLogo", GameObject.Find("PlayerTwoFactionImage").GetComponent<Image>().sprite.name);
		Assert.Equal("Player 1 select faction", Text("SelectInstructionLabel"));
		// Start stays hidden until both players have a faction.
		Assert.False(Shown("StartGameButton"));

		// A faction already taken no longer opens its panel.
		play.Execute("click Consumer Collective");
		Assert.False(Shown("ConsumerCollectivePanel"));
		play.Execute("click Manufactory");
		play.Execute("click ManufactorySelectButton");
		Assert.Equal("ManufactoryLogo", GameObject.Find("PlayerOneFactionImage").GetComponent<Image>().sprite.name);
		Assert.True(Shown("StartGameButton"));
		Assert.False(GameObject.Find("SelectInstructionLabel").GetComponent<Text>().enabled);
		Assert.False(play.Failed);

		play.Execute("click StartGameButton");
		Assert.Equal(Scenes.GameSceneName(), Engine.CurrentScene);
		// Faction names lose their spaces, and the map is the lobby's first since ToLoadScreen
		// clicks no arrows; toss 1 gives player two the first turn.
		Assert.Equal("Manufactory", GameLogic.playerOneFactionName);
		Assert.Equal("ConsumerCollective", GameLogic.playerTwoFactionName);
		Assert.Equal("ClubNight", GameLogic.mapName);
		Assert.Equal("3v3Mode", GameLogic.modeName);
		Assert.Equal(GameLogic.GAME_TURN.PLAYER_TWO_TURN, GameLogic.currentTurn);
		Assert.Equal(3, GameLogic.totalSquadSize);
	}
}
