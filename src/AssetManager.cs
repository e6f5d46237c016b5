/*
 * Loads game data trees and Unity prefabs from the Resources folder into static lookup tables that
 * the rest of the game reads. reloadData drives it in order. It sets the list of map set folders,
 * then builds the text data trees, the map set and tile border prefabs, the per-faction unit and
 * hero prefabs, and the spawn slot highlights. Each loader builds new dictionaries, so a reload
 * replaces the previous contents. A prefab that cannot be found is logged as a warning and left
 * out. Lookups by faction or hero name return null for unknown keys.
 */
using UnityEngine;
using System;
using System.Xml.Schema;
using System.Collections.Generic;
using UnityEngine.UI;

public static class AssetManager {
    /// <summary>
    /// Maps faction name to a dictionary of unit type to prefab. It is null until loadUnitAssets
    /// runs, so getUnitPrefab needs reloadData to have been called first.
    /// </summary>
    public static Dictionary<string, Dictionary<string, Transform>> unitSet = null;
    public static Dictionary<string, Transform> heroUnitSet;
    /// <summary>
    /// Maps map set folder name to asset name to prefab. Tile, Cover and Relic prefabs share one
    /// inner dictionary per map set.
    /// </summary>
    public static Dictionary<string, Dictionary<string, Transform>> mapAssetSet;
    public static Dictionary<string, Dictionary<string, Transform>> tileBorderSet;
    /// <summary>
    /// Keyed by faction name plus "Slot"; slotSelectionSet uses faction name plus "SlotSelect".
    /// </summary>
    public static Dictionary<string, Transform> slotSet;
    public static Dictionary<string, Transform> slotSelectionSet;

    public static SimpleDataTree unitData;
    public static SimpleDataTree factionData;
    public static SimpleDataTree coverData;
    public static SimpleDataTree tileData;

    /// <summary>
    /// Folder names under MapSet that loadMapSetAssets walks; it must be set before that loader
    /// runs.
    /// </summary>
    public static List<String> mapSetSubDirList;

    public static void reloadData() {
        List<String> subDirList = new List<string>();
        subDirList.Add("NightClub");
        subDirList.Add("Office");
        // Assigned before the loaders run, because loadMapSetAssets iterates this list.
        mapSetSubDirList = subDirList;

        loadTextAssets();
        loadMapSetAssets();
        loadUnitAssets();
        loadSpawnSlots();
    }

    static void loadUnitAssets() {
        if(unitSet != null)
            unitSet = null;
        unitSet = new Dictionary<string, Dictionary<string, Transform>>();

        //load consumer collective assets
        unitSet.Add("ConsumerCollective", new Dictionary<string, Transform>());
        loadUnits("ConsumerCollective");

        //load manufactory assets
        unitSet.Add("Manufactory", new Dictionary<string, Transform>());
        loadUnits("Manufactory");

        //load influence syndicate assets
        unitSet.Add("InfluenceSyndicate", new Dictionary<string, Transform>());
        loadUnits("InfluenceSyndicate");

        //load knowledge cabal assets
        unitSet.Add("KnowledgeCabal", new Dictionary<string, Transform>());
        loadUnits("KnowledgeCabal");

        //load hero assets
        if(heroUnitSet != null)
            heroUnitSet = null;
        heroUnitSet = new Dictionary<string, Transform>();
        loadHeroUnits();
    }

    static void loadTextAssets() {
        //load unit data
        if(unitData != null)
            unitData = null;
        // Each call to reloadData builds a new tree from its RawData path, replacing any earlier
        // one.
        unitData = new SimpleDataTree("unitData", "RawData/UnitData", false);

		//load cover data
		if(coverData != null) {
			coverData.clear();
			coverData = null;
		}
		coverData = new SimpleDataTree("coverData", "RawData/CoverData", false);

		//load tile data
		if(tileData != null) {
			tileData.clear();
			tileData = null;
		}
        tileData = new SimpleDataTree("tileData", "RawData/TileData", false);

        if(factionData != null) {
            factionData.clear();
            factionData = null;
        }
        factionData = new SimpleDataTree("factionData", "RawData/FactionData", false);
        if(factionData == null)
            Debug.LogWarning("Failed to read factiond ata");
    }

    public static void loadMap(string mapFileName, ref SimpleDataTree mapData) {
        string startPath = @"Maps/BuiltInMaps/";
        // Resolves a map name against the built-in maps folder and replaces whatever tree the
        // caller passed in; a name M gives the path Maps/BuiltInMaps/M.
        mapData = new SimpleDataTree(mapFileName, startPath + mapFileName, false);
    }
    public static void loadTutorialMap(string mapFileName, ref SimpleDataTree mapData) {
        string startPath = @"Maps/TutorialMaps/";
        // Same as loadMap but resolved under Maps/TutorialMaps/.
        mapData = new SimpleDataTree(mapFileName, startPath + mapFileName, false);
    }
    public static void loadMode(string modeFileName, ref SimpleDataTree mapData) {
        string startPath = @"Modes/BuiltInModes/";
        // Mode files are read from Modes/BuiltInModes/, and the resulting tree is written into the
        // mapData parameter.
        mapData = new SimpleDataTree(modeFileName, startPath + modeFileName, false);
    }

