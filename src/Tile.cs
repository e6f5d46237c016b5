/*
 * Represents one hex cell of the map. The constructor derives the cell's world position from its
 * grid position and the border prefab's size, then instantiates the tile model with five hidden
 * highlight overlays beneath it. The tile tracks the unit standing on it, a list of relics, an
 * optional cover, spawn-slot sprites and a timed area-damage effect. Units and relics move between
 * tiles through these methods. deRefTurnDamage advances the damage effect one step per call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Tile {
    /// <summary>
    /// Only NONE is assigned here; the other values are read and written by callers.
    /// </summary>
    public enum PreviousHighlight {NONE, MOVE, ATTACK, SELECTED, WAYPOINT, TRADE};

    private bool movable;
    private Unit unitHolder; 
	/// <summary>
	/// Set through setInbound and cleared again when setUnit places a unit.
	/// </summary>
	private bool unitInbound;
    private Vector2 mapPos;
    private Vector3 worldPos;
    private List<Relic> relics = new List<Relic>();
    private bool spawnSlot;
    private int spawnPlayerId;
    private GameObject spawnSlotAsset;
    private GameObject spawnSlotSelectionAsset;
    /// <summary>
    /// Taken from the renderer bounds of the map set's "EmptyTileBorder" prefab: width is the z
    /// size, length the x size, height the y size.
    /// </summary>
    private float tileWidth, tileLength, tileHeight;
    /// <summary>
    /// The state turnDamage 0, turnDamageAssetPtr null and turnDamageRefCount -1 means no active
    /// effect; hasTileDamage and deRefTurnDamage both test for exactly this.
    /// </summary>
    private int turnDamage;
    private int turnDamageRefCount;
    private GameObject turnDamageAssetPtr;
    private GameObject turnDamageTopViewAssetPtr;
    private int turnDamageOwnerID;

    public GameObject tileAsset;
    public GameObject tileBorderAsset;
    private string mapSetName;
	
	// Highlighting
	public GameObject movableHighlight;
	public GameObject attackHighlight;
    public GameObject tradeHighlight;
    public GameObject selectedHighlight;
    public GameObject wayPointHighlight;
    public PreviousHighlight previousHighlight;

    // Cover
    Cover cover;

	public Tile(string name, string mapSetName, Vector2 mapPos, Vector3 worldPos, Transform parent) {
	    // Built from the float map coordinates, so (3, 4) becomes "(3,4)" and is appended to the
	    // asset name below.
	    string tilePosText = "(" + mapPos.x + "," + mapPos.y + ")";
		
        this.tileBorderAsset = null;
        this.spawnSlot = false;
        this.spawnPlayerId = -1;

        this.mapSetName = mapSetName;
		this.mapPos = mapPos;
        this.turnDamage = 0;
        this.turnDamageRefCount = -1;
        this.turnDamageAssetPtr = null;
        this.turnDamageTopViewAssetPtr = null;
        this.turnDamageOwnerID = -1;

        Vector3 tileBodySize = AssetManager.tileBorderSet[this.mapSetName]["EmptyTileBorder"].GetComponent<Renderer>().bounds.size;

        tileWidth = tileBodySize.z;
        tileLength = tileBodySize.x;
        tileHeight = tileBodySize.y;

		// Rows are spaced three quarters of a tile length apart so hex rows interlock; a length of
		// 2 puts rows 1.5 apart.
		float scaledLength = tileLength * 3/4;

		// Odd rows shift left by half a width: with tileWidth 2 and worldPos.x 5, an even row sits
		// at x 10 and an odd row at x 9. A negative odd y gives remainder -1 and also takes the
		// shifted branch.
		if (mapPos.y % 2 == 0) {
            this.worldPos = new Vector3(worldPos.x * tileWidth, worldPos.y, worldPos.z * scaledLength);
        } else {
            this.worldPos = new Vector3(worldPos.x * tileWidth - tileWidth / 2, worldPos.y, worldPos.z * scaledLength);
		}
		// Movability comes from tile data under the key name + ".movable".
		movable = AssetManager.tileData.getBoolean(name + ".movable");
		Transform tile = AssetManager.mapAssetSet[mapSetName][name];

        Transform newTile = (Transform) GameObject.Instantiate(tile, this.worldPos, tile.transform.rotation);
		tileAsset = newTile.gameObject;
		tileAsset.transform.parent = parent;
        // setTileBorder applies the same 30° turn about Y so borders line up with the tile.
        tileAsset.transform.Rotate(new Vector3(0, 30, 0));

        tileAsset.name = tileAsset.name + tilePosText;

        // INITIALIZATION OF HIGHLIGHT PREFABS
		// ATTACK HIGHLIGHT
		Transform attackHigh = Resources.Load<Transform>("Tile/OutOfMovementRangeHightlightPrefab");
		// Each highlight is laid flat with a 90° X rotation, scaled to half size, and placed at a
		// fixed world height of 0.01 rather than the tile's own height; all start hidden.
		attackHighlight = GameObject.Instantiate(attackHigh).gameObject;
		attackHighlight.transform.parent = tileAsset.transform;
		attackHighlight.transform.rotation = Quaternion.identity;
		attackHighlight.transform.eulerAngles = new Vector3(90, 90, 0);
		attackHighlight.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		Vector3 newPos = tileAsset.transform.position;
		newPos.y = 0.01f;
		attackHighlight.transform.position = newPos;
		attackHighlight.SetActive(false);

		// MOVABLE HIGHLIGHT
		Transform movableHigh = Resources.Load<Transform>("Tile/MovementRangeHighlightPrefab");
		movableHighlight = GameObject.Instantiate(movableHigh).gameObject;
		movableHighlight.transform.parent = tileAsset.transform;
		movableHighlight.transform.rotation = Quaternion.identity;
		movableHighlight.name = "MovableHighlight";
		movableHighlight.transform.eulerAngles = new Vector3(90, 90, 0);
		movableHighlight.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		newPos = tileAsset.transform.position;
		newPos.y = 0.01f;
		movableHighlight.transform.position = newPos;
		movableHighlight.SetActive(false);

        // UNIT SELECTED HIGHLIGHT
        Transform selectHigh = Resources.Load<Transform>("Tile/unitSelectHighlightPrefab");
        selectedHighlight = GameObject.Instantiate(selectHigh).gameObject;
        selectedHighlight.transform.parent = tileAsset.transform;
        selectedHighlight.transform.rotation = Quaternion.identity;
        selectedHighlight.name = "TargetSelectedHighlight";
        selectedHighlight.transform.eulerAngles = new Vector3(90, 90, 0);
        selectedHighlight.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        newPos = tileAsset.transform.position;
        newPos.y = 0.01f;
        selectedHighlight.transform.position = newPos;
        selectedHighlight.SetActive(false);

        // WAYPOINT SELECTED HIGHLIGHT
        wayPointHighlight = GameObject.Instantiate(selectHigh).gameObject;
        wayPointHighlight.transform.parent = tileAsset.transform;
        wayPointHighlight.transform.rotation = Quaternion.identity;
        wayPointHighlight.transform.eulerAngles = new Vector3(90, 90, 0);
        wayPointHighlight.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        wayPointHighlight.name = "WayPointHighlight";
        newPos = tileAsset.transform.position;
        newPos.y = 0.01f;
        wayPointHighlight.transform.position = newPos;
        wayPointHighlight.SetActive(false);

        // TRADE HIGHLIGHT
        tradeHighlight = GameObject.Instantiate(selectHigh).gameObject;
        tradeHighlight.transform.parent = tileAsset.transform;
        tradeHighlight.transform.rotation = Quaternion.identity;
        tradeHighlight.name = "TradeHighlight";
        tradeHighlight.transform.eulerAngles = new Vector3(90, 90, 0);
        tradeHighlight.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        newPos = tileAsset.transform.position;
        newPos.y = 0.01f;
        tradeHighlight.transform.position = newPos;
        tradeHighlight.SetActive(false);

        previousHighlight = PreviousHighlight.NONE;
	}

    public void loadRelic(string name, string mapSetName, float angle) {
        relics.Add(new Relic(tileAsset.transform, name, mapSetName, angle));
    }

    public int numRelics() {
        return relics.Count;
    }

    public List<Relic> getRelics() {
        return relics;
    }

    /// <summary>
    /// The loop runs over every relic on this tile after the append, not only the new ones, moving
    /// each from the unit's standing tile; unit must not be null.
    /// </summary>
    public void addRelics(List<Relic> r, Unit unit) {
        this.relics.AddRange(r);
        foreach (Relic relic in relics) {
            if (relic != null) {
                relic.moveToTile(unit.getStandingTile(), this);
                relic.enable();
            }
        }
    }

    /// <summary>
    /// Adds one shield point to each relic; the list must hold no null entries.
    /// </summary>
    public void addRelicShield() {
        foreach (Relic relic in this.relics) {
            relic.addShield(1);
        }
    }

    /// <summary>
    /// A null unit moves the relic with a null source tile; when the camera is in top-view mode the
    /// new relic is switched to match.
    /// </summary>
    public void addRelic(Relic relic, Unit unit) {
        this.relics.Add(relic);
        if (relic != null) {
            relic.enable();
            if (unit != null){
                relic.moveToTile(unit.getStandingTile(), this);
            } else {
                relic.moveToTile(null, this);
            }
            bool topViewMode = MainCameraController.isTopViewMode();
            if (topViewMode) {
                relic.toggleTopViewMode(topViewMode);
            }
        }
    }

    /// <summary>
    /// Takes relics from the front of the list; asking for more than numRelics() throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void reduceRelic(int numOfRelicToCollect) {
        for (int i = 0; i < numOfRelicToCollect; i++) {
            relics[0].disable();
            relics.RemoveAt(0);
        }
    }

    public void clearRelic() {
        foreach (Relic relic in relics) {
            if (relic != null) {
                relic.disable();
            }
        }

        relics.Clear();
    }

    /// <summary>
    /// An unrecognised type leaves any existing cover as it is.
    /// </summary>
    public void loadCover(string name, string mapSetName, string type, float angle) {
        switch (type.ToLower()) {
            case "high":
                this.cover = new HighCover(tileAsset.transform, name, mapSetName, angle);
                break;
            case "low":
                this.cover = new LowCover(tileAsset.transform, name, mapSetName, angle);
                break;
            case "breakable":
                this.cover = new BreakableCover(tileAsset.transform, name, mapSetName, angle);
                break;
            default:
                break;
        }
    }

    public bool hasCover() {
        return !(cover == null);
    }

	// Unit control
	public bool isUnitStanding(){
		return (unitHolder != null);
	}
	
	public Unit getUnit(){
		return unitHolder;
	}
	
	public Vector2 getMapPos(){
		return mapPos;
	}
	
	public Vector3 getWorldPos(){
		return worldPos;
	}

	public void setInbound(bool inBound){
		unitInbound = inBound;
	}

	public bool isUnitInbound() {
		return unitInbound;
	}

	/// <summary>
	/// A null unit is ignored; otherwise the tile is assigned back to the unit through
	/// assignTile(this, true).
	/// </summary>
	public void setUnit(Unit unit){
        if (unit == null){
            return;
        }
        unitInbound = false;
		unitHolder = unit;
		unitHolder.assignTile(this, true);
	}
    
	/// <summary>
	/// Unlike clearUnit, this destroys the unit's GameObject; a unit must be standing here.
	/// </summary>
	public void removeUnit(){
		if(unitHolder.getAsset() != null) {
			GameObject.Destroy(unitHolder.getAsset());
		}
        unitHolder = null;
	}

    //tile movable?
    public bool isMovable() {
        return movable;
    }

    public void clearUnit() {
        unitHolder = null;
    }


    // terrain functions
	public Cover getCover(){
		if (cover != null){
			return cover;
		}
		return null;
	}

    /// <summary>
    /// Destroys the cover model and the current border, then places a fresh empty border; a cover
    /// must be present.
    /// </summary>
    public void removeCover() {
        GameObject.Destroy(cover.getCoverAsset());
        cover = null;
        resetBorder();
        setTileBorder("EmptyTileBorder");
    }

    public void resetBorder() {
        GameObject.Destroy(this.tileBorderAsset);
    }

    //tile width
    public float getTileSize() {
        return tileWidth;
    }

    // spawn slot functions
    //set spawn slot
    public void setSpawnSlot(bool isSpawn, int playerID, string factionName) {
        spawnSlot = isSpawn;
        spawnPlayerId = playerID;
        spawnSlotAsset = (GameObject.Instantiate(AssetManager.slotSet[factionName + "Slot"])).gameObject;
        spawnSlotAsset.transform.SetParent(tileAsset.transform);
        Vector3 fixedPosition = tileAsset.transform.position;
        fixedPosition.y = 0.01f;
        spawnSlotAsset.transform.position = fixedPosition;
        spawnSlotAsset.SetActive(false);

        spawnSlotSelectionAsset = (GameObject.Instantiate(AssetManager.slotSelectionSet[factionName + "SlotSelect"])).gameObject;
        spawnSlotSelectionAsset.transform.SetParent(tileAsset.transform);
        spawnSlotSelectionAsset.transform.position = fixedPosition;
        spawnSlotSelectionAsset.GetComponent<SpriteRenderer>().enabled = false;
    }

    //get player id
    public int getSpawnSlotPlayerID() {
        return spawnPlayerId;
    }

    //check if spawn slot
    public bool isSpawnSlot() {
        // All three conditions must hold, so a tile whose setSpawnSlot was never called reports
        // false.
        if (spawnPlayerId < 0 || spawnSlot == false || spawnSlotAsset == null){
            return false;
        }
        return true;
    }

    public void toggleSpawnSlotHighlight(bool mode) {
        if (isSpawnSlot()) {
            this.spawnSlotAsset.SetActive(mode);
        }
    }

    public void setTileBorder(string key) {
        Transform tile = AssetManager.tileBorderSet[mapSetName][key];
        tileBorderAsset = (GameObject.Instantiate(tile)).gameObject;
        tileBorderAsset.transform.SetParent(tileAsset.transform);
        tileBorderAsset.transform.Rotate(new Vector3(0, 30, 0));
        tileBorderAsset.transform.position = tileAsset.transform.position;
    }

    /// <summary>
    /// Swaps which of the two sprites renders; it needs setSpawnSlot to have run, since both assets
    /// are dereferenced.
    /// </summary>
    public void toggleSpawnSlotSelection(bool mode) {
        if (mode) {
            spawnSlotAsset.GetComponent<SpriteRenderer>().enabled = false;
            spawnSlotSelectionAsset.GetComponent<SpriteRenderer>().enabled = true;
        } else {
            spawnSlotAsset.GetComponent<SpriteRenderer>().enabled = true;
            spawnSlotSelectionAsset.GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// Overwrites any effect already on the tile; turnCount counts the deRefTurnDamage calls still
    /// to come.
    /// </summary>
    public void addDamage(int damage, int turnCount, GameObject asset, GameObject topViewAsset, int playerId) {
        this.turnDamage = damage;
        this.turnDamageRefCount = turnCount;
        this.turnDamageAssetPtr = asset;
        this.turnDamageTopViewAssetPtr = topViewAsset;
        this.turnDamageOwnerID = playerId;
    }

    public void deRefTurnDamage() {
        if (turnDamage == 0 && turnDamageAssetPtr == null && turnDamageRefCount == -1) {
            return;
        }

        //damage the unit on the tile
        if(isUnitStanding()){
            int uID = getUnit().getPlayerID();

            bool dealDamage = false;
            // Parity alternates the targets. With turnCount 3 and owner 1, the calls see counts 3
            // (owner's units hit), 2 (other players' units), 1 (owner's), then 0 (others'), after
            // which the effect clears.
            if(turnDamageRefCount % 2 == 0){
                if(uID != turnDamageOwnerID){
                    dealDamage = true;
                }
            }   
            else{
                if(uID == turnDamageOwnerID){
                    dealDamage = true;
                }
            }

            if(dealDamage == true){
                int result = getUnit().takeDamage(turnDamage);
				CombatTextManager.displayNextDamageTag(getUnit().getWorldPos(), turnDamage);
                
				string gender;
                if(getUnit().getUnitType() == "Gunner"){
                    gender = "Female";
                }
                else{
                    gender = "Male";
                }

                // A remaining value of zero or less is treated as death.
                if(result <= 0){
                    SoundManager.playRandomGenderSFX("Death", gender);
                    GameLogic.TheBearAdrenalineSkillCheck(getUnit());
                    getUnit().killUnit();
                }
                else{
                    SoundManager.playRandomGenderSFX("Hurt", gender);
                }
            }
        }

        // The last active step hides both effect sprites and resets damage and owner; the
        // decrement below then leaves the count at -1, the idle value. Both asset references must
        // be non-null here.
        if (this.turnDamageRefCount == 0) {
            // Stop the animation
            this.turnDamageAssetPtr.GetComponent<Animator>().Stop();
            // Hide/disable the animation
            this.turnDamageAssetPtr.GetComponent<SpriteRenderer>().enabled = false;
            this.turnDamageAssetPtr.SetActive(false);

            // Hide/disable the top view animation
            this.turnDamageTopViewAssetPtr.GetComponent<SpriteRenderer>().enabled = false;
            this.turnDamageTopViewAssetPtr.SetActive(false);

            this.turnDamageAssetPtr = null;
            this.turnDamage = 0;
            this.turnDamageOwnerID = -1;
        }
        this.turnDamageRefCount--;
    }

    public void toggleRelicTopViewMode(bool mode) {
        foreach (Relic r in this.relics) {
            r.toggleTopViewMode(mode);
        }
    }

    public bool hasTileDamage() {
        if (this.turnDamage == 0 && this.turnDamageAssetPtr == null && this.turnDamageRefCount == -1) {
            return false;
        } else {
            return true;
        }
    }

    public void applyVortex(int range) {
        // Relics within range are pulled onto this tile; containCenter is false, so the range
        // leaves out the tile itself, whose relics stay where they are.
        List<Tile> rangedTiles = TileMap.GetTilesInRange(this, range, false);

        foreach (Tile t in rangedTiles) {
            int relicCount = t.numRelics();
            if (relicCount > 0) {
                t.replaceRelic(this);
            }
        }
    }

    /// <summary>
    /// Relics move with a null source tile; the list is cleared after the loop because removing
    /// entries during foreach would throw.
    /// </summary>
    public void replaceRelic(Tile dest) {
        foreach (Relic r in relics) {
            dest.addRelic(r, null);
        }

        relics.Clear();
    }

    /// <summary>
    /// Only shielded relics count down.
    /// </summary>
    public void countDownRelicShield() {
        foreach (Relic r in this.relics) {
            if (r.isShielded()) {
                r.countDownShieldPoint();
            }
        }
    }

    /// <summary>
    /// The tile model must carry a TileHighlighter component.
    /// </summary>
    public bool isGlowing() {
        TileHighlighter th = this.tileAsset.GetComponent<TileHighlighter>();
        return th.isActivated();
    }

    /// <summary>
    /// Activation is skipped when already glowing, because Activate restarts the pulse;
    /// deactivation always runs.
    /// </summary>
    public void toggleGlow(bool mode) {
        if (mode) {
            if (!isGlowing()) {
                this.tileAsset.GetComponent<TileHighlighter>().Activate();
            }
        } else {
            this.tileAsset.GetComponent<TileHighlighter>().Deactivate();
        }
    }

    /// <summary>
    /// Advances every relic's movement once per call.
    /// </summary>
    public void updateRelicAnimation() {
        foreach (Relic r in relics) {
            r.updateMovement();
        }
    }
}
