using System.Collections.Generic;
using System.Linq;
using GamePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// The rules local play rests on, on ClubNight in 3v3Mode (see GameTests for the map): movement, gunner lines
/// and cover, splash and friendly fire, relics, end-turn effects, winning. Units are set down with Play.Place
/// where walking them there would take turns.
/// </summary>
public class RulesTests
{
	static readonly string[] Squad = { "Hitter", "Gunner", "Bomber" };

	static int Clouds() { return Engine.SceneObjects.Count(g => g.name == "Fire(Clone)" && g.activeSelf && g.GetComponent<SpriteRenderer>().enabled); }

	/// <summary>Lets a thrown grenade fly and go off.</summary>
	static void Fuse(Commands play) { play.Frames(50); }

	[Fact]
	public void UnitsReachFreeTilesWithinTheirMovesPassingAlliesButNotEnemiesOrCover()
	{
		Commands play = Started(Squad, Squad);
		Unit hitter = UnitAt(2, 0), gunner = UnitAt(3, 0);

		// Ranges are hex rings: 6 tiles at one step, 12 more at two; fewer at the map's corner.
		Assert.Equal(6, TileMap.GetTilesInRange(Tile(3, 3), 1, false).Count);
		Assert.Equal(18, TileMap.GetTilesInRange(Tile(3, 3), 2, false).Count);
		Assert.Equal(19, TileMap.GetTilesInRange(Tile(3, 3), 2, true).Count);
		Assert.Equal(3, TileMap.GetTilesInRange(Tile(0, 0), 1, false).Count);
		Assert.Equal(7, TileMap.GetTilesInRange(Tile(0, 0), 2, false).Count);

		// From (2,4), (1,5) is two steps over the low crate on (2,5): a hitter may cross it (never stop on it);
		// a gunner may not, and going round takes four steps, more than its three.
		Place(hitter, 2, 4);
		play.Execute("click (2,4)");
		Assert.True(Tile(1, 5).movableHighlight.activeSelf);
		Assert.False(Tile(2, 5).movableHighlight.activeSelf);
		// The search keeps one entry a tile: it finds the ten steps from corner to corner within its cap.
		List<Vector2> path = new List<Vector2>();
		AStarPathFinder.findPath(new Vector2(0, 0), new Vector2(7, 7), ref path, 10);
		Assert.Equal(10, path.Count);
		play.Execute("key Escape");
		Place(hitter, 2, 0);
		Place(gunner, 2, 4);
		play.Execute("click (2,4)");
		Assert.False(Tile(1, 5).movableHighlight.activeSelf);
		Assert.True(Tile(3, 5).movableHighlight.activeSelf);
		play.Execute("key Escape");
		Place(gunner, 3, 0);

		// Allies are walked through: the hitter reaches (5,0) past the gunner and the bomber in three steps.
		Move(play, 2, 0, 5, 0);
		Assert.Same(hitter, UnitAt(5, 0));
		Assert.Equal(1, hitter.getAvailableMovementRange());

		// An enemy is not: with one on (2,0) the gunner goes round it to (1,0) in three steps, and (0,0) is out of reach.
		Place(UnitAt(2, 7), 2, 0);
		play.Execute("click (3,0)");
		Assert.True(Tile(1, 0).movableHighlight.activeSelf);
		Assert.False(Tile(0, 0).movableHighlight.activeSelf);
		Assert.False(Tile(2, 0).movableHighlight.activeSelf);
		play.Execute("click (1,0)");
		play.Frames(40);
		Assert.Same(gunner, UnitAt(1, 0));
		Assert.Equal(0, gunner.getAvailableMovementRange());
		Assert.False(play.Failed);
	}

	[Fact]
	public void GunnerLinesPassLowCoverToTheFirstUnitAndACrateBehindTheTargetDoesNotProtect()
	{
		Commands play = Started(new[] { "Gunner", "Hitter", "Bomber" }, Squad);
		Unit gunner = UnitAt(2, 0), enemy = UnitAt(2, 7);
		Place(gunner, 3, 3);
		Place(enemy, 1, 6);

		play.Execute("rclick (3,3)");
		// Up-left: the low crate on (2,5) is in the line, which goes on to the enemy on (1,6) and stops there.
		Assert.True(Tile(2, 4).attackHighlight.activeSelf);
		Assert.True(Tile(2, 5).attackHighlight.activeSelf);
		Assert.True(Tile(1, 6).attackHighlight.activeSelf);
		Assert.False(Tile(1, 7).attackHighlight.activeSelf);
		// Right, the breakable crate on (6,3) ends the line after itself. Tiles off the six lines are not in range.
		Assert.True(Tile(6, 3).attackHighlight.activeSelf);
		Assert.False(Tile(7, 3).attackHighlight.activeSelf);
		Assert.False(Tile(3, 5).attackHighlight.activeSelf);

		play.Execute("key Escape");

		// With the enemy in front of the crate, the crate is behind it: full damage. The enemy on (2,4) now ends the line.
		Place(enemy, 2, 4);
		play.Execute("rclick (3,3)");
		Assert.False(Tile(2, 5).attackHighlight.activeSelf);
		play.Execute("click (2,4)");
		Assert.Equal(7, enemy.getHP());
		Assert.False(play.Failed);
	}

