/*
 * Holds one player's units in a dictionary keyed by asset name and keeps a separate squadSize
 * counter that the add and remove methods update. The add methods build each unit from its type
 * string, generating a key from faction, player, type and map position when no asset name is
 * given. They then set up the unit's asset. Update, activation, top-view toggling and the count
 * methods forward to or inspect every non-null unit in the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class Squad {

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so two units with the same generated key (same
	/// faction, player, type and position) cannot both be added.
	/// </summary>
	private Dictionary<string, Unit> unitDict;
	private int squadMaxSize;
	/// <summary>
	/// getUnits and getUnitNames size their arrays from this counter, not from unitDict.Count.
	/// </summary>
	private int squadSize;

	public Squad(int squadSize) {
		this.squadMaxSize = squadSize;
		this.squadSize = 0;
	  	unitDict = new Dictionary<string, Unit>();
	}

	public void Update(){
		foreach (Unit unit in unitDict.Values) {
			if (unit != null){
				unit.Update();
			}
		}
	}

	public void addUnit(string assetName, string unitName, string type, string factionName, int mapPosX, int mapPosZ, int playerID) {
		if (assetName == null) {
			// For example, faction F, player 1, type "Gunner" at (3, 4) gives the key
			// "FPlayer1Gunner(3.0, 4.0)".
			assetName = factionName + "Player" + playerID + type + new Vector2(mapPosX, mapPosZ).ToString();
		}
		// The type is matched case-insensitively; an unrecognised type adds no entry, so the
		// lookup below throws KeyNotFoundException and squadSize is not incremented.
		switch (type.ToLower()) {
			case "gunner":
				unitDict.Add(assetName, new Gunner(playerID));
				break;
			case "bomber":
				unitDict.Add(assetName, new Bomber(playerID));
				break;
			case "hitter":
				unitDict.Add(assetName, new Hitter(playerID));
				break;
			default:
				break;
		}
		unitDict[assetName].initAsset(AssetManager.getUnitPrefab(factionName, type), factionName, mapPosX, mapPosZ, assetName, false);
        unitDict[assetName].unitName = unitName;
		// Unlike the switch, this comparison is case-sensitive, so only the exact string "Bomber"
		// registers a grenade with UnitAttackAnimationManager.
		if (type == "Bomber"){
			UnitAttackAnimationManager.AddGrenade(unitDict[assetName]);
		}
		squadSize++;
	} 
	
	/// <summary>
	/// Same flow as addUnit, but the key gains "Hero", the hero class also receives faction and
	/// passive names, and the prefab is chosen by heroName alone.
	/// </summary>
	public void addHeroUnit(string assetName, string unitName, string type, string heroName, string passiveName, string factionName, int mapPosX, int mapPosZ, int playerID) {
		if (assetName == null) {
			assetName = factionName + "Player" + playerID + type + "Hero" + new Vector2(mapPosX, mapPosZ).ToString();
		}
		switch (type.ToLower()){
			case "gunner":
				unitDict.Add(assetName, new HeroGunner(playerID, factionName, passiveName));
				break;
			case "bomber":
				unitDict.Add(assetName, new HeroBomber(playerID, factionName, passiveName));
				break;
			case "hitter":
				unitDict.Add(assetName, new HeroHitter(playerID, factionName, passiveName));
				break;
			default:
				break;
		}
		unitDict[assetName].initAsset(AssetManager.getHeroUnitPrefab(heroName), factionName, mapPosX, mapPosZ, assetName, true); //isHero = True
        unitDict[assetName].unitName = unitName;
		if (type == "Bomber"){
			UnitAttackAnimationManager.AddGrenade(unitDict[assetName]);
		}
		squadSize++;
	}

    /// <summary>
    /// Same as addUnit except that hp is passed to the unit constructor and no grenade is
    /// registered for bombers.
    /// </summary>
    public void addModifiedUnit(string assetName, string unitName, string type, string factionName, int mapPosX, int mapPosZ, int playerID, int hp) {
        if (assetName == null) {
            assetName = factionName + "Player" + playerID + type + new Vector2(mapPosX, mapPosZ).ToString();
        }
        switch (type.ToLower()) {
            case "gunner":
                unitDict.Add(assetName, new Gunner(playerID, hp));
                break;
            case "bomber":
                unitDict.Add(assetName, new Bomber(playerID, hp));
                break;
            case "hitter":
                unitDict.Add(assetName, new Hitter(playerID, hp));
                break;
            default:
                break;
        }
        unitDict[assetName].initAsset(AssetManager.getUnitPrefab(factionName, type), factionName, mapPosX, mapPosZ, assetName, false);
        unitDict[assetName].unitName = unitName;

        squadSize++;
    }

    /// <summary>
    /// Unknown names are ignored. Tile.removeUnit destroys the unit's asset and empties the tile,
    /// so the unit must have a standing tile before delete and removal run.
    /// </summary>
    public void removeUnit(string name){
		if(unitDict.ContainsKey(name)){
			unitDict[name].getStandingTile().removeUnit();
			unitDict[name].delete();
			unitDict.Remove(name);
			squadSize--;
		}
	}

	/// <summary>
	/// Returns null for an unknown name instead of throwing.
	/// </summary>
	public GameObject getUnitAsset(string unitName){
		if (unitDict.ContainsKey(unitName)){
			return unitDict[unitName].getAsset();
		} 
		return null;
	}
	
	public Unit getUnitByName(string unitName){
		if (unitDict.ContainsKey(unitName)){
			return unitDict[unitName];
		}
		return null;
	}

    /// <summary>
    /// Sums getRelicCount over every non-null unit; an empty squad scores 0.
    /// </summary>
    public int countRelics() {
        int score = 0;

        foreach (Unit unit in unitDict.Values) {
            if (unit != null) {
                score += unit.getRelicCount();
            }
        }

        return score;
    }

    public void activateSquad() {
		foreach(Unit unit in unitDict.Values){
            if (unit != null) {
                unit.activateUnit();
            }
		}
	}

	public void deactivateSquad(){
		foreach(Unit unit in unitDict.Values){
            if (unit != null) {
                unit.deactivateUnit();
            }
        }
	}
	
	/// <summary>
	/// Looks the unit up by its asset GameObject's name, so it matches only when that name equals
	/// the dictionary key.
	/// </summary>
	public bool hasThisUnit(Unit unit){
		if (unitDict.ContainsKey(unit.getAsset().name)){
			return true;
		} 
		return false;
	}
	
	/// <summary>
	/// This and the three counters below each scan every entry, skip nulls and count those passing
	/// one state check.
	/// </summary>
	public int getAliveUnitCount(){
		int count = 0;
		foreach(Unit unit in unitDict.Values){
			if (unit != null && !unit.isDead()){
				count++;
			}
		}
		return count;
	}
	
	public int getActionFinishedUnitCount(){
		int count = 0;
		foreach(Unit unit in unitDict.Values){
			if (unit != null && unit.isUnitDone()){
				count++;
			}
		}
		return count;
	}

	public int getActiveUnitCount(){
		int count = 0;
		foreach(Unit unit in unitDict.Values){
			if (unit != null && unit.isUnitActivated()){
				count++;
			}
		}
		return count;
	} 
	
	public int getActionPerformedUnitCount(){
		int count = 0;
		foreach(Unit unit in unitDict.Values){
			if (unit != null && unit.didPerformAction()){
				count++;
			}
		}
		return count;
	}

	public int getSquadSize() {
		return squadSize;
	}

	/// <summary>
	/// CopyTo fills the array in dictionary enumeration order; the array has exactly squadSize
	/// slots.
	/// </summary>
	public Unit[] getUnits() {
		Unit[] result = new Unit[squadSize];
		unitDict.Values.CopyTo(result, 0);
		return result;
	}

    public string[] getUnitNames() {
        string[] result = new string[squadSize];
        unitDict.Keys.CopyTo(result, 0);

        return result;
    }

	public void toggleTopViewMode(bool mode){
		foreach (Unit unit in unitDict.Values) {
			if (unit != null){
				unit.toggleTopViewMode(mode);
			}
		}
	}
	
	/// <summary>
	/// Deletes each unit but leaves the dictionary entries and squadSize unchanged.
	/// </summary>
	public void deleteAllUnits(){
		foreach(Unit unit in unitDict.Values){
			if (unit != null){
				unit.delete();
			}
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException for an unknown name, unlike getUnitByName, which returns null.
	/// </summary>
	public bool isUnitHero(string name) {
		return this.unitDict[name].isHero();
	}
}
