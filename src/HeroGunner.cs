/*
 * Gunner flagged as a hero that keeps its faction and passive name, tracks movement and parses the
 * passive into HERO_PASSIVE.
 */
using UnityEngine;

public class HeroGunner : Gunner {

	public string faction;
	public string heroName;
	public string passiveName;
	public int movedDir;
	public int prevMovedTileLength;
	
	public HeroGunner(int playerId, string factionName, string passiveName) : base(playerId) {
		this.hero = true;
		this.faction = factionName;
		this.passiveName = passiveName;
		
		// Starts with no recorded direction (-1) and a previous length of zero.
		this.movedDir = -1;
		this.prevMovedTileLength = 0;
		
		string convert = "P_GUNNER_" + passiveName.ToUpper();
		this.heroPassiveType = (Unit.HERO_PASSIVE)(System.Enum.Parse(typeof(Unit.HERO_PASSIVE), convert));
	}
}
