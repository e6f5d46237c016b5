using System.Collections.Generic;
using System.Linq;
using GamePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Local play in the player's game scene, one test each: deployment, move, attack, relics, end turn, win, camera, info screens.</summary>
public class GameTests
{
	static readonly string[] Squad = { "Hitter", "Gunner", "Bomber" };

	static bool Interactable(string button) { return Commands.Find(button).GetComponent<Button>().interactable; }

	static bool HeroButtonOn() { return GameObject.Find("World").GetComponent<GameWorld>().HeroSpawnButton.GetComponent<Button>().interactable; }

	static float CameraZ() { return GameObject.Find("CameraTarget").transform.position.z; }

	[Fact]
	public void BothPlayersDeployTheirSquadsAndPlayStartsWithTheTossWinner()
	{
		// Player two won the toss: they deploy first, on the top row, and the camera goes there.
		Commands play = Game(toss: 1);
		play.Frames(20);
		Assert.True(CameraZ() > 3f);

		// A hero of the faction (Manufactory: a Bomber) with the second passive and a name.
		play.Execute("click (2,7)");
		play.Execute("click HeroSelection");
		Assert.Equal("The Chemist", Commands.Find("SpawningUnitHeroName").GetComponent<Text>().text);
		play.Execute("click HeroPassive2");
		play.Execute("type SpawningUnitNameInputField blaster");
		play.Execute("click SpawnUnitButton");
		Unit hero = UnitAt(2, 7);
		Assert.True(hero.isHero());
		Assert.Equal("Bomber", hero.getUnitType());
		Assert.Equal(Unit.HERO_PASSIVE.P_BOMBER_POISON_GRENADE, hero.getHeroPassive());
		Assert.Equal("BLASTER", hero.unitName);
		Assert.False(HeroButtonOn());

		Deploy(play, 3, 7, "Hitter");
		Assert.False(Interactable("ConfirmSpawnButton"));
		Deploy(play, 4, 7, "Gunner");
		Assert.True(Interactable("ConfirmSpawnButton"));

		// The squad is full: an empty slot, or the other player's slot, opens no menu.
		play.Execute("click (5,7)");
		Assert.Null(Commands.Find("UnitSelectMenu(Clone)"));
		play.Execute("click (3,0)");
		Assert.Null(Commands.Find("UnitSelectMenu(Clone)"));

		// Removing a unit frees its slot and locks confirm until the squad is full again.
		play.Execute("click (3,7)");
		play.Execute("click RemoveSelection");
		Assert.Null(UnitAt(3, 7));
		Assert.False(Interactable("ConfirmSpawnButton"));
		Deploy(play, 5, 7, "Bomber");
		play.Execute("click ConfirmSpawnButton");

		// Player one deploys: their hero (ConsumerCollective: a Hitter) takes the first passive by default.
		Assert.Equal(0, GameWorld.currentSpawningPlayerId);
		Assert.True(HeroButtonOn());
		play.Frames(20);
		Assert.True(CameraZ() < -3f);
		Deploy(play, 2, 0, "Hero");
		Deploy(play, 3, 0, "Gunner");
		Deploy(play, 5, 0, "Bomber");
		Assert.Equal(Unit.HERO_PASSIVE.P_HITTER_BLOOD_BOIL, UnitAt(2, 0).getHeroPassive());
		Assert.Equal("Hitter", UnitAt(2, 0).getUnitType());
		play.Execute("click ConfirmSpawnButton");

		Assert.Equal(GameLogic.GAME_STATE.IDLE, GameLogic.currentState);
		Assert.Equal(GameLogic.GAME_TURN.PLAYER_TWO_TURN, GameLogic.currentTurn);
		Assert.True(Shown("EndTurnButton"));
		Assert.False(Shown("ConfirmSpawnButton"));
		Assert.All(new[] { UnitAt(2, 7), UnitAt(4, 7), UnitAt(5, 7) }, u => Assert.True(u.isUnitActivated()));
		Assert.All(new[] { UnitAt(2, 0), UnitAt(3, 0), UnitAt(5, 0) }, u => Assert.False(u.isUnitActivated()));
		Assert.False(play.Failed);
	}

