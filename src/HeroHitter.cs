/*
 * Hitter flagged as a hero. Its passive is upper-cased, prefixed with P_HITTER_ and parsed into
 * HERO_PASSIVE, which throws if no member matches.
 */
using UnityEngine;

public class HeroHitter : Hitter {

	public string faction;
	public string heroName;
	public string passiveName;
	
	public HeroHitter(int playerId, string factionName, string passiveName) : base(playerId) {
		this.hero = true;
		this.faction = factionName;
		this.passiveName = passiveName;
		
		string convert = "P_HITTER_" + passiveName.ToUpper();
		this.heroPassiveType = (Unit.HERO_PASSIVE)(System.Enum.Parse(typeof(Unit.HERO_PASSIVE), convert));
	}
}