	[Fact]
	public void ASpeedShooterAddsOnlyItsDamageAlongItsLastMoveAtATargetWithoutLowCover()
	{
		// Player one's hero gunner (InfluenceSyndicate) has the first speed-shooter passive: +1 damage, +1 armour pen.
		Commands play = Started(new[] { "Hero:0", "Hitter", "Bomber" }, Squad, factionOne: "InfluenceSyndicate");
		Unit enemy = UnitAt(2, 7);
		Place(enemy, 4, 4);

		// One step up-right, then a shot on along that line at a hitter with no low cover before it: 3 + 1.
		Move(play, 2, 0, 3, 1);
		Attack(play, 3, 1, 4, 4);
		Assert.Equal(6, enemy.getHP());
		Assert.False(play.Failed);
	}

	[Fact]
	public void AGrenadeHitsItsTargetAndEnemiesAndBreakableCoverAroundItButSparesAllies()
	{
		Commands play = Started(Squad, Squad);
		Unit bomber = UnitAt(4, 0), ally = UnitAt(2, 0);
		Unit target = UnitAt(2, 7), beside = UnitAt(3, 7), twoAway = UnitAt(4, 7);
		Place(bomber, 4, 1);
		Place(target, 2, 4);
		Place(beside, 3, 5);
		Place(ally, 3, 3);
		Place(twoAway, 4, 4);

		// Around (2,4): an enemy gunner and the ally hitter; the enemy bomber is two tiles off.
		Attack(play, 4, 1, 2, 4);
		Assert.True(bomber.hasAttacked());
		Assert.Equal(10, target.getHP());
		Fuse(play);
		Assert.Equal(7, target.getHP());
		Assert.Equal(6, beside.getHP());
		Assert.Equal(10, ally.getHP());
		Assert.Equal(7, twoAway.getHP());
		play.Execute("click EndTurnButton");
		play.Execute("click EndTurnButton");

		// Thrown at the ally itself, the grenade spares it and still splashes the enemy beside it.
		Attack(play, 4, 1, 3, 3);
		Fuse(play);
		Assert.Equal(10, ally.getHP());
		Assert.Equal(5, target.getHP());
		Assert.False(play.Failed);
	}

	[Fact]
	public void UnitsPickUpToThreeRelicsAndGiveOneToAnAdjacentAllyWithRoom()
	{
		Commands play = Started(Squad, Squad);
		Unit hitter = UnitAt(2, 0), gunner = UnitAt(3, 0);

		// The map's four relics gathered on (3,4): the hitter takes three and leaves one.
		foreach (Tile from in new[] { Tile(4, 3), Tile(6, 5), Tile(1, 2) }) from.replaceRelic(Tile(3, 4));
		Move(play, 2, 0, 3, 4);
		Assert.Equal(3, hitter.getRelicCount());
		Assert.Equal(1, Tile(3, 4).numRelics());
		Assert.Equal(2, hitter.getActionPoint());

		// Its first relic gave it a fifth move; it steps aside and the gunner, walking its three moves, takes the last.
		Move(play, 3, 4, 3, 5);
		Place(gunner, 3, 1);
		Move(play, 3, 1, 3, 4);
		Assert.Equal(1, gunner.getRelicCount());

		// The gunner may give within one tile only; the hitter beside it holds three and takes no fourth.
		play.Execute("dclick (3,4)");
		Assert.Equal(GameLogic.GAME_STATE.TRADE_ACTION_SELECTED, GameLogic.currentState);
		Assert.True(Tile(3, 5).tradeHighlight.activeSelf);
		Assert.False(Tile(3, 6).tradeHighlight.activeSelf);
		play.Execute("click (3,5)");
		Assert.Equal(3, hitter.getRelicCount());
		Assert.Equal(1, gunner.getRelicCount());

		// A hitter that walked onto two relics has two more hit points, on its card too; they go with the second relic,
		// and the hitter is done for the turn: no second trade.
		play = Started(Squad, Squad);
		hitter = UnitAt(2, 0);
		Tile(4, 3).replaceRelic(Tile(3, 4));
		Move(play, 2, 0, 3, 4);
		Move(play, 3, 4, 3, 5);
		Assert.Equal("12", hitter.unitStatsSection.HealthLabel.text);
		Place(UnitAt(4, 0), 4, 5);
		play.Execute("dclick (3,5)");
		play.Execute("click (4,5)");
		Assert.Equal(10, hitter.getHP());
		Assert.Equal("10", hitter.unitStatsSection.HealthLabel.text);
		Assert.False(hitter.isUnitActivated());
		play.Execute("dclick (3,5)");
		Assert.NotEqual(GameLogic.GAME_STATE.TRADE_ACTION_SELECTED, GameLogic.currentState);

		// A bomber's third relic gives it armour pen; giving a relic away takes it back.
		play = Started(Squad, Squad);
		Unit bomber = UnitAt(4, 0);
		foreach (Tile from in new[] { Tile(3, 4), Tile(6, 5) }) from.replaceRelic(Tile(4, 3));
		Move(play, 4, 0, 4, 3);
		Assert.Equal(1, bomber.getArmorPenetration());
		Place(UnitAt(2, 0), 3, 3);
		play.Execute("dclick (4,3)");
		play.Execute("click (3,3)");
		Assert.Equal(2, bomber.getRelicCount());
		Assert.Equal(0, bomber.getArmorPenetration());
		Assert.False(play.Failed);
	}