	[Fact]
	public void ASelectedUnitWalksAlongItsPathToALitTileAndAnythingElseCancels()
	{
		Commands play = Started(Squad, Squad);
		Unit hitter = UnitAt(2, 0);

		// The hitter (4 moves) lights the free tiles it can reach: not the high cover, not the ally, not row 5.
		play.Execute("click (2,0)");
		Assert.Equal(GameLogic.GAME_STATE.MOVE_ACTION_SELECTED, GameLogic.currentState);
		Assert.True(Tile(2, 4).movableHighlight.activeSelf);
		Assert.True(Tile(1, 2).movableHighlight.activeSelf);
		Assert.False(Tile(2, 2).movableHighlight.activeSelf);
		Assert.False(Tile(3, 0).movableHighlight.activeSelf);
		Assert.False(Tile(2, 5).movableHighlight.activeSelf);
		play.Execute("hover (2,3)");
		Assert.True(Tile(2, 3).selectedHighlight.activeSelf);

		// A tile out of reach, a tile with cover, a right click and Escape each cancel the move.
		foreach (string cancel in new[] { "click (2,5)", "click (2,2)", "rclick (4,4)", "key Escape" })
		{
			if (GameLogic.currentState == GameLogic.GAME_STATE.IDLE) play.Execute("click (2,0)");
			Assert.Equal(GameLogic.GAME_STATE.MOVE_ACTION_SELECTED, GameLogic.currentState);
			play.Execute(cancel);
			Assert.Equal(GameLogic.GAME_STATE.IDLE, GameLogic.currentState);
			Assert.False(Tile(2, 4).movableHighlight.activeSelf);
			Assert.Same(hitter, UnitAt(2, 0));
		}

		// The walk to (2,3) goes round the high cover on (2,2), by (1,2): three steps of four.
		play.Execute("click (2,0)");
		play.Execute("click (2,3)");
		Assert.True(Tile(2, 3).isUnitInbound());
		List<Vector3> walk = new List<Vector3>();
		for (int i = 0; i < 40; i++) { play.Frames(1); walk.Add(hitter.getWorldPos()); }
		Assert.Same(hitter, UnitAt(2, 3));
		Assert.Null(UnitAt(2, 0));
		Assert.Equal(1, hitter.getAvailableMovementRange());
		Assert.True(walk.Min(p => Flat(p, Tile(1, 2))) < 0.25f);
		Assert.True(walk.Min(p => Flat(p, Tile(2, 2))) > 1f);

		// The move left one step: only neighbours light up now. A step sideways, landing on its tile in a frame, ends there.
		play.Execute("click (2,3)");
		Assert.True(Tile(2, 4).movableHighlight.activeSelf);
		Assert.False(Tile(2, 1).movableHighlight.activeSelf);
		play.Execute("click (1,3)");
		play.Frames(40);
		Assert.Same(hitter, UnitAt(1, 3));

		// A gunner (3 moves) reaches (3,3) but not (3,4).
		play.Execute("click (3,0)");
		Assert.True(Tile(3, 3).movableHighlight.activeSelf);
		Assert.False(Tile(3, 4).movableHighlight.activeSelf);
		play.Execute("click (3,3)");
		play.Frames(40);
		Assert.Equal("Gunner", UnitAt(3, 3).getUnitType());
		Assert.False(play.Failed);
	}

