/*
 * Builds and holds a hex tile board as static state, a dictionary keyed by x and then z, filled by
 * loadMap from a map data tree; the rest of the game queries and highlights the board through it.
 * Rows run along z and alternate in offset, so the neighbour helpers, the ring walks in the range
 * searches and isTileAdjacent all branch on whether z is even or odd. Highlight methods toggle
 * per-tile overlay objects and one shared line renderer, recording a tile's earlier overlay so
 * clearSelectedHighLight can bring it back. Awake must run before loadMap, which parents tiles to
 * this component's transform, and Start before any method that draws or hides the path line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TileMap : MonoBehaviour {

    private static int mapLength;
    private static int mapWidth = 0;
    private static int mapHeight;
    private static int totalPlayerCount;

    private static bool unitClicked;
    private static GameObject clickedUnitObj;

    /// <summary>
    /// Unit selection marker, created on the first loadMap and kept across reloads, since deleteMap
    /// destroys only tile assets.
    /// </summary>
    private static GameObject unitSelectHighlight;

    /// <summary>
    /// Set in Awake; loadMap parents every new tile and the selection marker to it.
    /// </summary>
    private static Transform mapTransform;
    /// <summary>
    /// Created in Start; highlightPath draws through it, and the clear methods that reset the path
    /// set its vertex count to zero to hide it.
    /// </summary>
    private static LineRenderer lineToPath;

    /// <summary>
    /// Board storage as map[x][z]. A position with no stored tile reads as null through GetTileAt,
    /// while methods that index map directly expect the tile to exist.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Tile>> map;
    public static int lightLevel;
    public static Color lightColor;

	private void Awake() {
        mapTransform = this.transform;
	}

    private void Start() {
        // World-space positions let highlightPath pass tile world coordinates straight to the
        // line.
        lineToPath = this.gameObject.AddComponent<LineRenderer>();
        lineToPath.useWorldSpace = true;
        lineToPath.material = new Material(Shader.Find("Particles/Additive"));
        lineToPath.SetColors(Color.white, Color.white);
        lineToPath.SetWidth(0.2f, 0.2f);
    }

    public static void loadMap(string fileName, bool tutorialMode) {
        // Old tile assets are destroyed before the dictionary is replaced, so a reload does not
        // leave earlier tiles in the scene.
        if (map != null) {
            deleteMap();
        }
        map = new Dictionary<int, Dictionary<int, Tile>>();

        SimpleDataTree data = null;
        if (tutorialMode) {
            AssetManager.loadTutorialMap(fileName, ref data);
        }
        else {
             AssetManager.loadMap(fileName, ref data);
        }
        
        
        // Each key is a position string such as "[3, 4]"; the loop drops brackets and spaces and
        // splits it into x 3 and z 4.
        List<string> keys = data.getKeySet(fileName + ".mapData");

        // load map properties
        string mapName = data.getString(fileName + ".mapName");

        // mapSize.x is the width and mapSize.z the length; both are used here only to centre the
        // board.
        mapWidth = data.getInt(fileName + ".mapSize.x");
        mapLength = data.getInt(fileName + ".mapSize.z");

        foreach (string keyPos in keys) {
            // convert stirng to vector 2
            string mapPosStr = keyPos.Replace("[", string.Empty);
            mapPosStr = mapPosStr.Replace("]", string.Empty);
            mapPosStr = mapPosStr.Replace(" ", string.Empty);

            string[] splitted = mapPosStr.Split(',');
            int x = int.Parse(splitted[0]);
            int z = int.Parse(splitted[1]);

            // don't re-add the map tile
            if (z == 0) {
                // A z of 0 always creates the x row and a z of 1 creates it only when absent, so
                // each column needs a z 0 or z 1 key earlier in key order than its higher z keys
                // for map[x][z] below to find its row.
                map.Add(x, new Dictionary<int, Tile>());
            }
            else if (z == 1) {
                // only add if dictionary not exist
                if (map.ContainsKey(x) == false) {
                    map.Add(x, new Dictionary<int, Tile>());
                }
            }

            // check tile asst name is in the exisitng dictionary or no
            string tileName = data.getString(fileName + ".mapData." + keyPos + ".tileName");
            string tileSetName = data.getString(fileName + ".mapData." + keyPos + ".tileSetName");
            // A tile name missing from its set skips the entry and leaves a gap that GetTileAt
            // reports as null; an unknown set name calls Application.Quit.
            if (AssetManager.mapAssetSet.ContainsKey(tileSetName)) {
                if (AssetManager.mapAssetSet[tileSetName].ContainsKey(tileName) == false) {
                    continue;
                }
            }
            else {
                Application.Quit();
            }

            // instantiate new tile
            int mapMiddleX = mapWidth / 2;
            // Integer halves centre the board on the world origin: with width 9, mapMiddleX is 4,
            // so x 0 lands at world x -4 and x 8 at 4.
            int mapMiddleZ = mapLength / 2;

            // Size comes from the prefab renderer's bounds and is used below to lower the tile by
            // its full height.
            Vector3 tileSize = AssetManager.mapAssetSet[tileSetName][tileName].GetComponent<Renderer>().bounds.size;

            // offset y
            float offsetY = tileSize.y * -1;

            // instantiate
            Vector2 mapPos = new Vector2(x, z);
            // Map z becomes world z after centring; the half-row offset of the hex layout is not
            // applied in this position.
            Vector3 worldSpacePos = new Vector3(x - mapMiddleX, offsetY, z - mapMiddleZ);

            Tile newMapTile = new Tile(tileName, tileSetName, mapPos, worldSpacePos, mapTransform);
            

            // load in cover if there is any
            bool hasCover = data.getBoolean(fileName + ".mapData." + keyPos + ".hasCover");
            // Cover and relic exclude each other: a tile flagged with both gets only the cover,
            // because hasRelic is read only in the else branch.
            bool hasRelic = data.getBoolean(fileName + ".mapData." + keyPos + ".hasRelic");
            
            if (hasCover) {
                string coverName = data.getString(fileName + ".mapData." + keyPos + ".coverName");
                string coverSetName = data.getString(fileName + ".mapData." + keyPos + ".coverSetName");
                // A cover name missing from its set leaves the tile with no cover and no border at
                // all.
                if (AssetManager.mapAssetSet[coverSetName].ContainsKey(coverName)) {
                    // determine tile border type
                    string coverType = AssetManager.coverData.getString(coverName + ".type");

                    // load in cover angle
                    float coverAngle = data.getFloat(fileName + ".mapData." + keyPos + ".coverAngle");

                    // The border name is built from the cover type, so a type of Low selects
                    // LowCoverTileBorder.
                    newMapTile.loadCover(coverName, coverSetName, coverType, coverAngle);

                    // set tile border
                    newMapTile.setTileBorder(coverType + "CoverTileBorder");
                }
            }
            else if (hasRelic) {
                // load in relics
                string relicName = data.getString(fileName + ".mapData." + keyPos + ".relicName");
                string relicSetName = data.getString(fileName + ".mapData." + keyPos + ".relicSetName");
                // Each relic actually placed adds one to GameLogic.totalRelicsOnMap; this method
                // only increments that counter.
                if (AssetManager.mapAssetSet[relicSetName].ContainsKey(relicName)) {
                    float relicAngle = data.getFloat(fileName + ".mapData." + keyPos + ".relicAngle");
                    newMapTile.loadRelic(relicName, relicSetName, relicAngle);

                    // set tile border
                    newMapTile.setTileBorder("RelicTileBorder");

                    GameLogic.totalRelicsOnMap++;
                }
            }
            else {
                // set to empty
                newMapTile.setTileBorder("EmptyTileBorder");
            }

            // spawn slot
            bool isSpawnSlot = data.getBoolean(fileName + ".mapData." + keyPos + ".spawnSlot");
            if (isSpawnSlot) {
                string spawnSlotName = data.getString(fileName + ".mapData." + keyPos + ".spawnSlotName");
                int playerID = -1;

                // The owner comes from the slot name, tested in lower case with "one" first: a
                // name containing "one" is player 0, one containing "two" is player 1.
                if (spawnSlotName.ToLower().Contains("one")) {
                    playerID = 0;
                }
                else if (spawnSlotName.ToLower().Contains("two")) {
                    playerID = 1;
                }

                // The faction name is read from GameLogic.playerSlots at that index, so player
                // slots must be filled before the map loads.
                newMapTile.setSpawnSlot(true, playerID, GameLogic.playerSlots[playerID].factionName);
            }

            // add tile data
            map[x][z] = newMapTile;
        }

        // map lighting
        lightLevel = data.getInt(fileName + ".lightLevel");

        // Channels are stored from 0 to 255 and scaled to 0 to 1, so 128 becomes about 0.502;
        // alpha is forced to 1.
        lightColor.r = data.getFloat(fileName + ".lightColor.red") / 255f;
        lightColor.g = data.getFloat(fileName + ".lightColor.green") / 255f;
        lightColor.b = data.getFloat(fileName + ".lightColor.blue") / 255f;
        lightColor.a = 1.0f;

        unitClicked = false;

        // unit select highlight effect
        if (unitSelectHighlight == null) {
            // The null check above keeps one marker instance across map reloads.
            Transform highlightPrefab = Resources.Load<Transform>("Tile/unitSelectHighlightPrefab");
            unitSelectHighlight = (Instantiate(highlightPrefab, new Vector3(0, 0, 0), highlightPrefab.transform.rotation) as Transform).gameObject;
            unitSelectHighlight.transform.parent = mapTransform;
            unitSelectHighlight.SetActive(false);
        }
    }

    /// <summary>
    /// Casts a ray from the main camera through the screen point for up to 500 units. Only a
    /// collider whose object name contains "Prefab(Clone)(" counts as a tile, and its position is
    /// parsed from that name.
    /// </summary>
    public static Tile checkTileClick(Vector3 mousePos) {
        Ray ray = Camera.main.ScreenPointToRay(mousePos);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 500.0f)) {
            if (hit.collider.gameObject.name.Contains("Prefab(Clone)(")) {
                Vector2 tileMapPos = tileObjectNameToMapPos(hit.collider.gameObject.name);
                int tileX = (int) tileMapPos.x;
                int tileZ = (int) tileMapPos.y;

                // Indexes map directly, so the parsed position must be a stored tile.
                return TileMap.map[tileX][tileZ];
            }
            else {
                // not ground object
                return null;
            }
        }
        else {
            return null;
        }
	}

    void Update() {
        
	}

    /// <summary>
    /// Both components are truncated to int, and y is used as map z.
    /// </summary>
    public static Tile GetTileAt(Vector2 pos) {
        return GetTileAt((int)pos.x, (int)pos.y);
    }

    /// <summary>
    /// Null for any position outside the stored board, including gaps left by skipped entries.
    /// </summary>
    public static Tile GetTileAt(int x, int z) {
        if (map.ContainsKey(x) && map[x].ContainsKey(z)) {
            return map[x][z];
        }
        return null;
    }

    // loop: left-down -> left-top -> right-down -> right-top -> right -> left
    public static Vector2 GetLeftDownTile(Vector2 src) {
        // Even rows pair with columns x and x+1 in the rows above and below, odd rows with x-1 and
        // x; from (2,2) left-down is (2,1), from (2,3) it is (1,2). The result may lie off the
        // board.
        int intX = (int)src.x;
        int intZ = (int)src.y;
        if (intZ % 2 == 0) {
            intZ--;
        }
        else {
            intX--;
            intZ--;
        }
       
        return new Vector2(intX, intZ);
    }

    public static Vector2 GetLeftTopTile(Vector2 src) {
        // From (2,2) left-top is (2,3); from (2,3) it is (1,4).
        int intX = (int)src.x;
        int intZ = (int)src.y;
        if (intZ % 2 == 0) {
            intZ++;
        }
        else {
            intX--;
            intZ++;
        }
       
        return new Vector2(intX, intZ);
    }

    public static Vector2 GetRightDownTile(Vector2 src) {
        // From (2,2) right-down is (3,1); from (2,3) it is (2,2).
        int intX = (int)src.x;
        int intZ = (int)src.y;
        if (intZ % 2 == 0) {
            intX++;
            intZ--;
        }
        else {
            intZ--;
        }
        
        return new Vector2(intX, intZ);
    }

    public static Vector2 GetRightTopTile(Vector2 src) {
        // From (2,2) right-top is (3,3); from (2,3) it is (2,4).
        int intX = (int)src.x;
        int intZ = (int)src.y;
        if (intZ % 2 == 0) {
            intX++;
            intZ++;
        }
        else {
            intZ++;
        }

        return new Vector2(intX, intZ);
    }

    public static Vector2 GetRightTile(Vector2 src) {
        // Vector2 is a struct, so src is a copy and the caller's vector stays unchanged.
        src.x++;
        return src;
    }

    public static Vector2 GetLeftTile(Vector2 src) {
        src.x--;
        return src;
    }

    /// <summary>
    /// Walks outward ring by ring. Ring k starts k right-top steps from center and takes k steps in
    /// each of six directions (left, left-down, right-down, right, right-top, left-top), ending on
    /// its start, so it visits 6k positions. With containCenter, range 2 yields at most 1 + 6 + 12
    /// = 19 tiles; range 0 yields only the center or nothing.
    /// </summary>
    public static List<Tile> GetTilesInRange(Tile center, int range, bool containCenter) {
        int rowRange = 1;
        int rowTile = -1;

        List<Tile> tilesInRange = new List<Tile>();

        if (containCenter)
            tilesInRange.Add(center);

        Vector2 rightTopTile = center.getMapPos();
        Vector2 firstTile = rightTopTile;

        // Range 1 from (2,2) starts at (3,3) and then visits (2,3), (1,2), (2,1), (3,1), (3,2) and
        // back to (3,3).
        for (int i = 0; i < range; i++) {
            if (rowTile == -1) {
                rowTile = 0;
                // firstTile holds the previous ring's start, so one more right-top step gives this
                // ring's start.
                Vector2 nextTile = GetRightTopTile(firstTile);
                firstTile = nextTile;
                Tile tile = GetTileAt(nextTile);
                if (tile != null)
                    tilesInRange.Add(tile);

                rightTopTile = nextTile;
            }

            Vector2 chosenTile = rightTopTile;
            // rowTile selects the direction of each side of the ring, from 0 to 5.
            while (rowTile < 6) {
                for (int j = 0; j < rowRange; j++) {
                    if (rowTile == 0) {
                        chosenTile = GetLeftTile(chosenTile);
                    }
                    else if (rowTile == 1) {
                        chosenTile = GetLeftDownTile(chosenTile);
                    }
                    else if (rowTile == 2) {
                        chosenTile = GetRightDownTile(chosenTile);
                    }
                    else if (rowTile == 3) {
                        chosenTile = GetRightTile(chosenTile);
                    }
                    else if (rowTile == 4) {
                        chosenTile = GetRightTopTile(chosenTile);
                    }
                    else if (rowTile == 5) {
                        chosenTile = GetLeftTopTile(chosenTile);
                    }

                    
                    // Off-board positions are skipped but still stepped through, so rings stay
                    // intact at map edges; the Contains check drops the start tile when the last
                    // side returns to it.
                    Tile chosenTileObj = GetTileAt(chosenTile);
                    if (chosenTileObj != null && tilesInRange.Contains(chosenTileObj) == false)
                        tilesInRange.Add(chosenTileObj);
                }

                rowTile++;
            }

            rowTile = -1;
            rowRange++;
        }

        return tilesInRange;
    }

    /// <summary>
    /// Same ring walk as GetTilesInRange, collecting map positions instead of tiles; the HashSet
    /// absorbs the repeated start tile without a Contains check.
    /// </summary>
    public static HashSet<Vector2> GetTilePosInRange(Tile center, int range, bool containCenter) {
        int rowRange = 1;
        int rowTile = -1;

        HashSet<Vector2> tilesInRange = new HashSet<Vector2>();

        if (containCenter)
            tilesInRange.Add(center.getMapPos());

        Vector2 rightTopTile = center.getMapPos();
        Vector2 firstTile = rightTopTile;

        for (int i = 0; i < range; i++) {
            if (rowTile == -1) {
                rowTile = 0;
                Vector2 nextTile = GetRightTopTile(firstTile);
                firstTile = nextTile;
                Tile tile = GetTileAt(nextTile);
                if (tile != null)
                    tilesInRange.Add(tile.getMapPos());

                rightTopTile = nextTile;
            }

            Vector2 chosenTile = rightTopTile;
            while (rowTile < 6) {
                for (int j = 0; j < rowRange; j++) {
                    if (rowTile == 0) {
                        chosenTile = GetLeftTile(chosenTile);
                    }
                    else if (rowTile == 1) {
                        chosenTile = GetLeftDownTile(chosenTile);
                    }
                    else if (rowTile == 2) {
                        chosenTile = GetRightDownTile(chosenTile);
                    }
                    else if (rowTile == 3) {
                        chosenTile = GetRightTile(chosenTile);
                    }
                    else if (rowTile == 4) {
                        chosenTile = GetRightTopTile(chosenTile);
                    }
                    else if (rowTile == 5) {
                        chosenTile = GetLeftTopTile(chosenTile);
                    }


                    Tile chosenTileObj = GetTileAt(chosenTile);
                    if (chosenTileObj != null)
                        tilesInRange.Add(chosenTileObj.getMapPos());
                }

                rowTile++;
            }

            rowTile = -1;
            rowRange++;
        }

        return tilesInRange;
    }

    public static List<Tile> GetTileNeighbours(Tile thisTile, int splashRange) {
        Vector2 pos = thisTile.getMapPos();
        List<Tile> tiles = new List<Tile>();
        // pos.y holds map z; the remainder test picks the even-row offsets used by the single-step
        // helpers above. Neighbours are listed counter-clockwise from top-left, and off-board ones
        // are left out.
        if (pos.y % 2f == 0f) {
            // top-left top-middle
            Tile tile = GetTileAt((int)pos.x, (int)pos.y + 1);
            if (tile != null)
                tiles.Add(tile);
            // left
            tile = GetTileAt((int)pos.x - 1, (int)pos.y);
            if (tile != null)
                tiles.Add(tile);
            // left-down
            tile = GetTileAt((int)pos.x, (int)pos.y - 1);
            if (tile != null)
                tiles.Add(tile);
            // right-down
            tile = GetTileAt((int)pos.x + 1, (int)pos.y - 1);
            if (tile != null)
                tiles.Add(tile);
            // right
            tile = GetTileAt((int)pos.x + 1, (int)pos.y);
            if (tile != null)
                tiles.Add(tile);
            // right-top
            tile = GetTileAt((int)pos.x + 1, (int)pos.y + 1);
            if (tile != null)
                tiles.Add(tile);
        }
        else {
            // top-left
            Tile tile = GetTileAt((int)pos.x - 1, (int)pos.y + 1);
            if (tile != null)
                tiles.Add(tile);
            // left
            tile = GetTileAt((int)pos.x - 1, (int)pos.y);
            if (tile != null)
                tiles.Add(tile);
            // down-left
            tile = GetTileAt((int)pos.x - 1, (int)pos.y - 1);
            if (tile != null)
                tiles.Add(tile);
            // down-right
            tile = GetTileAt((int)pos.x, (int)pos.y - 1);
            if (tile != null)
                tiles.Add(tile);
            // right
            tile = GetTileAt((int)pos.x + 1, (int)pos.y);
            if (tile != null)
                tiles.Add(tile);
            // top-right
            tile = GetTileAt((int)pos.x, (int)pos.y + 1);
            if (tile != null)
                tiles.Add(tile);
        }

        return tiles;
    }

    public static Vector2 tileObjectNameToMapPos(string name) {
        // Lowering the name makes the "(clone)" search case-insensitive.
        name = name.ToLower();

        string keyword = "(clone)";
        int startIndex = name.IndexOf(keyword);
        // For a name ending in (Clone)(3,4) this leaves "(3,4)"; dropping the outer characters
        // gives "3,4", which splits into x 3 and z 4.
        string subString = name.Substring(startIndex + keyword.Length);

        // remove bracket
        subString = subString.Substring(1, subString.Length - 2);

        string[] splitted = subString.Split(',');
        int x = Int32.Parse(splitted[0]);
        int z = Int32.Parse(splitted[1]);

        return new Vector2(x, z);
    }

    /// <summary>
    /// Does nothing when unit is null or the tile already holds cover or a unit; the position must
    /// exist in map.
    /// </summary>
    public static void assignUnitToTile(int x, int z, Unit unit) {
        if (unit == null)
            return;

        if (TileMap.map[x][z].hasCover())
            return;

        if (TileMap.map[x][z].isUnitStanding())
            return;

        TileMap.map[x][z].setUnit(unit);
    }

    public static void highlightPath(List<Vector2> path) {
        // Each path position becomes one line vertex at the tile's world x and z, raised to y 1.0.
        lineToPath.SetVertexCount(path.Count);
        int index = 0;
        foreach (Vector2 mapPos in path) {
            Tile tile = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y);
            lineToPath.SetPosition(index, new Vector3(tile.getWorldPos().x, 1.0f, tile.getWorldPos().z));
            index++;
        }

        // The path must be non-empty and every entry a stored tile; only the last tile is marked
        // selected.
        Tile lastTile = TileMap.GetTileAt(path[path.Count - 1]);

        // disable highlighter if currently active
        if (lastTile.movableHighlight.activeSelf) {
            lastTile.movableHighlight.SetActive(false);
            lastTile.previousHighlight = Tile.PreviousHighlight.MOVE;
        }
        else if (lastTile.attackHighlight.activeSelf) {
            lastTile.attackHighlight.SetActive(false);
            lastTile.previousHighlight = Tile.PreviousHighlight.ATTACK;
        }
        else {
            lastTile.previousHighlight = Tile.PreviousHighlight.NONE;
        }

        lastTile.selectedHighlight.SetActive(true);
    }

    /// <summary>
    /// Applies the same overlay swap to every listed tile and leaves the path line untouched.
    /// </summary>
    public static void highlightPath(List<Tile> path) {
        foreach (Tile tile in path) {
            // disable highlighter if currently active
            if (tile.movableHighlight.activeSelf) {
                tile.movableHighlight.SetActive(false);
                tile.previousHighlight = Tile.PreviousHighlight.MOVE;
            }
            else if (tile.attackHighlight.activeSelf) {
                tile.attackHighlight.SetActive(false);
                tile.previousHighlight = Tile.PreviousHighlight.ATTACK;
            }
            else {
                tile.previousHighlight = Tile.PreviousHighlight.NONE;
            }

            tile.selectedHighlight.SetActive(true);
        }
    }

    /// <summary>
    /// Scans every stored tile and tests membership in the set, so positions off the board are
    /// ignored; the tile at selectHighlightPos is left unmarked.
    /// </summary>
    public static void highlightMovementRange(HashSet<Vector2> mapPosSet, Vector2 selectHighlightPos) {
        foreach (int x in map.Keys) {
            foreach (int z in map[x].Keys) {
                Vector2 pos = new Vector2(x, z);

                if (pos != selectHighlightPos && mapPosSet.Contains(pos)) {
                    map[x][z].movableHighlight.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Full opacity marks tiles the attacker can hit and half opacity those in reach that it
    /// cannot. Any occupied tile counts for a Bomber, an enemy-occupied one for other units, and an
    /// empty tile only with Breakable cover. The unit check runs first, so on a tile with both a
    /// unit and cover only the unit decides.
    /// </summary>
    public static void highlightAttackRange(HashSet<Vector2> mapPosSet, Vector2 selectHighlightPos, Unit attackingUnit) {
        foreach (int x in map.Keys) {
            foreach (int z in map[x].Keys) {
                Vector2 pos = new Vector2(x, z);

                if (pos != selectHighlightPos && mapPosSet.Contains(pos)) {
                    map[x][z].attackHighlight.SetActive(true);
                    // different color highlight for enemy
                    // can't attack ally
                    if (map[x][z].isUnitStanding()) {
                        if (attackingUnit.getUnitType() == "Bomber") {
                            map[x][z].attackHighlight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        }
                        else if (map[x][z].getUnit().getPlayerID() != attackingUnit.getPlayerID()) {
                            map[x][z].attackHighlight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        }
                        else {
                            map[x][z].attackHighlight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                        }
                    }
                    else if (map[x][z].hasCover()) {
                        // don't attack non-breakable cover
                        if (map[x][z].getCover().getCovertype() == "Breakable")
                            map[x][z].attackHighlight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        else
                            map[x][z].attackHighlight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    }
                    else {
                        map[x][z].attackHighlight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other range highlighters, it skips no select position and swaps existing overlays
    /// for the selected one, as highlightPath does.
    /// </summary>
    public static void highlightSelectRange(HashSet<Vector2> mapPosSet) {
        foreach (int x in map.Keys) {
            foreach (int z in map[x].Keys) {
                Vector2 pos = new Vector2(x, z);

                if (mapPosSet.Contains(pos)) {
                    Tile tile = map[x][z];

                    // disable highlighter if currently active
                    if (tile.movableHighlight.activeSelf) {
                        tile.movableHighlight.SetActive(false);
                        tile.previousHighlight = Tile.PreviousHighlight.MOVE;
                    }
                    else if (tile.attackHighlight.activeSelf) {
                        tile.attackHighlight.SetActive(false);
                        tile.previousHighlight = Tile.PreviousHighlight.ATTACK;
                    }
                    else {
                        tile.previousHighlight = Tile.PreviousHighlight.NONE;
                    }

                    tile.selectedHighlight.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Occupied tiles get full opacity and empty ones half.
    /// </summary>
    public static void highlightTradeRange(HashSet<Vector2> mapPosSet, Vector2 selectHighlightPos) {
        foreach (int x in map.Keys) {
            foreach (int z in map[x].Keys) {
                Vector2 pos = new Vector2(x, z);

                if (pos != selectHighlightPos && mapPosSet.Contains(pos)) {
                    map[x][z].tradeHighlight.SetActive(true);

                    // different color highlight for occupied tile
                    if (map[x][z].isUnitStanding()) {
                        map[x][z].tradeHighlight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    }
                    else {
                        map[x][z].tradeHighlight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns off all four overlay kinds and leaves previousHighlight as it was.
    /// </summary>
    public static void clearHighlight() {
        lineToPath.SetVertexCount(0);
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                tile.movableHighlight.SetActive(false);
                tile.attackHighlight.SetActive(false);
                tile.selectedHighlight.SetActive(false);
                tile.tradeHighlight.SetActive(false);
            }
        }
    }

    public static void clearMoveHighlight() {
        lineToPath.SetVertexCount(0);
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                tile.movableHighlight.SetActive(false);
            }
        }
    }

    public static void clearAttackHighlight() {
        lineToPath.SetVertexCount(0);
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                tile.attackHighlight.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Touches only tiles showing the selected overlay and restores the overlay recorded in
    /// previousHighlight, or none for NONE; the path line is left as it is.
    /// </summary>
    public static void clearSelectedHighLight() {
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                if (tile.selectedHighlight.activeSelf) {
                    tile.selectedHighlight.SetActive(false);

                    if (tile.previousHighlight == Tile.PreviousHighlight.MOVE) {
                        tile.movableHighlight.SetActive(true);
                    }
                    else if (tile.previousHighlight == Tile.PreviousHighlight.ATTACK) {
                        tile.attackHighlight.SetActive(true);
                    }
                    else if (tile.previousHighlight == Tile.PreviousHighlight.TRADE) {
                        tile.tradeHighlight.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The marker exists only after the first loadMap.
    /// </summary>
    public static void clearUnitSelectHighlight() {
        unitSelectHighlight.SetActive(false);
    }

    /// <summary>
    /// Answers false outside the move-action state unless the game is networked. Otherwise the tile
    /// must be movable and hold no enemy unit, though an ally is allowed. If it has cover, the unit
    /// must not have had cover before, the cover type must be low in any letter case, and the unit
    /// must be able to move over low cover.
    /// </summary>
    public static bool canUnitMoveTo(Tile destination, Unit movingUnit, bool hadCoverPreviously) {
        if (destination == null)
            return false;

        if (movingUnit == null)
            return false;

        if (GameLogic.currentState == GameLogic.GAME_STATE.MOVE_ACTION_SELECTED || GameLogic.isNetworked) {
            bool isMovable = destination.isMovable();
            bool isUnitStandingOnIt = destination.isUnitStanding();
            bool hasCover = destination.hasCover();

            // check destination is movable or not
            if (isMovable == false)
                return false;

            // check if the tile has unit or not
            if (isUnitStandingOnIt) {
                bool isAlly = movingUnit.isAllyWith(destination.getUnit());
                if (isAlly) {
                    // allow move with ally unit
                }
                else {
                    return false;
                }
            }

            if (hasCover) {
                if (hadCoverPreviously) {
                    return false;
                }

                bool isCoverLow = destination.getCover().getCovertype().ToLower() == "low";
                if (isCoverLow) {
                    // check whether the vehicle can move over this cover or not
                    bool canMoveOverLowCover = movingUnit.isAbleToMoveOverLowCover();
                    if (canMoveOverLowCover) {
                        bool hasEnoughPathToDest = true;
                        if (hasEnoughPathToDest) {
                            return true;
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Plain coordinate difference, dest minus src, not a count of hex steps: (2,2) to (3,3) gives
    /// (1,1).
    /// </summary>
    public static Vector2 getTileDistance(Tile src, Tile dest) {
        Vector2 pos1 = src.getMapPos();
        Vector2 pos2 = dest.getMapPos();
        return pos2 - pos1;
    }

    /// <summary>
    /// Straight-line distance between the two tiles' world positions.
    /// </summary>
    public static float getTileWorldDistance(Tile src, Tile dest) {
        Vector3 pos1 = src.getWorldPos();
        Vector3 pos2 = dest.getWorldPos();
        return Vector3.Distance(pos2, pos1);
    }

    // This function use mapPos as src and dest
    public static bool isTileAdjacent(Tile src, Tile dest) {
        // Up, down, left and right are adjacent in every row; even rows also accept (+1,±1) and
        // odd rows (-1,±1), matching the neighbour helpers. So (2,2) to (3,3) is adjacent, but
        // (2,3) to (3,4) is not, and a tile is not adjacent to itself.
        Vector2 srcPos = src.getMapPos();
        int zPos = (int)srcPos.y;
        Vector2 destPos = dest.getMapPos();
        Vector2 distance = destPos - srcPos;

        int x = (int)distance.x;
        int z = (int)distance.y;
        // check adjacent tile
        if ((x == 0) && (z == 1))
            return true;

        if ((x == -1) && (z == 0))
            return true;

        if ((x == 0) && (z == -1))
            return true;

        if ((x == 1) && (z == 0))
            return true;

        if (zPos % 2 == 0) {
            if ((x == 1) && (z == 1))
                return true;

            if ((x == 1) && (z == -1))
                return true;

            return false;
        }

        if (zPos % 2 == 1) {
            if ((x == -1) && (z == 1))
                return true;

            if ((x == -1) && (z == -1))
                return true;

            return false;
        }

        return false;
    }

    /// <summary>
    /// The unit must be standing on a tile; the marker is placed at that tile's x and z with y set
    /// to 0.01.
    /// </summary>
    public static void highlightSelectEffect(Unit unit) {
        unitSelectHighlight.SetActive(true);
        Vector3 pos = unit.getStandingTile().getWorldPos();
        pos.y = 0.01f;
        unitSelectHighlight.transform.position = pos;
    }

    /// <summary>
    /// Destroys each tile's asset object, then empties and drops the dictionary; loadMap builds a
    /// fresh one right after.
    /// </summary>
    private static void deleteMap() {
        if (map != null) {
            List<int> xKeys = new List<int>(map.Keys);
            foreach (int xKey in xKeys) {
                List<int> zKeys = new List<int>(map[xKey].Keys);
                foreach (int zKey in zKeys) {
                    Destroy(map[xKey][zKey].tileAsset);
                }
            }

            map.Clear();
        }

        map = null;
    }

    /// <summary>
    /// Width and length both hold the values read by the last loadMap.
    /// </summary>
    public static int getMapWidth() {
        return mapWidth;
    }

    public static int getMapLength() {
        return mapLength;
    }

    /// <summary>
    /// Scans every stored tile and switches only the spawn slots owned by playerID.
    /// </summary>
    public static void toggleHighlightSpawnSlot(int playerID, bool mode) {
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                if (tile.isSpawnSlot() && tile.getSpawnSlotPlayerID() == playerID) {
                    tile.toggleSpawnSlotHighlight(mode);
                }
            }
        }
    }

    /// <summary>
    /// Averages the world x and z of the player's spawn slots, the centre of the spawn area on the
    /// xz plane. With no slots, count is 0 and the result is NaN.
    /// </summary>
    public static Vector2 calculateSpawnCenterPos(int playerID) {
        float mean_x = 0;
        float mean_y = 0;
        int count = 0;

        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                if (tile.isSpawnSlot() && tile.getSpawnSlotPlayerID() == playerID) {
                    Vector3 tilePos = tile.getWorldPos();
                    mean_x += tilePos.x;
                    mean_y += tilePos.z;
                    count++;
                }
            }
        }

        mean_x /= count;
        mean_y /= count;

        return new Vector2(mean_x, mean_y);
    }

    /// <summary>
    /// Only enables or hides the renderer; its vertices stay as they were.
    /// </summary>
    public static void toggleLinePath(bool mode) {
        lineToPath.enabled = mode;
    }

    /// <summary>
    /// Collects every stored tile showing neither the movable nor the selected overlay, except the
    /// tile under GameLogic's selected unit. The result therefore depends on highlights set
    /// earlier, for example by highlightMovementRange.
    /// </summary>
    public static HashSet<Vector2> getUnmovableTiles() {
        HashSet<Vector2> unmovable = new HashSet<Vector2>();
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                if (tile.movableHighlight.activeSelf == true) {
                    continue;
                }
                if (tile.selectedHighlight.activeSelf == true) {
                    continue;
                }
                if (tile.isUnitStanding() && tile.getUnit() == GameLogic.getSelectedUnit()) {
                    continue;
                }
                unmovable.Add(tile.getMapPos());
            }
        }
        return unmovable;
    }

    /// <summary>
    /// Changes hp only on a stored tile whose cover type is exactly Breakable; any other position
    /// is ignored.
    /// </summary>
    public static void modifyBreakableCover(int x, int z, int hp) {
        Tile tile = GetTileAt(x, z);
        if (tile != null && tile.hasCover() && tile.getCover().getCovertype() == "Breakable") {
            tile.getCover().modifyHp(hp);
        }
    }

    /// <summary>
    /// Calls deRefTurnDamage once on every stored tile per call.
    /// </summary>
    public static void takeTileDamage() {
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                tile.deRefTurnDamage();
            }
        }
    }

    /// <summary>
    /// Only covers whose type is exactly Low have their protection reset.
    /// </summary>
    public static void resetLowCoverProtection() {
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                if (tile.hasCover() && tile.getCover().getCovertype() == "Low") {
                    tile.getCover().resetProtection();
                }
            }
        }
    }

    /// <summary>
    /// Only tiles holding at least one relic are switched.
    /// </summary>
    public static void toggleTopViewMode(bool mode) {
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                if (tile.numRelics() > 0) {
                    tile.toggleRelicTopViewMode(mode);
                }
            }
        }
    }

    /// <summary>
    /// Each relic tile advances its shield countdown once per call.
    /// </summary>
    public static void countDownRelicShield() {
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                if (tile.numRelics() > 0) {
                    tile.countDownRelicShield();
                }
            }
        }
    }

    /// <summary>
    /// Unlike the two relic methods above, this calls every stored tile, whether or not it holds a
    /// relic.
    /// </summary>
    public static void updateRelicAnimation() {
        foreach (Dictionary<int, Tile> tileDict in map.Values) {
            foreach (Tile tile in tileDict.Values) {
                tile.updateRelicAnimation();
            }
        }
    }
}