	[Fact]
	public void EndTurnRunsPoisonOnEachSideAtItsOwnTurnsEndAndWearsRelicShieldsOff()
	{
		// Both heroes are bombers: player one's (KnowledgeCabal) shields relics, player two's (Manufactory) throws poison.
		Commands play = Started(new[] { "Hitter", "Gunner", "Hero:1" }, new[] { "Hitter", "Gunner", "Hero:1" },
			factionOne: "KnowledgeCabal");
		Unit hitter = UnitAt(2, 0), enemy = UnitAt(2, 7);
		Relic relic = Tile(3, 4).getRelics()[0];

		Move(play, 4, 0, 4, 1);
		Attack(play, 4, 1, 3, 4);
		Fuse(play);
		Assert.True(relic.isShielded());
		Move(play, 2, 0, 2, 4);
		play.Execute("click EndTurnButton");

		// Still shielded: the enemy hitter walks onto it and takes nothing. Then poison on the hitter and around it.
		Assert.True(relic.isShielded());
		Move(play, 2, 7, 3, 4);
		Assert.Equal(0, enemy.getRelicCount());
		Attack(play, 4, 7, 2, 4);
		Fuse(play);
		Assert.Equal(7, hitter.getHP());
		Assert.Equal(10, enemy.getHP());

		// The shield is gone after two ends of turn. The poison hurts the units of whoever ends the turn, each side twice.
		play.Execute("click EndTurnButton");
		Assert.False(relic.isShielded());
		Assert.Equal(new[] { 7, 9 }, new[] { hitter.getHP(), enemy.getHP() });
		play.Execute("click EndTurnButton");
		Assert.Equal(new[] { 6, 9 }, new[] { hitter.getHP(), enemy.getHP() });

		// A second cloud, away from the first, takes sprites of its own: both show.
		Attack(play, 4, 7, 5, 4);
		Fuse(play);
		Assert.Equal(14, Clouds());
		play.Execute("click EndTurnButton");
		Assert.Equal(new[] { 6, 8 }, new[] { hitter.getHP(), enemy.getHP() });
		play.Execute("click EndTurnButton");
		Assert.Equal(new[] { 5, 8 }, new[] { hitter.getHP(), enemy.getHP() });
		Assert.Equal(7, Clouds());
		Assert.True(Tile(5, 4).hasTileDamage());
		play.Execute("click EndTurnButton");
		Assert.Equal(new[] { 5, 8 }, new[] { hitter.getHP(), enemy.getHP() });
		Assert.False(Tile(2, 4).hasTileDamage());

		// Fire (both heroes throw molotovs) burns to the end of the other side's turn: a fire thrown meanwhile takes
		// sprites of its own too.
		play = Started(new[] { "Hitter", "Gunner", "Hero:0" }, new[] { "Hitter", "Gunner", "Hero:0" }, factionOne: "Manufactory");
		Move(play, 4, 0, 4, 1);
		Attack(play, 4, 1, 3, 4);
		Fuse(play);
		play.Execute("click EndTurnButton");
		Attack(play, 4, 7, 5, 4);
		Fuse(play);
		Assert.Equal(14, Clouds());
		Assert.False(play.Failed);
	}

	[Fact]
	public void TakingARelicBackEndsTheRelicCheck()
	{
		// Player one holds two relics; player two's hitter kills the gunner holding one of them.
		Commands play = Started(Squad, Squad);
		Unit gunner = UnitAt(3, 0);
		Move(play, 2, 0, 1, 2);
		Move(play, 3, 0, 4, 3);
		play.Execute("click EndTurnButton");
		Assert.True(Shown("RelicCheckAlert"));
		gunner.takeDamage(4);
		Move(play, 2, 7, 3, 4);
		Attack(play, 3, 4, 4, 3);
		Assert.True(gunner.isDead());
		Assert.Equal(1, GameLogic.playerSlots[0].totalRelics());
		Assert.False(Shown("RelicCheckAlert"));
		play.Execute("click EndTurnButton");
		Assert.Equal(GameLogic.GAME_TURN.PLAYER_ONE_TURN, GameLogic.currentTurn);
		Assert.Equal(GameLogic.GAME_STATE.IDLE, GameLogic.currentState);
		Assert.False(Shown("WinnerPanel"));
		Assert.False(play.Failed);
	}
}