	[Fact]
	public void UnitsAttackInRangeWithDamageTagsAndCoverAndKillsScatterRelics()
	{
		Commands play = Started(Squad, Squad);
		Unit hitter = UnitAt(2, 0);

		// The gunner's lines: up-left it sees (3,1) and stops at the high cover on (2,2); left it stops at the ally.
		play.Execute("rclick (3,0)");
		Assert.Equal(GameLogic.GAME_STATE.ATTACK_ACTION_SELECTED, GameLogic.currentState);
		Assert.True(Tile(3, 1).attackHighlight.activeSelf);
		Assert.False(Tile(2, 2).attackHighlight.activeSelf);
		Assert.False(Tile(2, 3).attackHighlight.activeSelf);
		Assert.True(Tile(2, 0).attackHighlight.activeSelf);
		Assert.False(Tile(1, 0).attackHighlight.activeSelf);
		play.Execute("key Escape");
		Move(play, 2, 0, 2, 4);
		play.Execute("click EndTurnButton");

		// Player two's gunner shoots the hitter through the low cover on (2,5): 3 damage less 2.
		Move(play, 3, 7, 1, 6);
		Attack(play, 1, 6, 2, 4);
		Assert.Equal(9, hitter.getHP());
		Assert.Equal(new[] { "2", "-1" }, DamageTags());

		// The bomber's grenade lands after its flight and fuse: 3 on the target, 2 splash on the breakable cover beside it.
		Attack(play, 4, 7, 2, 4);
		int frames = 0;
		while (hitter.getHP() == 9 && frames < 60) { play.Frames(1); frames++; }
		Assert.InRange(frames, 15, 50);
		Assert.Equal(6, hitter.getHP());
		Assert.Contains("-3", DamageTags());
		Assert.Contains("-2", DamageTags());
		play.Execute("hover (1,4)");
		Assert.Equal("2", Commands.Find("CoverHp").GetComponent<Text>().text);
		play.Execute("click EndTurnButton");

		// The hitter breaks the cover (2 hp left) with one blow, then picks up the relic on (3,4).
		Attack(play, 2, 4, 1, 4);
		Assert.False(Tile(1, 4).hasCover());
		Move(play, 2, 4, 3, 4);
		Assert.Equal(1, hitter.getRelicCount());
		play.Execute("click EndTurnButton");

		// Brought down to 4 hp, the hitter dies to the enemy hitter's blow and drops its relic within two tiles.
		hitter.takeDamage(2);
		Move(play, 2, 7, 3, 5);
		Attack(play, 3, 5, 3, 4);
		Assert.True(hitter.isDead());
		Assert.Null(UnitAt(3, 4));
		Assert.Equal(0, GameLogic.playerSlots[0].totalRelics());
		Assert.Equal(2, TileMap.GetTilesInRange(Tile(3, 4), 2, true).Sum(t => t.numRelics()));
		Assert.False(play.Failed);
	}

	[Fact]
	public void UnitsPickUpRelicsOnArrivalAndADoubleClickGivesOneToAnAdjacentAlly()
	{
		Commands play = Started(Squad, Squad);
		Unit hitter = UnitAt(2, 0), gunner = UnitAt(3, 0);
		Assert.Equal(4, Spots("ScoreboardSpots"));

		// The gunner spends its three moves walking onto the relic on (4,3).
		Move(play, 2, 0, 3, 3);
		Move(play, 3, 0, 4, 3);
		Assert.Equal(1, gunner.getRelicCount());
		Assert.Equal(0, Tile(4, 3).numRelics());
		Assert.Contains("+ 1 Relic", DamageTags());
		Assert.Equal(3, Spots("ScoreboardSpots"));
		Assert.Equal(1, Spots("PlayerOneRelics"));
		Assert.Equal(1, RelicLevelsMarked(gunner));

		// A double click on it lights the tiles it can give to; a click on the hitter beside it gives the relic.
		play.Execute("dclick (4,3)");
		Assert.Equal(GameLogic.GAME_STATE.TRADE_ACTION_SELECTED, GameLogic.currentState);
		Assert.True(Tile(3, 3).tradeHighlight.activeSelf);
		Assert.False(Tile(2, 3).tradeHighlight.activeSelf);
		play.Execute("click (3,3)");
		Assert.Equal(0, gunner.getRelicCount());
		Assert.Equal(1, hitter.getRelicCount());
		Assert.False(gunner.isUnitActivated());
		Assert.Equal(0, RelicLevelsMarked(gunner));
		Assert.Equal(1, RelicLevelsMarked(hitter));
		Assert.Equal(1, GameLogic.playerSlots[0].totalRelics());
		Assert.Equal(3, Spots("ScoreboardSpots"));
		Assert.Equal(1, Spots("PlayerOneRelics"));

		// The hitter can still walk: the first click of a double click selects it for moving, and the second opens its trade.
		play.Execute("dclick (3,3)");
		Assert.Equal(GameLogic.GAME_STATE.TRADE_ACTION_SELECTED, GameLogic.currentState);
		Assert.True(Tile(4, 3).tradeHighlight.activeSelf);

		Assert.False(play.Failed);
	}

