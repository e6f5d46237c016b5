using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    // SimpleDataTree on the data files shipped in src/Resources.
    public class DataTests
    {
        [Fact]
        public void ReadsValuesUnderInnerNodes()
        {
            SimpleDataTree units = new SimpleDataTree("unitData", "RawData/UnitData", false);
            Assert.Equal(3, units.getInt("Bomber.damage.default"));
            Assert.Equal(4f, units.getFloat("Bomber.speed"));
            Assert.False(units.getBoolean("Bomber.friendlyFire"));
            Assert.Equal("2", units.getString("Hitter.relicBonus.two.hp"));
            Assert.Equal("2", units.getDictionary("Hitter.relicBonus.two")["hp"]);

            // A key part may hold spaces, commas and brackets; strings come back without quotes.
            SimpleDataTree map = new SimpleDataTree("ClubNight", "Maps/BuiltInMaps/ClubNight", false);
            Assert.Equal("3v3Mode", map.getString("ClubNight.mode"));
            Assert.Equal("HighCrate", map.getString("ClubNight.mapData.[2, 2].coverName"));
        }

        [Fact]
        public void HasKeyHoldsForInnerNodesAndMissingKeysGiveDefaults()
        {
            SimpleDataTree units = new SimpleDataTree("unitData", "RawData/UnitData", false);
            Assert.True(units.hasKey("Gunner.relicBonus"));
            Assert.False(units.hasKey("Gunner.relicBonus.one.hp"));
            Assert.Equal(0, units.getInt("Gunner.relicBonus.one.hp"));
            Assert.Null(units.getString("Gunner.relicBonus.one.hp"));
            Assert.Null(units.getKeySet("Gunner.playerUnits"));
            Assert.Empty(units.getDictionary("Gunner.relicBonus.four"));
        }

        [Fact]
        public void KeySetKeepsFileOrder()
        {
            SimpleDataTree factions = new SimpleDataTree("factionData", "RawData/FactionData", false);
            Assert.Equal(new List<string> { "Blood_Boil", "Adrenaline", "Victory_Rush" },
                factions.getKeySet("ConsumerCollective.Hitter.passives"));

            SimpleDataTree map = new SimpleDataTree("OfficeRaid", "Maps/BuiltInMaps/OfficeRaid", false);
            List<string> tiles = map.getKeySet("OfficeRaid.mapData");
            Assert.Equal(10 * 8, tiles.Count);
            Assert.Equal(new[] { "[0, 0]", "[0, 1]" }, tiles.GetRange(0, 2));
        }
    }
}