    /// <summary>
    /// Loads the Bomber, Gunner and Hitter prefabs for one faction from
    /// Unit/&lt;faction&gt;/&lt;type&gt;/&lt;type&gt;Prefab, keyed by type name. unitSet must
    /// already hold an inner dictionary for the faction, or the indexer throws a
    /// KeyNotFoundException.
    /// </summary>
    static void loadUnits(string factionName) {
        Transform temp;

        //load bomber
        temp = Resources.Load<Transform>(@"Unit/" + factionName + "/Bomber/BomberPrefab");
        if(!temp) {
            Debug.LogWarning("Unable to find \" Unit/" + factionName + "/BomberPrefab\" in your Resources folder.");
        }else {
            unitSet[factionName].Add("Bomber", temp);
        }

        //load gunner
        temp = Resources.Load<Transform>(@"Unit/" + factionName + "/Gunner/GunnerPrefab");
        if(!temp) {
            Debug.LogWarning("Unable to find \" Unit/" + factionName + "/GunnerPrefab\" in your Resources folder.");
        }else {
            unitSet[factionName].Add("Gunner", temp);
        }

        //load hitter
        temp = Resources.Load<Transform>(@"Unit/" + factionName + "/Hitter/HitterPrefab");
        if(!temp) {
            Debug.LogWarning("Unable to find \" Unit/" + factionName + "/HitterPrefab\" in your Resources folder.");
        }else {
            unitSet[factionName].Add("Hitter", temp);
        }
    }

    /// <summary>
    /// Hero prefabs are keyed by hero name alone, not by faction. heroUnitSet must exist before
    /// this runs, as loadUnitAssets ensures.
    /// </summary>
    public static void loadHeroUnits() {
        Transform temp;

        //load TheBear Hero
        temp = Resources.Load<Transform>("Unit/ConsumerCollective/Hero/TheBearPrefab");
        if(!temp) {
            Debug.LogWarning("Unable to find \"Unit/ConsumerCollective/Hero/TheBearPrefab\" in your Resources folder.");
        }else {
            heroUnitSet.Add("TheBear", temp);
        }

        //Load TheChemist Hero
        temp = Resources.Load<Transform>("Unit/Manufactory/Hero/TheChemistPrefab");
        if(!temp) {
            Debug.LogWarning("Unable to find \"Unit/Manufactory/Hero/TheChemistPrefab\" in your Resources folder.");
        }else {
            heroUnitSet.Add("TheChemist", temp);
        }

        //Load Rollerblades Hero
        temp = Resources.Load<Transform>("Unit/InfluenceSyndicate/Hero/RollerbladesPrefab");
        if(!temp) {
            Debug.LogWarning("Unable to find \"Unit/InfluenceSyndicate/Hero/RollerlbadesPrefab\" in your Resources folder.");
        }else {
            heroUnitSet.Add("Rollerblades", temp);
        }

        //Load FieldResearcher Hero
        temp = Resources.Load<Transform>("Unit/KnowledgeCabal/Hero/FieldResearcherPrefab");
        if(!temp) {
            Debug.LogWarning("Unable to find \"Unit/KnowledgeCabal/Hero/FieldResearcherPrefab\" in your Resources folder.");
        }else {
            heroUnitSet.Add("FieldResearcher", temp);
        }
    }

    public static Transform getUnitPrefab(string factionName, string name) {
        // Two-level lookup that returns null rather than throwing when either the faction or the
        // unit name is unknown.
        if(unitSet.ContainsKey(factionName)) {
            Dictionary<string, Transform> faction = unitSet[factionName];
            if(faction.ContainsKey(name)) {
                return faction[name];
            }else {
                return null;
            }
        }else {
            return null;
        }
    }

    public static Transform getHeroUnitPrefab(string heroName) {
        // Returns null for unknown names. heroUnitSet itself is null until loadUnitAssets has run.
        if(heroUnitSet.ContainsKey(heroName)) {
            return heroUnitSet[heroName];
        }else {
            return null;
        }
    }

    /// <summary>
    /// Loads one prefab from basePath/mapSet/subPath/prefabName into dict[mapSetName], keyed by the
    /// text before "Prefab": "WallPrefab" becomes "Wall". The name must contain "Prefab", because
    /// IndexOf otherwise returns -1 and Substring throws. dict must already hold the map set key.
    /// </summary>
    static void loadAsset(string basePath, string subPath, string prefabName, string mapSetName, ref Dictionary<string, Dictionary<string, Transform>> dict) {
        string name = prefabName.Substring(0, prefabName.IndexOf("Prefab"));
        string path = basePath + "/" + mapSetName + "/" + subPath + "/" + prefabName;
        Transform tempTransform = Resources.Load<Transform>(path);
        if(tempTransform != null) {
            dict[mapSetName].Add(name, tempTransform);
        } else {
            Debug.LogWarning("Failed to load resource at \"" + path + "\".");
        }
    }