	[Fact]
	public void EndTurnHandsPlayToTheOtherPlayerAndRestoresCover()
	{
		// Player one's hero bomber (Manufactory) throws armour-piercing grenades.
		Commands play = Started(new[] { "Hitter", "Gunner", "Hero:2" }, Squad, factionOne: "Manufactory");
		Unit hitter = UnitAt(2, 0);
		Move(play, 2, 0, 2, 4);
		Assert.Equal(0, hitter.getAvailableMovementRange());
		// Its grenade, thrown at the hitter, takes the protection of the low cover beside it away.
		Move(play, 4, 0, 4, 1);
		Attack(play, 4, 1, 2, 4);
		play.Frames(50);
		Assert.Equal(0, Tile(2, 5).getCover().getProtection());

		play.Execute("click EndTurnButton");
		Assert.Equal(GameLogic.GAME_TURN.PLAYER_TWO_TURN, GameLogic.currentTurn);
		Assert.Equal(2, Tile(2, 5).getCover().getProtection());
		Assert.False(hitter.isUnitActivated());
		Assert.True(UnitAt(2, 7).isUnitActivated());
		Assert.Equal(4, UnitAt(2, 7).getAvailableMovementRange());
		play.Execute("click EndTurnButton");

		// Player one's units are active again with all their moves.
		Assert.Equal(GameLogic.GAME_TURN.PLAYER_ONE_TURN, GameLogic.currentTurn);
		Assert.True(hitter.isUnitActivated());
		Assert.Equal(4, hitter.getAvailableMovementRange());
		Assert.False(UnitAt(4, 7).isUnitActivated());
		Assert.False(play.Failed);
	}

	[Fact]
	public void APlayerWinsByRelicsOrByEliminationAndHomeReturnsToTheMainMenu()
	{
		// Player one holds the two relics of the mode: player two gets one turn to take one back, then player one wins.
		Commands play = Started(Squad, Squad);
		Move(play, 2, 0, 1, 2);
		Move(play, 3, 0, 4, 3);
		Assert.Equal(2, GameLogic.playerSlots[0].totalRelics());
		play.Execute("click EndTurnButton");
		Assert.True(Shown("RelicCheckAlert"));
		Assert.False(Shown("WinnerPanel"));
		play.Execute("click EndTurnButton");
		Assert.Equal("Player 1 wins!", Commands.Find("WinnerLabel").GetComponent<Text>().text);
		Assert.False(Shown("RelicCheckAlert"));
		Assert.Equal(GameLogic.GAME_STATE.OVER, GameLogic.currentState);
		Assert.False(Shown("EndTurnButton"));
		play.Execute("click WinnerHomeButton");
		play.Frames(1);
		Assert.Equal("Main Menu", Engine.CurrentScene);
		Assert.False(play.Failed);

		// Player two moved first; player one is down to a wounded hitter, which player two's hitter finishes.
		play = Started(Squad, Squad, toss: 1);
		foreach (Unit u in new[] { UnitAt(3, 0), UnitAt(4, 0) }) { u.takeDamage(u.getHP()); u.killUnit(); }
		UnitAt(2, 0).takeDamage(6);
		Move(play, 2, 7, 3, 5);
		play.Execute("click EndTurnButton");
		Move(play, 2, 0, 2, 4);
		play.Execute("click EndTurnButton");
		// During play home asks first.
		play.Execute("click HomeButton");
		Assert.True(Shown("ConfirmExitAlert"));
		play.Execute("click ConfirmExitNo");
		Assert.False(Shown("ConfirmExitAlert"));
		Assert.False(Shown("WinnerPanel"));
		Attack(play, 3, 5, 2, 4);
		play.Frames(1);
		Assert.Equal("Player 2 wins!", Commands.Find("WinnerLabel").GetComponent<Text>().text);

		// Once the game is over it goes straight back.
		play.Execute("click HomeButton");
		Assert.Equal("Main Menu", Engine.CurrentScene);
		Assert.False(play.Failed);
	}

