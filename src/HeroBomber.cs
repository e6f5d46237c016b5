/*
 * Bomber flagged as a hero that keeps its faction and passive name and turns the passive into a
 * HERO_PASSIVE value.
 */
using UnityEngine;

public class HeroBomber : Bomber {

	public string faction;
	public string heroName;
	public string passiveName;
	
	public HeroBomber(int playerId, string factionName, string passiveName) : base(playerId) {
		this.hero = true;
		this.faction = factionName;
		this.passiveName = passiveName;
		
		// The passive "molotov" becomes P_BOMBER_MOLOTOV, and Enum.Parse throws if no member has
		// that name.
		string convert = "P_BOMBER_" + passiveName.ToUpper();
		this.heroPassiveType = (Unit.HERO_PASSIVE)(System.Enum.Parse(typeof(Unit.HERO_PASSIVE), convert));
		
		// The two grenade passives register fire with different flags.
		if ((this.heroPassiveType == Unit.HERO_PASSIVE.P_BOMBER_MOLOTOV))
		{
			UnitAttackAnimationManager.AddFire(false);
		}
		else if (this.heroPassiveType == Unit.HERO_PASSIVE.P_BOMBER_POISON_GRENADE)
		{
			UnitAttackAnimationManager.AddFire(true);
		}
	}
}
