using System.Linq;
using GamePlayer;
using UnityEngine;
using Xunit;

/// <summary>
/// A local game in the player's game scene on ClubNight (3v3Mode), set up as GameLoad.StartGame does,
/// and the clicks that deploy squads.
/// </summary>
static class Play
{
	/// <summary>The game scene at deployment, the toss won by <paramref name="toss"/> (by default player one ConsumerCollective, player two Manufactory).</summary>
	public static Commands Game(int toss = 0, string one = "ConsumerCollective", string two = "Manufactory")
	{
		Commands play = Commands.Start("Main Menu");
		play.Frames(2);
		GameLogic.init1V1Setting(2, toss, one, two, "ClubNight", "3v3Mode");
		Engine.LoadScene(Scenes.GameSceneName());
		play.Frames(3);
		return play;
	}

	/// <summary>Clicks a spawn slot, picks a unit from the menu ("Hero:N" for the hero with passive N) and spawns it.</summary>
	public static void Deploy(Commands play, int x, int z, string choice)
	{
		string[] parts = choice.Split(':');
		play.Execute("click " + At(x, z));
		play.Execute("click " + parts[0] + "Selection");
		if (parts.Length > 1) play.Execute("click HeroPassive" + (int.Parse(parts[1]) + 1));
		play.Execute("click SpawnUnitButton");
	}

	/// <summary>A game whose squads are deployed and confirmed (see <see cref="DeployBoth"/>).</summary>
	public static Commands Started(string[] one, string[] two, int toss = 0, string factionOne = "ConsumerCollective", string factionTwo = "Manufactory")
	{
		Commands play = Game(toss, factionOne, factionTwo);
		DeployBoth(play, one, two, toss);
		return play;
	}

	/// <summary>
	/// Deploys both squads (player one on row 0, player two on row 7, one unit a slot from x = 2) and
	/// confirms both: play starts with the toss winner.
	/// </summary>
	public static void DeployBoth(Commands play, string[] one, string[] two, int toss = 0)
	{
		string[][] squads = toss == 0 ? new[] { one, two } : new[] { two, one };
		int[] rows = toss == 0 ? new[] { 0, 7 } : new[] { 7, 0 };
		for (int p = 0; p < 2; p++)
		{
			for (int i = 0; i < squads[p].Length; i++) Deploy(play, 2 + i, rows[p], squads[p][i]);
			play.Execute("click ConfirmSpawnButton");
		}
		play.Frames(1);
		Assert.Equal(GameLogic.GAME_STATE.IDLE, GameLogic.currentState);
	}

	public static string At(int x, int z) { return "(" + x + "," + z + ")"; }

	public static Tile Tile(int x, int z) { return TileMap.GetTileAt(x, z); }

	public static Unit UnitAt(int x, int z) { return TileMap.GetTileAt(x, z).getUnit(); }

	/// <summary>Sets a unit down on another tile (a setup, not a move: no path, no moves spent, no relics taken).</summary>
	public static void Place(Unit unit, int x, int z)
	{
		unit.getStandingTile().clearUnit();
		TileMap.GetTileAt(x, z).setUnit(unit);
	}

	/// <summary>Moves the unit on (x, z) to (tx, tz) by clicks, and lets it walk there.</summary>
	public static void Move(Commands play, int x, int z, int tx, int tz)
	{
		play.Execute("click " + At(x, z));
		play.Execute("click " + At(tx, tz));
		play.Frames(40);
	}

	/// <summary>Right-clicks the attacker on (x, z), then clicks the target (tx, tz).</summary>
	public static void Attack(Commands play, int x, int z, int tx, int tz)
	{
		play.Execute("rclick " + At(x, z));
		play.Execute("click " + At(tx, tz));
	}

	/// <summary>The texts of the damage tags on screen.</summary>
	public static string[] DamageTags()
	{
		return Engine.SceneObjects.Where(g => g.activeInHierarchy && g.name == "UnitDamageTag(Clone)")
			.Select(g => g.GetComponent<UnitDamageTag>().DamageText.text).ToArray();
	}

	public static bool Shown(string name) { return Commands.Find(name) != null && Commands.Find(name).name == name; }
}
