using System.Collections.Generic;
using GamePlayer;
using UnityEngine;
using Xunit;

// The data files in src/Resources, read through SimpleDataTree by the game's own callers.
public class DataTests
{
	// The main menu runs AssetManager.reloadData, which every later scene relies on.
	static Commands StartAtMainMenu()
	{
		Commands play = Commands.Start("Main Menu");
		// One frame lets the menu's scripts start, so the data is loaded before any assert reads
		// it.
		play.Frames(1);
		return play;
	}

	[Fact]
	public void ReloadDataLoadsTheDataTreesAndTheMapSets()
	{
		Commands play = StartAtMainMenu();

		Assert.Equal(10, AssetManager.unitData.getInt("Hitter.hp"));
		Assert.Equal(3, AssetManager.unitData.getInt("Bomber.damage.default"));
		Assert.Equal("Breakable", AssetManager.coverData.getString("BreakableCrate.type"));
		Assert.Equal(4, AssetManager.coverData.getInt("BreakableCrate.hp"));
		Assert.False(AssetManager.tileData.getBoolean("Block.movable"));
		Assert.Equal("The Chemist", AssetManager.factionData.getString("Manufactory.Bomber.nickName"));
		foreach (string set in new[] { "NightClub", "Office" })
		{
			foreach (string asset in new[] { "Floor", "Block", "HighCrate", "LowCrate", "BreakableCrate", "Relic" })
				Assert.True(AssetManager.mapAssetSet[set].ContainsKey(asset), set + " " + asset);
			Assert.True(AssetManager.tileBorderSet[set].ContainsKey("EmptyTileBorder"));
		}
		Assert.False(play.Failed);
	}

	[Theory]
	[InlineData("ClubNight", "3v3Mode", 8, 8, 4, 4, 3, 2)]
	[InlineData("OfficeRaid", "4v4Mode", 10, 8, 6, 5, 4, 3)]
	public void MapLoadBuildsTilesCoversRelicsAndSpawnSlots(string map, string mode, int width, int length, int relics, int slotsEach, int squad, int relicsToWin)
	{
		Commands play = StartAtMainMenu();
		GameLogic.init1V1Setting(2, 0, "ConsumerCollective", "Manufactory", map, mode);
		GameLogic.init1v1PlayerSetting();
		new GameObject("Map").AddComponent<TileMap>();

		GameLogic.initMap(map, false);

		int tiles = 0, blocks = 0;
		// Indexed by the spawn slot's player id; an id other than 0 or 1 throws and fails the
		// test.
		int[] slots = new int[2];
		HashSet<string> coverTypes = new HashSet<string>();
		for (int x = 0; x < width; x++)
		{
			for (int z = 0; z < length; z++)
			{
				Tile tile = TileMap.GetTileAt(x, z);
				tiles++;
				if (!tile.isMovable()) blocks++;
				if (tile.hasCover()) coverTypes.Add(tile.getCover().getCovertype());
				if (tile.isSpawnSlot())
				{
					Assert.True(tile.isMovable() && !tile.hasCover());
					slots[tile.getSpawnSlotPlayerID()]++;
				}
			}
		}
		Assert.Equal(width * length, tiles);
		Assert.True(blocks > 0);
		// Set equality: a cover type missing from the map, or an extra one, fails.
		Assert.Equal(new HashSet<string> { "High", "Low", "Breakable" }, coverTypes);
		Assert.Equal(relics, GameLogic.totalRelicsOnMap);
		Assert.Equal(new[] { slotsEach, slotsEach }, slots);
		// The mode read by GameLogic.initGameMode; the map's relic count as the lobby reads it.
		Assert.Equal(squad, GameLogic.totalSquadSize);
		Assert.Equal(relicsToWin, GameLogic.totalRelicToWin);
		// Read straight from the map file, so the count GameLogic took must match the file.
		SimpleDataTree mapTree = new SimpleDataTree(map, "Maps/BuiltInMaps/" + map, false);
		Assert.Equal(relics, mapTree.getInt(map + ".totalRelicCount"));
		Assert.False(play.Failed);
	}

	[Fact]
	public void InnerNodesMissingKeysAndKeyOrderBehaveAsCallersExpect()
	{
		SimpleDataTree units = new SimpleDataTree("unitData", "RawData/UnitData", false);
		// RelicDetailTag asks hasKey first: true for inner nodes, false for absent bonuses.
		Assert.True(units.hasKey("Hitter.relicBonus.two"));
		Assert.True(units.hasKey("Hitter.relicBonus.two.hp"));
		Assert.False(units.hasKey("Gunner.relicBonus.one.hp"));
		// A missing key gives 0 from getInt and null from getString, not an exception.
		Assert.Equal(0, units.getInt("Gunner.relicBonus.one.hp"));
		Assert.Null(units.getString("Gunner.relicBonus.one.hp"));
		Assert.Null(units.getKeySet("Gunner.playerUnits"));
		// Unit.levelUp parses the leaves of a bonus level from text.
		Assert.Equal("true", units.getDictionary("Gunner.relicBonus.three")["canAttackOverCover"]);
		Assert.Empty(units.getDictionary("Gunner.relicBonus.four"));

		// Hero passives are picked by position.
		SimpleDataTree factions = new SimpleDataTree("factionData", "RawData/FactionData", false);
		// Compared in order, so the key set must keep the file's order.
		Assert.Equal(new List<string> { "Blood_Boil", "Adrenaline", "Victory_Rush" },
			factions.getKeySet("ConsumerCollective.Hitter.passives"));
	}
}