	[Fact]
	public void TheCameraPansRotatesZoomsAndSwitchesToTopView()
	{
		Commands play = Started(Squad, Squad);
		play.Frames(50);
		Transform target = GameObject.Find("CameraTarget").transform;
		Camera camera = Camera.main;
		Assert.Equal(20f, camera.orthographicSize, 1);

		// W/A/S/D move the camera's target 20 units a second along its own axes; the opposite key brings it back.
		foreach (string[] keys in new[] { new[] { "W", "S" }, new[] { "D", "A" } })
		{
			Vector3 start = target.position;
			play.Execute("hold " + keys[0] + " 5");
			Assert.Equal(5f, Vector3.Distance(start, target.position), 2);
			play.Execute("hold " + keys[1] + " 5");
			Assert.True(Vector3.Distance(start, target.position) < 0.01f);
		}
		Vector3 before = target.position;
		play.Execute("hold D 5");
		Assert.True(target.position.x > before.x);

		// Q and E turn the view by 60 degrees.
		Assert.Equal(30f, target.eulerAngles.y, 1);
		play.Execute("key Q");
		Assert.Equal(90f, target.eulerAngles.y, 1);
		play.Execute("key E");
		play.Execute("key E");
		Assert.Equal(330f, target.eulerAngles.y, 1);

		// The wheel zooms by 3, between 10 and 25.
		play.Execute("scroll 1");
		Assert.Equal(17f, camera.orthographicSize, 1);
		foreach (int i in new[] { 1, 2, 3 }) play.Execute("scroll -1");
		Assert.Equal(25f, camera.orthographicSize, 1);

		// R shows the top view icons instead of the units and relics, and puts the camera above its target; R again goes back.
		Unit hitter = UnitAt(2, 0);
		Relic relic = Tile(1, 2).getRelics()[0];
		play.Execute("key R");
		Assert.True(MainCameraController.isTopViewMode());
		Assert.False(hitter.getAsset().activeSelf);
		Assert.True(hitter.getTopViewAsset().activeSelf);
		Assert.False(relic.getRelicAsset().activeSelf);
		Vector3 fromTarget = camera.transform.position - target.position;
		Assert.True(Vector2.Distance(new Vector2(fromTarget.x, fromTarget.z), new Vector2(0, 0)) < 0.1f);
		play.Execute("key R");
		Assert.False(MainCameraController.isTopViewMode());
		Assert.True(hitter.getAsset().activeSelf);
		Assert.False(hitter.getTopViewAsset().activeSelf);
		Assert.True(relic.getRelicAsset().activeSelf);
		fromTarget = camera.transform.position - target.position;
		Assert.True(Vector2.Distance(new Vector2(fromTarget.x, fromTarget.z), new Vector2(0, 0)) > 10f);

		// The next game starts from the first view again: its first Q turns to 90 degrees.
		play = Started(Squad, Squad);
		play.Frames(50);
		play.Execute("key Q");
		Assert.Equal(90f, GameObject.Find("CameraTarget").transform.eulerAngles.y, 1);
		Assert.False(play.Failed);
	}