    /// <summary>
    /// Loads every prefab under each map set's Tile, Cover, Relic and TileBorder folders, keying
    /// each by its name cut at the first "Prefab". Because Tile, Cover and Relic share one
    /// dictionary per map set, two prefabs there with the same key make Dictionary.Add throw an
    /// ArgumentException.
    /// </summary>
    static void loadMapSetAssets() {
        if(mapAssetSet != null)
            mapAssetSet = null;
        mapAssetSet = new Dictionary<string, Dictionary<string, Transform>>();
        if(tileBorderSet != null)
            tileBorderSet = null;
        tileBorderSet = new Dictionary<string, Dictionary<string, Transform>>();

        const string basePath = "MapSet";// base directory of all map assets
        List<String> subPath = new List<string>();// directory for each asset(Tile/Cover)
        subPath.Add("Tile");// tile asset directory
        subPath.Add("Cover");// cover asset directory
		subPath.Add("Relic");// relic asset directory

        // for each map set
        foreach(String mapSubDir in mapSetSubDirList) {
            String mapSetDir = mapSubDir;// temp variable for mapsetdirectory

            mapAssetSet.Add(mapSetDir, new Dictionary<string, Transform>());
            tileBorderSet.Add(mapSetDir, new Dictionary<string, Transform>());
            // for each asset directory
            foreach(String basePathDir in subPath) {
                // Builds paths such as MapSet/Office/Cover/Prefab. LoadAll returns every Transform
                // prefab in that folder, or an empty array if there are none.
                string path = basePath + "/" + mapSetDir + "/" + basePathDir + "/Prefab";

                Transform[] prefabList = Resources.LoadAll<Transform>(path);

				// load resources in path and add it to the map asset
				for(int prefabI = 0; prefabI < prefabList.Length; ++prefabI)
				{
					string prefabName = prefabList[prefabI].name;
					// A prefab name without "Prefab" makes IndexOf return -1, and Substring then
					// throws.
					string terrainName = prefabName.Substring(0, prefabName.IndexOf("Prefab"));
					mapAssetSet[mapSetDir].Add(terrainName, prefabList[prefabI]);
				}
            }

            // load tile border prefabs
            Transform[] tileBorderList = Resources.LoadAll<Transform>(basePath + "/" + mapSetDir + "/TileBorder/Prefab");

            // load resources in path and add it to tile border asset
            for(int prefabI = 0; prefabI < tileBorderList.Length;++prefabI) {
                string prefabName = tileBorderList[prefabI].name;
                // Border keys are formed the same way, e.g. "CornerPrefab" becomes "Corner", but
                // kept apart from the terrain assets.
                string tileBorderName = prefabName.Substring(0, prefabName.IndexOf("Prefab"));
                tileBorderSet[mapSetDir].Add(tileBorderName, tileBorderList[prefabI]);
            }
        }
    }

    private static void loadSpawnSlots() {
        // Rebuilt on every reload. Each faction adds at most one slot and one selection highlight.
        slotSet = new Dictionary<string, Transform>();
        slotSelectionSet = new Dictionary<string, Transform>();
        List<string> subPath = new List<string>();
        subPath.Add("ConsumerCollective");
        subPath.Add("Manufactory");
        subPath.Add("InfluenceSyndicate");
        subPath.Add("KnowledgeCabal");

        foreach(string subDir in subPath) {
            String prefabName = subDir + "SlotPrefab";
            // For example, the Manufactory slot comes from Highlight/ManufactorySlotPrefab and is
            // stored under ManufactorySlot.
            Transform spawnSlot = Resources.Load<Transform>("Highlight/" + prefabName);
            if(spawnSlot != null)
                slotSet.Add(subDir + "Slot", spawnSlot);
            else
                Debug.LogWarning("Failed to load resource at \"Highlight/" + prefabName);

            String prefabNameSelection = subDir + "SlotSelectPrefab";
            // Selection highlights follow the same pattern with the SlotSelect suffix, e.g.
            // ManufactorySlotSelectPrefab stored as ManufactorySlotSelect.
            Transform spawnSlotSelection = Resources.Load<Transform>("Highlight/" + prefabNameSelection);
            if(spawnSlotSelection != null)
                slotSelectionSet.Add(subDir + "SlotSelect", spawnSlotSelection);
            else
                Debug.LogWarning("Failed to load resource at \"Highlight/" + prefabNameSelection);
        }
    }

    
}