	[Fact]
	public void InfoScreensUnitCardsAndRelicDetailsOpenAndClose()
	{
		// At deployment, the relic tips of the unit detail panel tell each level's bonus.
		Commands play = Game();
		play.Execute("click (2,0)");
		play.Execute("click HitterSelection");
		play.Execute("hover Relic1Tip");
		Assert.True(Shown("RelicDetailPanel"));
		Assert.Equal("1 Relic", Text("RelicCountLabel"));
		Assert.Equal("Movement: <color=green>+ 1</color>\n", Text("RelicDetailLabel"));
		play.Execute("hover Relic3Tip");
		Assert.Equal("3 Relics", Text("RelicCountLabel"));
		Assert.Equal("Action Point: <color=green>+ 1</color>\n", Text("RelicDetailLabel"));
		play.Execute("click GunnerSelection");
		play.Execute("hover Relic3Tip");
		Assert.Equal("Attck Over Cover: <color=red> ENABLED</color>\n", Text("RelicDetailLabel"));
		play.Execute("hover SpawnUnitButton");
		Assert.False(Shown("RelicDetailPanel"));
		play.Execute("key Escape");
		Assert.False(Shown("UnitDetailPanel"));
		DeployBoth(play, Squad, Squad);

		// The info screen: each unit's default stats with both factions' headshots; the other tab explains the game.
		play.Execute("click UnitInfoButton");
		Assert.True(Shown("UnitInfoPanel"));
		Assert.False(Shown("MechanicPanel"));
		Assert.Equal("10", Text("HitterHitPointVal"));
		Assert.Equal("4", Text("GunnerAttackRangeVal"));
		Assert.Equal("2", Text("BomberSplashDamageVal"));
		Assert.Equal("hitter_consumercollective", Commands.Find("Player1Hitter").GetComponent<Image>().sprite.name);
		Assert.Equal("bomber_manufactory", Commands.Find("Player2Bomber").GetComponent<Image>().sprite.name);
		play.Execute("click ClosePauseScreenButton");
		Assert.False(Shown("PauseScreen"));
		play.Execute("click SunTzuButton");
		Assert.True(Shown("MechanicPanel"));
		Assert.False(Shown("UnitInfoPanel"));
		play.Execute("click ClosePauseScreenButton");
		Assert.False(Shown("PauseScreen"));

		// A unit's card: lit while the mouse is on the unit, and a click on it selects the unit.
		Unit hitter = UnitAt(2, 0);
		UnitStatsSection card = hitter.unitStatsSection;
		Assert.Same(card.gameObject, Commands.Find("UnitStatsSection_Left(Clone)"));
		Assert.Equal("10", card.HealthLabel.text);
		Color normal = card.MainPanel.color;
		play.Execute("hover (2,0)");
		Assert.NotEqual(normal, card.MainPanel.color);
		play.Execute("hover (5,3)");
		Assert.Equal(normal, card.MainPanel.color);
		play.Execute("click UnitStatsSection_Left(Clone)");
		Assert.Equal(GameLogic.GAME_STATE.MOVE_ACTION_SELECTED, GameLogic.currentState);
		Assert.Same(hitter, GameLogic.getSelectedUnit());

		// The pointer on the card lights the unit; its portrait takes the camera to the unit.
		Behaviour halo = (Behaviour)hitter.getAsset().GetComponent("Halo");
		play.Execute("hover UnitStatsSection_Left(Clone)");
		Assert.True(halo.enabled);
		play.Execute("click UnitHeadshot");
		Assert.False(halo.enabled);
		play.Frames(60);
		Assert.True(Flat(GameObject.Find("CameraTarget").transform.position, hitter.getStandingTile()) < 0.1f);

		// Its relic details: the level reached is marked; moving the mouse away closes them.
		play.Execute("click (1,2)");
		play.Frames(40);
		play.Execute("click RelicInfoButton");
		Assert.True(card.RelicInfo.gameObject.activeSelf);
		Text[] levels = card.RelicInfo.transform.Cast<Transform>().Select(t => t.GetComponent<Text>()).Where(t => t.text.Length > 0).ToArray();
		Assert.Equal(new[] { "Movement Range: 1\n", "Hp: 2\n", "Action Point: 1\n" }, levels.Select(t => t.text));
		Assert.Equal(1, RelicLevelsMarked(hitter));
		play.Execute("hover (5,3)");
		Assert.False(card.RelicInfo.gameObject.activeSelf);
		Assert.False(play.Failed);
	}

	static string Text(string name) { return Commands.Find(name).GetComponent<Text>().text; }

	/// <summary>The relic bonus levels marked as reached on the unit's card.</summary>
	static int RelicLevelsMarked(Unit unit)
	{
		Color reached = new Color((float)(245.0 / 255.0), 0, (float)(122.0 / 255.0));
		return unit.unitStatsSection.RelicInfo.transform.Cast<Transform>().Count(t => t.GetComponent<Text>().color.Equals(reached));
	}

	static int Spots(string holder)
	{
		return GameObject.Find(holder).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
	}

	static float Flat(Vector3 p, Tile t) { return Vector2.Distance(new Vector2(p.x, p.z), new Vector2(t.getWorldPos().x, t.getWorldPos().z)); }
}
