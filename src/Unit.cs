/*
 * Abstract base for a piece on a hex tile map. initUnit loads its stats from AssetManager.unitData
 * under keys prefixed by unitType. initAsset places a sprite, a top-view icon and a path line on a
 * tile, and initStats links the UnitStatsSection that most stat changes are reported to. Relics
 * raise stats through levelUp and lower them through levelDown, using per-tier bonus tables.
 * moveToTile turns map coordinates into pathList and sets MOVING, after which Update walks the
 * unit frame by frame and collects relics at the end, while activation methods gate moves and
 * attacks each turn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = System.Random;

/// <summary>
/// Subclasses supply getMovementRange and getAvailableMovementRange; isUnitDone and
/// UpdateCanGiveRelic depend on the latter, and the gunner passive code expects hero gunners to be
/// HeroGunner instances.
/// </summary>
public abstract class Unit
{
    /* Enum for unit state */
    public enum STATE
    {
        /// <summary>
        /// Update does nothing while IDLE; moveToTile switches to MOVING and Update switches back
        /// after the last waypoint is reached.
        /// </summary>
        IDLE,
        MOVING
    }

    /// <summary>
    /// Caps relicCount and sizes relicStats, whose entry relicCount - 1 holds the tier just
    /// reached, so the index stays within 0..2 while relicCount is 1..3.
    /// </summary>
    protected const int MAX_RELIC_COUNT = 3;

    protected bool inDamageAnimation = false;
    protected HERO_PASSIVE heroPassiveType;
    protected string factionName;

    /// <summary>
    /// Ground height set by initAsset (0.01); assignTile reapplies it so a unit moved to a tile
    /// keeps this height instead of taking the tile's y.
    /// </summary>
    private float unitOriginalPosY = 0;

    /// <summary>
    /// Flat icon shown instead of unitAsset in top-view camera mode; Update moves it by the same x
    /// and z steps as unitAsset so the two stay aligned.
    /// </summary>
    private GameObject topViewIcon;

    /// <summary>
    /// Of these values, moveToTile tests only the three gunner ones; P_NONE is 0, which is also the
    /// value of a heroPassiveType that is never assigned.
    /// </summary>
    public enum HERO_PASSIVE
    {
        P_NONE = 0,// NONE
        P_HITTER_BLOOD_BOIL,

        P_HITTER_ADRENALINE,

        P_HITTER_VICTORY_RUSH,

        P_BOMBER_MOLOTOV,

        P_BOMBER_POISON_GRENADE,

        P_BOMBER_AP_GRENADE,

        P_GUNNER_SPEED_SHOOTER_1,

        P_GUNNER_SPEED_SHOOTER_2,

        P_GUNNER_SPEED_RIDER,

        P_BOMBER_SHOCKWAVE_GRENADE,

        P_BOMBER_RELIC_SHIELD_GRENADE,

        P_BOMBER_VORTEX_GRENADE,
    };

    /// <summary>
    /// Update indexes pathList while this is MOVING, so it must only be MOVING after moveToTile has
    /// built the path.
    /// </summary>
    public STATE currentState;

    protected string unitType;
    protected bool hero;
    /// <summary>
    /// Player 0 gets the left stats panel prefab in initStats and any other id the right one;
    /// isAllyWith compares only this value.
    /// </summary>
    protected int playerID;
    public string unitName;
    protected int hitPoint = 0;
    protected bool wounded = false;
    /// <summary>
    /// damage, minRandDamage and maxRandDamage are the middle, low and high outcomes of
    /// getAttackStrength's roll; the cover and splash groups below follow the same default, min and
    /// max pattern.
    /// </summary>
    protected int damage = 0;
    /// <summary>
    /// Per-turn bonus from giveDamagePoint, added to plain and cover attack strength but not to
    /// splash damage; deactivateUnit resets it to 0.
    /// </summary>
    protected int tempDamage = 0;
    protected int coverDamage = 0;
    protected int minRandCoverDamage = 0;
    protected int maxRandCoverDamage = 0;
    /// <summary>
    /// Set by the gunner straight-line passive through giveDirectionDamagePoint and read with
    /// getDirectionDamage; deactivateUnit clears it.
    /// </summary>
    protected int tempDirectionDamage = 0;
    protected int minRandDamage = 0;
    protected int maxRandDamage = 0;
    protected int splashDamage = 0;
    protected int minRandSplashDamage = 0;
    protected int maxRandSplashDamage = 0;
    protected int coverSplashDamage = 0;
    protected int minRandCoverSplashDamage = 0;
    protected int maxRandCoverSplashDamage = 0;

    protected int splashDamageRange = 0;
    protected int attackRange = 0;
    protected bool canAttackOverCover = false;
    protected bool canMoveOverLowCover = false;
    protected int movementRange = 0;
    protected int tempMovementRange = 0;
    /// <summary>
    /// Tiles moved this turn; moves are spent once it reaches movementRange + tempMovementRange.
    /// deactivateUnit sets it to movementRange so an inactive unit reads as having moved its full
    /// base range.
    /// </summary>
    protected int totalMoved = 0;
    /// <summary>
    /// An actionPoint of 2 grants a second activation in updateUnitActivationState, which then
    /// raises it to 3; usedActionPoint counts deactivations and activateUnit resets it.
    /// </summary>
    protected int actionPoint = 0;
    protected int usedActionPoint = 0;
    protected bool friendlyFire = false;
    protected int armorPenetration = 0;
    protected int tempArmorPenetration = 0;

    protected int relicGiveRange = 1, relicTakeRange = 1;
    protected bool relicTraded = false;

    /// <summary>
    /// Starts true so a unit counts as having attacked until activateUnit clears it.
    /// </summary>
    protected bool attacked = true;
    protected bool active = false;
    protected bool actionPerformed = false;

    protected float speed;

    /// <summary>
    /// Number of relic tiers applied to the stats, changed by levelUp and levelDown separately from
    /// the relics list that holds the Relic objects themselves.
    /// </summary>
    protected int relicCount = 0;
    protected bool relicOnStart = false;
    /// <summary>
    /// canGiveRelic is written by UpdateCanGiveRelic; the CanGiveRelic method does not read it.
    /// </summary>
    protected bool canGiveRelic = false, canTakeRelic = false;

    /* Reset Values */
    protected int rbHitPoint;
    protected int rbDamage;
    protected int rbAttackRange;
    protected int rbSplashDamageRange;
    protected int rbMovementRange;
    protected int rbActionPoint;
    protected bool rbFriendlyFire;
    protected bool rbCanAttackOverLowCover;

    /// <summary>
    /// Entry i holds the stat bonuses, as string values keyed by stat name, applied when the unit
    /// reaches i + 1 relics; initUnit fills it.
    /// </summary>
    protected Dictionary<string, string>[] relicStats;
    private List<Relic> relics = new List<Relic>();
    protected GameObject unitAsset = null;
    protected AudioSource audioSource;
    protected Animator animator;
    public GameObject unitStatsObject;
    public UnitStatsSection unitStatsSection;
    /// <summary>
    /// Stays -1 until initStats; with playerID it forms the "player:&lt;id&gt;unit:&lt;id&gt;" key
    /// passed to every UnitStatsSection call.
    /// </summary>
    int unitID = -1;

    private RelicSwapPanel relicSwapPanel;

    protected Tile standingTile;
    protected List<Tile> pathList;
    /// <summary>
    /// Vertex count of the path line: one for the unit plus one per waypoint not yet reached;
    /// Update decrements it at each waypoint.
    /// </summary>
    protected int activePathCount;
    /// <summary>
    /// Index into pathList of the waypoint being walked to; Update resets it to 0 at the end of a
    /// walk.
    /// </summary>
    protected int pathIndex;
    protected Tile currentWayPoint;
    protected LineRenderer lineToWayPoint;
    protected int totalPathLength;

    /// <summary>
    /// Spelled-out numbers for the relicBonus keys; initUnit uses indexes 1 to MAX_RELIC_COUNT.
    /// </summary>
    string[] numNames = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

    /// <summary>
    /// Six horizontal unit vectors, each the previous one turned 60 degrees about the Y axis, one
    /// per hex neighbour direction; getDirection and setDirection compare rounded movement
    /// directions against them.
    /// </summary>
    private static Vector3 backRight = Vector3.right; //the direction starts with X-Axis facing Right
    private static Vector3 frontRight = Quaternion.Euler(0, 60, 0) * backRight;
    private static Vector3 front = Quaternion.Euler(0, 60, 0) * frontRight;
    private static Vector3 frontLeft = Quaternion.Euler(0, 60, 0) * front;
    private static Vector3 backLeft = Quaternion.Euler(0, 60, 0) * frontLeft;
    private static Vector3 back = Quaternion.Euler(0, 60, 0) * backLeft;

    /// <summary>
    /// Shared by all units for the damage rolls; scatterRelic draws from GameLogic.rand instead.
    /// </summary>
    private static Random RNG = new Random();

    /// <summary>
    /// Sets defaults only: stats stay zero until a subclass runs initUnit, and relicStats gets its
    /// MAX_RELIC_COUNT empty slots here for initUnit to fill.
    /// </summary>
    protected Unit()
    {
        inDamageAnimation = false;
        wounded = false;
        hitPoint = 0;
        damage = 0;
        coverDamage = 0;
        tempDamage = 0;
        minRandDamage = 0;
        maxRandDamage = 0;
        splashDamage = 0;
        coverSplashDamage = 0;
        minRandSplashDamage = 0;
        maxRandSplashDamage = 0;
        splashDamageRange = 0;
        attackRange = 0;
        canAttackOverCover = false;
        canMoveOverLowCover = false;
        movementRange = 0;
        tempMovementRange = 0;
        actionPoint = 0;
        friendlyFire = false;
        armorPenetration = 0;
        totalMoved = 0;
        attacked = true;
        active = false;
        actionPerformed = false;
        relicTraded = false;
        relicGiveRange = 1;
        relicTakeRange = 1;
        relicCount = 0;
        relicOnStart = false;
        relicStats = new Dictionary<string, string>[MAX_RELIC_COUNT];

        pathList = null;
        pathIndex = 0;
        activePathCount = 0;
        unitOriginalPosY = 0;

        unitID = -1;
    }

    /// <summary>
    /// Reads each stat from unitData under "&lt;unitType&gt;.&lt;name&gt;" keys, so unitType must
    /// be set first and the constructor must already have allocated relicStats.
    /// </summary>
    protected void initUnit()
    {
        hitPoint = AssetManager.unitData.getInt(unitType + ".hp");
        damage = AssetManager.unitData.getInt(unitType + ".damage.default");
        minRandDamage = AssetManager.unitData.getInt(unitType + ".damage.min");
        maxRandDamage = AssetManager.unitData.getInt(unitType + ".damage.max");
        coverDamage = AssetManager.unitData.getInt(unitType + ".coverDamage.default");
        minRandCoverDamage = AssetManager.unitData.getInt(unitType + ".coverDamage.min");
        maxRandCoverDamage = AssetManager.unitData.getInt(unitType + ".coverDamage.max");
        splashDamage = AssetManager.unitData.getInt(unitType + ".splashDamage.default");
        minRandSplashDamage = AssetManager.unitData.getInt(unitType + ".splashDamage.min");
        maxRandSplashDamage = AssetManager.unitData.getInt(unitType + ".splashDamage.max");
        coverSplashDamage = AssetManager.unitData.getInt(unitType + ".coverSplashDamage.default");
        minRandCoverSplashDamage = AssetManager.unitData.getInt(unitType + ".coverSplashDamage.min");
        maxRandCoverSplashDamage = AssetManager.unitData.getInt(unitType + ".coverSplashDamage.max");
        attackRange = AssetManager.unitData.getInt(unitType + ".attackRange");
        splashDamageRange = AssetManager.unitData.getInt(unitType + ".splashDamageRange");
        movementRange = AssetManager.unitData.getInt(unitType + ".movementRange");
        canAttackOverCover = AssetManager.unitData.getBoolean(unitType + ".canAttackOverCover");
        canMoveOverLowCover = AssetManager.unitData.getBoolean(unitType + ".canMoveOverLowCover");
        friendlyFire = AssetManager.unitData.getBoolean(unitType + ".friendlyFire");
        armorPenetration = AssetManager.unitData.getInt(unitType + ".armorPenetration");
        actionPoint = AssetManager.unitData.getInt(unitType + ".actionPoint");
        relicCount = AssetManager.unitData.getInt(unitType + ".relicCount");
        relicOnStart = AssetManager.unitData.getBoolean(unitType + ".relicOnStart");
        speed = AssetManager.unitData.getFloat(unitType + ".speed");

        // Loads tiers one to three: i = 0 reads ".relicBonus.one" and i = 2 reads
        // ".relicBonus.three".
        for (int i = 0; i < MAX_RELIC_COUNT; i++)
        {
            relicStats[i] = AssetManager.unitData.getDictionary(unitType + ".relicBonus." + numNames[i + 1]);
        }
    }

    /// <summary>
    /// Must follow initUnit, because the icon name for non-heroes uses unitType. The hero argument
    /// only chooses the icon here; the hero field is not assigned.
    /// </summary>
    public void initAsset(Transform unitPrefab, string factionName, int mapPosX, int mapPosZ, string unitName, bool hero)
    {
        // Places the unit at the tile's world position with y lowered to 0.01 and registers it on
        // that tile.
        Tile tile = TileMap.GetTileAt(mapPosX, mapPosZ);
        Vector3 pos = tile.tileAsset.transform.position;
        pos.y = 0.01f;

        unitOriginalPosY = pos.y;

        Transform unitTransform = GameObject.Instantiate(unitPrefab, pos, Quaternion.identity) as Transform;
        unitAsset = unitTransform.gameObject;
        unitAsset.transform.parent = GameWorld.worldTransform;
        unitAsset.name = unitName;

        animator = unitAsset.GetComponent<Animator>();
        audioSource = unitAsset.GetComponent<AudioSource>();

        tile.setUnit(this);

        // Line from the unit through its remaining waypoints; moveToTile fills it and Update
        // redraws it while walking.
        lineToWayPoint = unitAsset.AddComponent<LineRenderer>();
        lineToWayPoint.useWorldSpace = true;
        lineToWayPoint.material = new Material(Shader.Find("Particles/Additive"));
        lineToWayPoint.SetColors(Color.white, Color.white);
        lineToWayPoint.SetWidth(0.2f, 0.2f);



        //faction name should have this format "XX", 2 upper case letter faction abbreviation
        string topViewFactionIconName = "CC"; //default
        // The two-letter prefix comes from words in unitName, not from the factionName argument; a
        // name containing none of the four words keeps "CC".
        if (unitName.Contains("Consumer"))
        {
            topViewFactionIconName = "CC";
        }
        else if (unitName.Contains("Influence"))
        {
            topViewFactionIconName = "IS";
        }
        else if (unitName.Contains("Cabal"))
        {
            topViewFactionIconName = "KC";
        }
        else if (unitName.Contains("Manufactory"))
        {
            topViewFactionIconName = "MF";
        }

        // Heroes load "<XX>_HeroTopView" and other units "<XX>_<unitType>TopView" from
        // Resources/UI/TopViewIcons, so a prefab of that exact name must exist for Instantiate to
        // get an object.
        if (hero)
        {
            topViewFactionIconName += "_HeroTopView";
            topViewIcon = GameObject.Instantiate(Resources.Load<Transform>("UI/TopViewIcons/" + topViewFactionIconName)).gameObject;


        }
        else
        {
            topViewFactionIconName += "_" + unitType + "TopView";
            topViewIcon = GameObject.Instantiate(Resources.Load<Transform>("UI/TopViewIcons/" + topViewFactionIconName)).gameObject;

        }



        //set unit game object scale
        unitAsset.transform.localScale = new Vector3(2f, 2.8f, 1f);
        topViewIcon.transform.SetParent(GameWorld.worldTransform);


        // The icon sits at y = 5 above the tile; Update later changes only its x and z.
        pos.y = 5f;
        topViewIcon.transform.position = pos;
        topViewIcon.transform.localScale = new Vector3(2.5f, 2.5f, 1f);


        // Shows whichever visual fits the current camera mode, the same choice toggleTopViewMode
        // makes later.
        if (MainCameraController.isTopViewMode())
        {
            this.unitAsset.SetActive(false);
            topViewIcon.SetActive(true);
        }
        else
        {
            this.unitAsset.SetActive(true);
            topViewIcon.SetActive(false);
        }


        this.factionName = factionName;

        GameWorld.HideUnitSpotlight(this);
    }

    /// <summary>
    /// Applies the bonuses of each tier passed on the way up: going from 1 to 3 relics applies tier
    /// two, then tier three, so bonuses accumulate. The panel is told of the whole range before the
    /// loop. Integer bonuses add to the stat, boolean ones overwrite it, and a value TryParse
    /// cannot read counts as 0 or false.
    /// </summary>
    public void levelUp(int relics)
    {

        System.String pName = "player:" + playerID + "unit:" + unitID;
        unitStatsSection.AddRelic(relicCount, relicCount + relics, pName);
        for (int i = 0; i < relics; i++)
        {
            if (relicCount > MAX_RELIC_COUNT)
            {
                return;
            }

            relicCount++;

            // The clamp keeps relicStats[relicCount - 1] inside the three-entry array.
            if (relicCount > MAX_RELIC_COUNT)
            {
                relicCount = MAX_RELIC_COUNT;
            }

            foreach (string key in relicStats[relicCount - 1].Keys)
            {
                string value = relicStats[relicCount - 1][key];

                switch (key)
                {
                    case "hp":
                        int hpVal;
                        int.TryParse(value, out hpVal);
                        // The panel is told before hitPoint changes, so it receives both the old
                        // and the new value.
                        AddHealthtoStats(hitPoint, hitPoint + hpVal);
                        hitPoint = hitPoint + hpVal;
                        break;
                    case "damage":
                        int dmgVal;
                        int.TryParse(value, out dmgVal);
                        damage = damage + dmgVal;
                        break;
                    case "splashDamage":
                        int splashDmgVal;
                        int.TryParse(value, out splashDmgVal);
                        splashDamage = splashDamage + splashDmgVal;
                        break;
                    case "attackRange":
                        int atkRangeVal;
                        int.TryParse(value, out atkRangeVal);
                        attackRange = attackRange + atkRangeVal;
                        break;
                    case "splashDamageRange":
                        int splashRangeVal;
                        int.TryParse(value, out splashRangeVal);
                        splashDamageRange = splashDamageRange + splashRangeVal;
                        break;
                    case "canAttackOverCover":
                        bool attackOverCover;
                        bool.TryParse(value, out attackOverCover);
                        canAttackOverCover = attackOverCover;
                        break;
                    case "canMoveOverLowCover":
                        bool moveOverLowCover;
                        bool.TryParse(value, out moveOverLowCover);
                        canMoveOverLowCover = moveOverLowCover;
                        break;
                    case "movementRange":

                        int movementVal;
                        int.TryParse(value, out movementVal);
                        movementRange = movementRange + movementVal;
                        //add the delta to totalMoved if it's not active, just so that if the unit is already active they're behind by one move
                        if (!active) {
                            // deactivateUnit leaves totalMoved equal to movementRange; adding the
                            // same delta keeps them equal (range 3 to 4 moves totalMoved 3 to 4),
                            // so the extra range opens only after the next activateUnit.
                            totalMoved += movementVal;
                        }
                        break;
                    case "friendlyFire":
                        bool ffVal;
                        bool.TryParse(value, out ffVal);
                        friendlyFire = ffVal;
                        break;
                    case "actionPoint":
                        int actionVal;
                        int.TryParse(value, out actionVal);
                        actionPoint = actionPoint + actionVal;
                        break;
                    case "armorPenetration":
                        int apVal;
                        int.TryParse(value, out apVal);
                        armorPenetration = armorPenetration + apVal;
                        break;
                }
            }
        }
        // A Hitter whose actionPoint is 2 after the bonuses, and which is inactive, is reactivated
        // at once, which clears its per-turn flags through activateUnit.
        if (unitType == "Hitter" && actionPoint == 2 && !active) {
            activateUnit();
        }
    }

    /// <summary>
    /// Reverses levelUp one tier at a time from the top: with 3 relics and relics = 2 it removes
    /// tier three, then tier two, leaving relicCount at 1. The panel and the relic scoreboard get
    /// the full amount up front, and the loop stops when relicCount reaches 0.
    /// </summary>
    public void levelDown(int relics)
    {
        System.String pName = "player:" + playerID + "unit:" + unitID;
        unitStatsSection.RemoveRelic(relicCount, relicCount - relics, pName);
        GameWorld.UpdateRelicScoreboard(GameLogic.playerSlots[playerID], relics * -1);

        for (int i = 0; i < relics; i++)
        {
            if (relicCount <= 0)
            {
                return;
            }

            foreach (string key in relicStats[relicCount - 1].Keys)
            {
                string value = relicStats[relicCount - 1][key];

                switch (key)
                {
                    case "hp":

                        int hpVal;
                        int.TryParse(value, out hpVal);

                        unitStatsSection.ReduceHealth(hitPoint, hitPoint - hpVal, "player:" + playerID + "unit:" + unitID);
                        hitPoint = hitPoint - hpVal;
                        break;
                    case "damage":

                        int dmgVal;
                        int.TryParse(value, out dmgVal);
                        damage = damage - dmgVal;
                        break;
                    case "splashDamage":

                        int splashDmgVal;
                        int.TryParse(value, out splashDmgVal);
                        splashDamage = splashDamage - splashDmgVal;
                        break;
                    case "attackRange":

                        int atkRangeVal;
                        int.TryParse(value, out atkRangeVal);
                        attackRange = attackRange - atkRangeVal;
                        break;
                    case "splashDamageRange":

                        int splashRangeVal;
                        int.TryParse(value, out splashRangeVal);
                        splashDamageRange = splashDamageRange - splashRangeVal;
                        break;
                    case "canAttackOverCover":

                        bool attackOverCover;
                        bool.TryParse(value, out attackOverCover);
                        // A boolean bonus is undone by setting the flag to the opposite of the
                        // tier's value, not by restoring whatever it held before.
                        canAttackOverCover = !attackOverCover;
                        break;
                    case "canMoveOverLowCover":

                        bool moveOverLowCover;
                        bool.TryParse(value, out moveOverLowCover);
                        canMoveOverLowCover = !moveOverLowCover;
                        break;
                    case "movementRange":

                        int movementVal;
                        int.TryParse(value, out movementVal);
                        movementRange = movementRange - movementVal;
                        break;
                    case "friendlyFire":

                        bool ffVal;
                        bool.TryParse(value, out ffVal);
                        friendlyFire = !ffVal;
                        break;
                    case "actionPoint":

                        int actionVal;
                        int.TryParse(value, out actionVal);
                        actionPoint = actionPoint - actionVal;
                        break;
                    case "armorPenetration":

                        int apVal;
                        int.TryParse(value, out apVal);
                        armorPenetration = armorPenetration - apVal;
                        break;
                }
            }

            relicCount--;
        }
    }

    public int getRelicCount()
    {
        return relicCount;
    }

    /// <summary>
    /// Takes the first Relic in the list, or returns null when relicCount is 0; it changes neither
    /// relicCount nor the stats.
    /// </summary>
    public Relic removeRelic()
    {
        Relic ret = null;
        if (relicCount > 0)
        {
            ret = relics[0];
            relics.Remove(ret);
        }
        return ret;
    }

    /// <summary>
    /// Adds to the list and shows a pickup of one without calling levelUp, so relicCount and stats
    /// stay as they were; a null relic is ignored.
    /// </summary>
    public void addRelic(Relic relic)
    {
        if (relic != null)
        {
            relics.Add(relic);
            CombatTextManager.displayNextRelicPickUp(unitAsset.transform.position,
                    1, unitType);
        }
    }

    /// <summary>
    /// Advances a walking unit once per frame; outside MOVING it does nothing.
    /// </summary>
    public void Update()
    {
        switch (currentState)
        {
            case STATE.IDLE:
                break;
            case STATE.MOVING:

                currentWayPoint = pathList[pathIndex];
                Vector2 currentWayPointPos =
                    new Vector2(currentWayPoint.getWorldPos().x, currentWayPoint.getWorldPos().z);
                Vector2 unitCurrentPos =
                    new Vector2(unitAsset.transform.position.x, unitAsset.transform.position.z);
                Vector2 moveTo =
                    currentWayPointPos -
                    new Vector2(unitAsset.transform.position.x, unitAsset.transform.position.z);

                // This frame's step in the XZ plane: speed units per second scaled by the frame
                // time.
                Vector2 deltaMove = moveTo.normalized * speed * Time.deltaTime;

                float prevDist = Vector2.Distance(currentWayPointPos, unitCurrentPos);
                // afterMoveDist is the length of this frame's step, not a distance to the
                // waypoint; the waypoint counts as reached once the step reaches the remaining
                // distance, or the unit stands on it within float error (moveTo.normalized is then
                // zero, and so is the step).
                float afterMoveDist = Vector2.Distance(unitCurrentPos + deltaMove, unitCurrentPos);

                // When the step covers the remaining distance, the unit snaps to the waypoint and
                // spends the rest of the step on the next leg.
                if (prevDist <= afterMoveDist || prevDist < 1e-5f)
                {

                    // We have reached currentWayPoint, point to next waypoint in path
                    float leftoverDist = afterMoveDist - prevDist;
                    // Share of this frame's step left after reaching the waypoint. Example: speed
                    // 4 and a 0.05 s frame give a 0.2 step; with 0.15 to go, 0.05 is left, so
                    // lerpPercentage is 0.25 and the unit moves 0.05 toward the next waypoint.
                    float lerpPercentage = afterMoveDist > 0f ? leftoverDist / afterMoveDist : 0f;
                    unitAsset.transform.position =
                        new Vector3(currentWayPointPos.x, unitAsset.transform.position.y, currentWayPointPos.y);
                    topViewIcon.transform.position =
                        new Vector3(currentWayPointPos.x, topViewIcon.transform.position.y, currentWayPointPos.y);

                    //next leg of the journey
                    pathIndex++;
                    // Past the last waypoint: finish the walk, collect relics, give the tile the
                    // unit and return to IDLE.
                    if (pathIndex >= pathList.Count)
                    {
                        if (GameLogic.tutorialMode)
                        {
                            if (TutorialScene.tutorialModule.hasAI() &&
                                TutorialScene.tutorialModule.needAIToWait())
                            {
                                TutorialScene.tutorialModule.finishMoveAI();
                            }
                            TutorialScene.tutorialModule.checkMoveUnitObjAndNeedToWait();
                        }

                        // Stops the walking clip that playWalkingSFX started.
                        audioSource.Stop();

                        //pickup relic at end of journey
                        if (currentWayPoint.numRelics() > 0 && relicCount < MAX_RELIC_COUNT)
                        {
                            // Only unshielded relics can be taken, and only up to the free relic
                            // slots.
                            List<Relic> relics = currentWayPoint.getRelics();
                            List<Relic> candidateRelics = new List<Relic>();

                            //relics must be available (not shielded)
                            foreach (Relic r in relics)
                            {
                                if (!r.isShielded())
                                {
                                    candidateRelics.Add(r);
                                }

                            }



                            if (candidateRelics.Count > 0)
                            {
                                // Takes as many candidates as fit: relicCount 2 with three
                                // unshielded relics gives totalToAdd 1, while relicCount 0 with
                                // two gives 2. They are taken in the tile's list order.
                                int needed = candidateRelics.Count;
                                int totalToAdd = 0;
                                if (needed + relicCount > MAX_RELIC_COUNT)
                                {
                                    totalToAdd = MAX_RELIC_COUNT - relicCount;
                                }
                                else
                                {
                                    totalToAdd = needed;
                                }

                                for (int i = 0; i < totalToAdd; i++)
                                {
                                    this.relics.Add(candidateRelics[i]);
                                }

                                // Runs after the Relic objects are added and before the scoreboard
                                // update, raising relicCount by totalToAdd along with the stats.
                                levelUp(totalToAdd);


                                GameWorld.UpdateRelicScoreboard(GameLogic.playerSlots[playerID], totalToAdd);

                                CombatTextManager.displayNextRelicPickUp(unitAsset.transform.position,
                                    totalToAdd, unitType);


                                // When every unshielded relic was taken the tile is cleared;
                                // otherwise only the number taken is removed from it.
                                if (totalToAdd == needed)
                                {
                                    currentWayPoint.clearRelic();
                                }
                                else
                                {
                                    currentWayPoint.reduceRelic(totalToAdd);
                                }

                                audioSource.PlayOneShot(SoundManager.getRelicPickUpSfx());
                            }
                        }

                        currentWayPoint.wayPointHighlight.SetActive(false);
                        animator.SetTrigger("idle");
                        // The final tile gets the unit only now; moveToTile cleared the starting
                        // tile when the walk began.
                        currentWayPoint.setUnit(this);

                        currentWayPoint = null;
                        currentState = STATE.IDLE;
                        pathIndex = 0;
                        pathList = null;

                        // A single vertex leaves the line with no visible segment.
                        lineToWayPoint.SetVertexCount(1);
                        break;
                    }

                    // Redraws the line from the unit through the waypoints still ahead. Before the
                    // decrement, activePathCount equals one plus those waypoints, so a three-tile
                    // path draws 3 vertices after the first waypoint and 2 after the second.
                    currentWayPoint = pathList[pathIndex];

                    lineToWayPoint.SetVertexCount(0);
                    lineToWayPoint.SetVertexCount(activePathCount);
                    lineToWayPoint.SetPosition(0,
                        new Vector3(unitAsset.transform.position.x, 1f, unitAsset.transform.position.z));
                    int linePointCount = 1;
                    for (int i = pathIndex; i < pathList.Count; i++)
                    {
                        Vector3 waypoint = pathList[i].getWorldPos();
                        waypoint.y = 1f;
                        lineToWayPoint.SetPosition(linePointCount, waypoint);
                        linePointCount++;
                    }

                    activePathCount--;

                    currentWayPointPos =
                        new Vector2(currentWayPoint.getWorldPos().x, currentWayPoint.getWorldPos().z);
                    unitCurrentPos =
                        new Vector2(unitAsset.transform.position.x, unitAsset.transform.position.z);
                    moveTo =
                        currentWayPointPos -
                        new Vector2(unitAsset.transform.position.x, unitAsset.transform.position.z);


                    // Only the leftover share of the step is spent, so a frame that passes a
                    // waypoint still covers exactly one step's length overall.
                    deltaMove = moveTo.normalized * speed * Time.deltaTime * lerpPercentage;


                    unitAsset.transform.position += new Vector3(deltaMove.x, 0f, deltaMove.y);
                    topViewIcon.transform.position += new Vector3(deltaMove.x, 0f, deltaMove.y);

                    lineToWayPoint.SetPosition(0,
                        new Vector3(unitAsset.transform.position.x, 1f, unitAsset.transform.position.z));

                    // Turns the sprite toward the new waypoint.
                    setDirection();
                }
                else
                {
                    // Mid-leg: both visuals move by the same step, and the line's first vertex
                    // follows the unit.
                    unitAsset.transform.position += new Vector3(deltaMove.x, 0f, deltaMove.y);
                    topViewIcon.transform.position += new Vector3(deltaMove.x, 0f, deltaMove.y);

                    lineToWayPoint.SetPosition(0,
                        new Vector3(unitAsset.transform.position.x, 1f, unitAsset.transform.position.z));
                }
                break;
        }
    }

    /// <summary>
    /// Must run before levelUp, levelDown, takeDamage and the other methods that use
    /// unitStatsSection. playerID selects the panel prefab, and the panel is placed under that
    /// player's statsObject.
    /// </summary>
    public void initStats(int uId)
    {
        unitID = uId;
        String suffix = playerID == 0 ? "_Left" : "_Right";
        unitStatsObject = GameObject.Instantiate(Resources.Load<Transform>("Unit/UnitStatsSection" + suffix)).gameObject;
        unitStatsSection = unitStatsObject.GetComponent<UnitStatsSection>();
        String pName = "player:" + playerID + "unit:" + uId;
        unitStatsSection.InitializeStats(this, pName);

        Player p = GameWorld.GetPlayerByID(playerID);

        unitStatsObject.transform.SetParent(p.statsObject.transform);
    }

    /// <summary>
    /// Creates a RelicSwapPanel from Resources and hands it this unit.
    /// </summary>
    public void InitializeRelicSwapInterface()
    {
        GameObject relicInterface = GameObject.Instantiate(Resources.Load<Transform>("Unit/RelicSwapPanel")).gameObject;
        this.relicSwapPanel = relicInterface.GetComponent<RelicSwapPanel>();
        this.relicSwapPanel.Initialize(this);
    }

    public void AddHealthtoStats(int start, int end)
    {
        String pName = "player:" + playerID + "unit:" + unitID;
        this.unitStatsSection.AddHealth(start, end, pName);
    }

    /// <summary>
    /// Maps the flat direction from src to dest to one of six sprite directions. The normalized
    /// vector is rounded to one decimal and matched against the six reference vectors, so only
    /// hex-aligned directions match; any other, including src equal to dest, gives 0. The camera
    /// direction is then added and wrapped once: 4 plus 3 gives 7, then 1.
    /// </summary>
    public int getDirection(Vector3 src, Vector3 dest)
    {
        src.y = 0;
        dest.y = 0;
        Vector3 moveTo =
            dest - src;
        moveTo.Normalize();
        moveTo.x = Mathf.Round(moveTo.x * 10) / 10;
        moveTo.z = Mathf.Round(moveTo.z * 10) / 10;

        int newDirection = 0;
        // Indexes do not follow the order the vectors are declared in: frontRight is 2, back is 0
        // and backRight is 1.
        if (V3Equals(moveTo, frontRight))
        {
            newDirection = 2;
        }
        else if (V3Equals(moveTo, front))
        {
            newDirection = 3;
        }
        else if (V3Equals(moveTo, frontLeft))
        {
            newDirection = 4;
        }
        else if (V3Equals(moveTo, backLeft))
        {
            newDirection = 5;
        }
        else if (V3Equals(moveTo, back))
        {
            newDirection = 0;
        }
        else if (V3Equals(moveTo, backRight))
        {
            newDirection = 1;
        }

        newDirection = newDirection + MainCameraController.direction;
        if (newDirection >= 6)
        {
            newDirection = newDirection - 6;
        }

        return newDirection;
    }

    /// <summary>
    /// Uses the same mapping as getDirection, from the unit's position to currentWayPoint, and
    /// writes the result to the animator; currentWayPoint must be set.
    /// </summary>
    public void setDirection()
    {
        Vector3 dest =
            new Vector3(currentWayPoint.getWorldPos().x, 0, currentWayPoint.getWorldPos().z);
        Vector3 src =
            new Vector3(unitAsset.transform.position.x, 0, unitAsset.transform.position.z);
        Vector3 moveTo =
            dest - src;
        moveTo.Normalize();
        moveTo.x = Mathf.Round(moveTo.x * 10) / 10;
        moveTo.z = Mathf.Round(moveTo.z * 10) / 10;

        int newDirection = 0;
        if (V3Equals(moveTo, frontRight))
        {
            newDirection = 2;
        }
        else if (V3Equals(moveTo, front))
        {
            newDirection = 3;
        }
        else if (V3Equals(moveTo, frontLeft))
        {
            newDirection = 4;
        }
        else if (V3Equals(moveTo, backLeft))
        {
            newDirection = 5;
        }
        else if (V3Equals(moveTo, back))
        {
            newDirection = 0;
        }
        else if (V3Equals(moveTo, backRight))
        {
            newDirection = 1;
        }

        newDirection = newDirection + MainCameraController.direction;
        if (newDirection >= 6)
        {
            newDirection = newDirection - 6;
        }
        animator.SetInteger("direction", newDirection);
    }

    /* Vector3 Equals, uses SqrMagnitude with a tolerance for float imprecision */
    private bool V3Equals(Vector3 a, Vector3 b)
    {
        // A squared distance under 0.01 means the vectors are within 0.1 of each other, enough to
        // absorb the one-decimal rounding of a 60-degree vector.
        return Vector3.SqrMagnitude(a - b) < 0.01;
    }

    public GameObject getAsset()
    {
        return unitAsset;
    }

    public GameObject getTopViewAsset()
    {
        return topViewIcon;
    }

    public string getAssetName()
    {
        return unitAsset.name;
    }

    /// <summary>
    /// path holds the map coordinates of the tiles to enter, in order, without the starting tile,
    /// and must have at least one point. The move is charged to totalMoved before the walk starts,
    /// so the activation state may change at once.
    /// </summary>
    public void moveToTile(List<UnityEngine.Vector2> path)
    {
        currentState = STATE.MOVING;
        animator.SetTrigger("walking");
        updateMovement(path.Count);
        UpdateStatsPortrait();

        markAsActionPerformed();
        // The unit leaves its tile immediately; the inbound flag and highlight mark the
        // destination until Update places the unit there on arrival.
        getStandingTile().clearUnit();

        //flag the end tile as INBOUND TO or about to receive a unit. 
        totalPathLength = path.Count + 1;
        Vector2 endPoint = path[path.Count - 1];
        Tile endTile = TileMap.GetTileAt((int)endPoint.x, (int)endPoint.y);
        endTile.setInbound(true);



        endTile.wayPointHighlight.SetActive(true);

        // Vertex 0 is the unit, and vertices 1..path.Count are the waypoints, all drawn at height
        // 1.
        lineToWayPoint.SetVertexCount(path.Count + 1);
        lineToWayPoint.SetPosition(0,
            new Vector3(unitAsset.transform.position.x, 1f, unitAsset.transform.position.z)); //source position

        int i = 0;
        pathList = new List<Tile>();
        foreach (Vector2 wayPointPos in path)
        {
            Tile wayPoint = TileMap.GetTileAt((int)wayPointPos.x, (int)wayPointPos.y);
            pathList.Add(wayPoint);
            lineToWayPoint.SetPosition(i + 1,
                new Vector3(wayPoint.getWorldPos().x, 1f, wayPoint.getWorldPos().z));
            i++;
        }

        // activePathCount starts at pathList.Count, which equals one plus the waypoints still
        // ahead once Update reaches pathList[0].
        currentWayPoint = pathList[0];
        activePathCount = pathList.Count;

        // Faces the first waypoint before the first frame of movement.
        setDirection();

        /* Gunner Hero Passive: moving in a straight line grants directional damage and armor penetration */
        if (isHero() && unitType == "Gunner")
        {
            if (heroPassiveType == HERO_PASSIVE.P_GUNNER_SPEED_SHOOTER_1 ||
                heroPassiveType == HERO_PASSIVE.P_GUNNER_SPEED_SHOOTER_2 ||
                heroPassiveType == HERO_PASSIVE.P_GUNNER_SPEED_RIDER)
            {
                // direction stays -1 both when the path bends, because pathInStraightLine then
                // leaves it unset, and when the first step is not between neighbouring tiles, so
                // only straight moves reach the passives.
                int direction = -1;
                bool pathInLine = pathInStraightLine(path, ref direction);
                if (direction == -1)
                {
                    return;
                }
                if (pathInLine)
                {
                    int tileCount = path.Count;

                    // Speed shooter 1 accepts any straight move and speed shooter 2 needs at least
                    // three tiles; both set this turn's direction damage and armor penetration
                    // (reset = true replaces earlier values) and record the direction in movedDir.
                    if (tileCount >= 1 && heroPassiveType == HERO_PASSIVE.P_GUNNER_SPEED_SHOOTER_1)
                    {
                        if (this is HeroGunner)
                        {
                            this.giveDirectionDamagePoint(1, true);
                            this.giveArmorPenetration(1, true);
                            HeroGunner hg = this as HeroGunner;
                            hg.movedDir = direction;
                        }
                    }
                    else if (tileCount >= 3 && heroPassiveType == HERO_PASSIVE.P_GUNNER_SPEED_SHOOTER_2)
                    {
                        if (this is HeroGunner)
                        {
                            this.giveDirectionDamagePoint(2, true);
                            this.giveArmorPenetration(2, true);
                            HeroGunner hg = this as HeroGunner;
                            hg.movedDir = direction;
                        }
                    }
                    else if (heroPassiveType == HERO_PASSIVE.P_GUNNER_SPEED_RIDER)
                    {
                        if (this is HeroGunner)
                        {
                            HeroGunner hg = this as HeroGunner;

                            // Speed rider needs two or more tiles, and prevMovedTileLength
                            // alternates: straight moves of 3 and then 2 store 3, then reset it to
                            // 0. A shorter move resets it as well.
                            if (tileCount >= 2)
                            {
                                hg.movedDir = direction;
                                if (hg.prevMovedTileLength >= 2)
                                {
                                    hg.prevMovedTileLength = 0;
                                }
                                else
                                {
                                    hg.prevMovedTileLength = tileCount;
                                }
                            }
                            else
                            {
                                hg.prevMovedTileLength = 0;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when the step from the standing tile to path[0] and every later step share one
    /// neighbour direction, which is then written to direction; on false, direction is left
    /// unchanged. For a one-point path the single step's direction is returned, and it may be -1.
    /// </summary>
    public bool pathInStraightLine(List<Vector2> path, ref int direction)
    {
        Vector2 firstWayPoint = path[0];
        Vector2 standingTilePos = getStandingTile().getMapPos();
        int dir = getDirectionBtwAdjTiles(standingTilePos, path[0]);
        int pathWayPointCount = path.Count;
        if (pathWayPointCount == 1)
        {
            direction = dir;
            return true;
        }
        for (int i = 1; i < pathWayPointCount; i++)
        {
            int anotherDir = getDirectionBtwAdjTiles(path[i - 1], path[i]);
            if (anotherDir != dir)
            {
                return false;
            }
        }
        direction = dir;
        return true;
    }

    /// <summary>
    /// Returns the neighbour index 0..5 on an offset hex grid whose neighbour offsets depend on
    /// whether src's row (y) is even or odd, or -1 for no match. Deltas are first clamped to -1, 0
    /// or 1. Example: (4,2) to (5,3) on an even row and (4,3) to (4,4) on an odd row both give 0.
    /// </summary>
    public int getDirectionBtwAdjTiles(Vector2 src, Vector2 dest)
    {
        int srcX = (int)src.x;
        int srcY = (int)src.y;
        int destX = (int)dest.x;
        int destY = (int)dest.y;

        int relativePosX = destX - srcX;
        int relativePosY = destY - srcY;

        if (relativePosX > 0)
        {
            relativePosX = 1;
        }
        else if (relativePosX < 0)
        {
            relativePosX = -1;
        }
        else
        {
            relativePosX = 0;
        }

        if (relativePosY > 0)
        {
            relativePosY = 1;
        }
        else if (relativePosY < 0)
        {
            relativePosY = -1;
        }
        else
        {
            relativePosY = 0;
        }

        int direction = -1;
        // For a negative odd srcY, srcY % 2 is -1 in C#, so neither branch runs and the result is
        // -1.
        if (srcY % 2 == 0)
        {
            if (relativePosX == 0)
            {
                if (relativePosY == 1)
                {
                    direction = 5;
                }
                else if (relativePosY == -1)
                {
                    direction = 3;
                }
            }
            else if (relativePosX == -1)
            {
                if (relativePosY == 0)
                {
                    direction = 4;
                }
            }
            else if (relativePosX == 1)
            {
                if (relativePosY == 1)
                {
                    direction = 0;
                }
                else if (relativePosY == -1)
                {
                    direction = 2;
                }
                else if (relativePosY == 0)
                {
                    direction = 1;
                }
            }
        }
        else if (srcY % 2 == 1)
        {
            if (relativePosX == 0)
            {
                if (relativePosY == 1)
                {
                    direction = 0;
                }
                else if (relativePosY == -1)
                {
                    direction = 2;
                }
            }
            else if (relativePosX == 1)
            {
                if (relativePosY == 0)
                {
                    direction = 1;
                }
            }
            else if (relativePosX == -1)
            {
                if (relativePosY == 1)
                {
                    direction = 5;
                }
                else if (relativePosY == -1)
                {
                    direction = 3;
                }
                else if (relativePosY == 0)
                {
                    direction = 4;
                }
            }
        }

        return direction;
    }

    /// <summary>
    /// Records the standing tile; with moveTo it also puts unitAsset on the tile at the original
    /// ground height. The top-view icon is not moved here.
    /// </summary>
    public void assignTile(Tile tile, bool moveTo)
    {
        standingTile = tile;
        Vector3 pos = tile.getWorldPos();

        if (moveTo)
        {
            float unitHeight = unitAsset.GetComponent<Renderer>().bounds.size.y;

            pos.y = unitOriginalPosY;

            unitAsset.transform.position = pos;
        }
    }

    public bool isAbleToMoveOverLowCover()
    {
        return canMoveOverLowCover;
    }

    public Tile getStandingTile()
    {
        return standingTile;
    }

    public abstract int getMovementRange();

    public abstract int getAvailableMovementRange();

    /// <summary>
    /// Only a living unit becomes active, resets totalMoved and turns white. Every unit, dead or
    /// alive, has attacked, actionPerformed, usedActionPoint and relicTraded cleared.
    /// </summary>
    public void activateUnit()
    {
        if (hitPoint > 0)
        {
            active = true;
            totalMoved = 0;
            Color color = unitAsset.GetComponent<SpriteRenderer>().material.color;
            color = Color.white;

            unitAsset.GetComponent<SpriteRenderer>().material.color = color;
            topViewIcon.GetComponent<SpriteRenderer>().material.color = color;
        }
        actionPerformed = false;
        attacked = false;
        usedActionPoint = 0;
        relicTraded = false;
    }

    /// <summary>
    /// Marks every action as spent, sets totalMoved to movementRange and clears the per-turn
    /// bonuses, including a hero gunner's stored direction and straight-move length.
    /// </summary>
    public void deactivateUnit()
    {
        active = false;

        Color color = unitAsset.GetComponent<SpriteRenderer>().material.color;
        color = Color.gray;
        unitAsset.GetComponent<SpriteRenderer>().material.color = color;
        topViewIcon.GetComponent<SpriteRenderer>().material.color = color;

        actionPerformed = true;
        attacked = true;
        totalMoved = movementRange;

        tempDamage = 0;
        tempMovementRange = 0;
        tempArmorPenetration = 0;
        tempDirectionDamage = 0;

        /* Reset gunner passive */
        if (this is HeroGunner)
        {
            HeroGunner hg = this as HeroGunner;
            hg.movedDir = -1;
            hg.prevMovedTileLength = 0;
        }
    }

    public bool isUnitActivated()
    {
        return active;
    }

    /// <summary>
    /// Charges the moved tiles, then rechecks whether the unit's turn is over.
    /// </summary>
    public void updateMovement(int totalTileMoved)
    {
        totalMoved += totalTileMoved;

        updateUnitActivationState();
    }

    public void RefreshHeadshot()
    {
        unitStatsSection.RefreshHeadshot();
    }

    /// <summary>
    /// Acts only while the unit is active and its moves are spent. If it has also attacked, a unit
    /// with actionPoint 2 is reactivated and actionPoint becomes 3, so the next time both are spent
    /// it is deactivated, shown asleep and usedActionPoint rises. With moves spent but no attack,
    /// only the panel's move counter drops.
    /// </summary>
    public void updateUnitActivationState()
    {
        if (!active) return;

        if (this.totalMoved >= (this.movementRange + this.tempMovementRange))
        {
            if (attacked)
            {
                unitStatsSection.DecrementAttacksCounter();
                if (actionPoint == 2 && usedActionPoint <= actionPoint)
                {
                    activateUnit();
                    actionPoint++;
                    actionPerformed = true;
                }
                else
                {
                    DisplayAsInactive();
                    unitStatsSection.UpdateHeadshot("inactive");
                    deactivateUnit();
                    usedActionPoint++;
                }
            }
            else
            {
                unitStatsSection.DecrementMovesCounter();
            }
        }
    }

    public int getAttackRange()
    {
        return attackRange;
    }

    public bool hasAttacked()
    {
        return attacked;
    }

    /// <summary>
    /// Rechecks activation before marking the action performed, so actionPerformed ends true even
    /// after a second activation has cleared it.
    /// </summary>
    public void setAttacked(bool attacked)
    {
        this.attacked = attacked;

        updateUnitActivationState();
        markAsActionPerformed();
    }

    public int getActionPoint()
    {
        return actionPoint;
    }

    /// <summary>
    /// Tells the panel the old and new hit points before subtracting; hitPoint may drop below 0,
    /// which isDead treats as dead. The damage animation plays only if the unit survives, and the
    /// return value is the remaining hit points.
    /// </summary>
    public int takeDamage(int damage)
    {
        if (!wounded)
        {
            wounded = true;
        }
        String pName = "player:" + playerID + "unit:" + unitID;
        unitStatsSection.ReduceHealth(hitPoint, hitPoint - damage, pName);
        hitPoint -= damage;
        /* Play damage animation */
        if (hitPoint > 0)
        {
            animator.SetTrigger("damage");
        }
        inDamageAnimation = true;
        return hitPoint;
    }

    /// <summary>
    /// scatterRelic reads the relics list and the standing tile, so it runs after the tile drops
    /// the unit but before the list and relicCount are emptied.
    /// </summary>
    public void killUnit()
    {
        getStandingTile().clearUnit();
        String pName = "player:" + playerID + "unit:" + unitID;
        unitStatsSection.RemoveRelic(relicCount, 0, pName);
        unitStatsSection.DisableSection();
        ResetAsActive();
        if (relicCount > 0)
        {
            scatterRelic(2);
        }
        relics.Clear();
        relicCount = 0;
        animator.SetTrigger("death");
        topViewIcon.SetActive(false);
        deactivateUnit();
    }

    /// <summary>
    /// Drops every carried Relic on tiles within range that have no cover and no other unit. With
    /// one candidate all relics go there; otherwise each relic picks a tile uniformly with
    /// GameLogic.rand, so draws of 2, 0, 2 put two relics on tiles[2] and one on tiles[0].
    /// levelDown then lowers the stats by the list's size.
    /// </summary>
    public void scatterRelic(int range)
    {
        List<Tile> tiles = TileMap.GetTilesInRange(getStandingTile(), range, true);
        // Remove candidate tiles that are covered or taken
        tiles.RemoveAll((tile) =>
        { return tile.hasCover(); });
        tiles.RemoveAll((tile) =>
        { return (tile.isUnitStanding() && (tile.getUnit() != this)); });

        if (tiles.Count == 1)
        {
            tiles[0].addRelics(relics, this);

            //clear out from the unit on what you're scattering from dropping from one tile
            int cnt = relics.Count;
            levelDown(cnt);
            removeRelic();
        }
        else
        {
            int relicsSize = relics.Count;
            int candidateTilesLength = tiles.Count;

            Random r = GameLogic.rand;
            int extra = 0;
            Dictionary<Tile, int> scatterMap = new Dictionary<Tile, int>();
            for (int i = 0; i < relicsSize; i++)
            {
                int ind = r.Next(0, candidateTilesLength);
                if (scatterMap.ContainsKey(tiles[ind]))
                {
                    int oldVal = scatterMap[tiles[ind]];
                    oldVal++;
                    scatterMap[tiles[ind]] = oldVal;
                }
                else
                {
                    scatterMap.Add(tiles[ind], 1);
                }
            }

            // Hands out relics in list order, rCount to each tile, in the order the map's keys are
            // enumerated.
            int i2 = 0;
            foreach (Tile t in scatterMap.Keys)
            {
                int rCount = scatterMap[t];
                for (int j = 0; j < rCount; j++)
                {
                    t.addRelic(relics[i2], this);
                    i2++;
                }
            }

            //clear out from the unit on what you're scattering from dropping from one tile

            int cnt = relics.Count;
            levelDown(cnt);
            removeRelic();
        }
    }

    /// <summary>
    /// With randomDamage on, a roll of 0..99 picks minRandDamage below 25, damage from 25 to 74 and
    /// maxRandDamage from 75 up, giving 25%, 50% and 25%. tempDamage is added in every case.
    /// </summary>
    public int getAttackStrength()
    {
        if (GameLogic.randomDamage)
        {
            int val = RNG.Next(0, 100);
            if (val < 25)
            {
                return minRandDamage + tempDamage;
            }
            else if (val >= 25 && val < 75)
            {
                return damage + tempDamage;
            }
            else if (val >= 75)
            {
                return maxRandDamage + tempDamage;
            }
            else
            {
                return damage + tempDamage;
            }
        }
        else
        {
            return damage + tempDamage;
        }
    }

    /// <summary>
    /// Same 25/50/25 roll over the cover damage values, also with tempDamage added.
    /// </summary>
    public int getCoverAttackStrength()
    {
        if (GameLogic.randomDamage)
        {
            int val = RNG.Next(0, 100);
            if (val < 25)
            {
                return minRandCoverDamage + tempDamage;
            }
            else if (val >= 25 && val < 75)
            {
                return coverDamage + tempDamage;
            }
            else if (val >= 75)
            {
                return maxRandCoverDamage + tempDamage;
            }
            else
            {
                return coverDamage + tempDamage;
            }
        }
        else
        {
            return coverDamage + tempDamage;
        }
    }

    public int getSplashRange()
    {
        return splashDamageRange;
    }

    /// <summary>
    /// Same roll over the splash values, without tempDamage.
    /// </summary>
    public int getSplashDamage()
    {
        if (GameLogic.randomDamage)
        {
            int val = RNG.Next(0, 100);
            if (val < 25)
            {
                return minRandSplashDamage;
            }
            else if (val >= 25 && val < 75)
            {
                return splashDamage;
            }
            else if (val >= 75)
            {
                return maxRandSplashDamage;
            }
            else
            {
                return splashDamage;
            }
        }
        else
        {
            return splashDamage;
        }
    }

    /// <summary>
    /// Same roll over the cover splash values, without tempDamage.
    /// </summary>
    public int getCoverSplashDamage()
    {
        if (GameLogic.randomDamage)
        {
            int val = RNG.Next(0, 100);
            if (val < 25)
            {
                return minRandCoverSplashDamage;
            }
            else if (val >= 25 && val < 75)
            {
                return coverSplashDamage;
            }
            else if (val >= 75)
            {
                return maxRandCoverSplashDamage;
            }
            else
            {
                return coverSplashDamage;
            }
        }
        else
        {
            return coverSplashDamage;
        }
    }

    public bool didPerformAction()
    {
        return actionPerformed;
    }

    public int getPlayerID()
    {
        return playerID;
    }

    public string getUnitType()
    {
        return unitType;
    }

    public void markAsActionPerformed()
    {
        actionPerformed = true;
    }

    public bool isDead()
    {
        return hitPoint <= 0;
    }

    /// <summary>
    /// Done only when the subclass reports no movement left and the unit has attacked.
    /// </summary>
    public bool isUnitDone()
    {
        if (getAvailableMovementRange() <= 0 && this.attacked)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Destroys both visuals; the path LineRenderer goes with unitAsset because it is one of its
    /// components.
    /// </summary>
    public void delete()
    {
        GameObject.Destroy(unitAsset);
        GameObject.Destroy(topViewIcon);
    }

    public void playWalkingSFX(AudioClip walkingAudio)
    {
        audioSource.clip = walkingAudio;
        audioSource.Play();
    }

    public Vector3 getWorldPos()
    {
        return unitAsset.transform.position;
    }

    /// <summary>
    /// Compares playerID only, so a unit counts as its own ally.
    /// </summary>
    public bool isAllyWith(Unit unit)
    {
        return (unit.playerID == playerID);
    }

    public void togglePathLine(bool mode)
    {
        lineToWayPoint.enabled = mode;
    }

    public int getHP()
    {
        return hitPoint;
    }

    /// <summary>
    /// Dead units stay hidden in both camera modes.
    /// </summary>
    public void toggleTopViewMode(bool mode)
    {
        if (hitPoint <= 0)
        {
            this.unitAsset.SetActive(false);
            topViewIcon.SetActive(false);
        }
        else
        {
            if (mode)
            {
                this.unitAsset.SetActive(false);
                topViewIcon.SetActive(true);
            }
            else
            {
                this.unitAsset.SetActive(true);
                topViewIcon.SetActive(false);
            }
        }
    }

    public int getMaxRelicCount()
    {
        return MAX_RELIC_COUNT;
    }

    /// <summary>
    /// Looks only at relicCount; the canGiveRelic field set by UpdateCanGiveRelic is not read here.
    /// </summary>
    public bool CanGiveRelic()
    {
        return relicCount > 0;
    }

    public bool CanTradeRelic()
    {
        return !relicTraded;
    }

    /// <summary>
    /// Sets canGiveRelic to true at the first nearby tile that has a unit, no cover and a path of
    /// at most one point within the available movement, and to false when none qualifies. Nearby
    /// tiles are the colliders within one tile size of this tile's centre, and each collider's
    /// object name must parse as a tile map position.
    /// </summary>
    public void UpdateCanGiveRelic()
    {
        Tile standingTile = this.standingTile;
        float tileHeight = standingTile.getTileSize();
        Vector3 standingTileWorldPos = standingTile.getWorldPos();

        Collider[] colliders = Physics.OverlapSphere(standingTileWorldPos, tileHeight * 1f);
        foreach (Collider c in colliders)
        {
            /* Ignore the self-tile */
            if (c.gameObject != standingTile.tileAsset)
            {
                Vector2 tileMapPos = TileMap.tileObjectNameToMapPos(c.gameObject.name);
                Tile potentialCandidate = TileMap.GetTileAt((int)tileMapPos.x, (int)tileMapPos.y);

                /* Can't give relic to a unit out of movement range */
                List<Vector2> potentialPath = new List<Vector2>();
                AStarPathFinder.findPath(this.standingTile.getMapPos(), potentialCandidate.getMapPos(), ref potentialPath, this.getAvailableMovementRange());

                // A path of at most one point counts as empty: one step to the candidate, or none
                // where its tile cannot be entered.
                bool pathIsEmpty = (potentialPath.Count <= 1);
                if (pathIsEmpty && !potentialCandidate.hasCover() && (potentialCandidate.isUnitStanding()))
                {
                    canGiveRelic = true;
                    return;
                }
            }
        }

        this.canGiveRelic = false;
        return;
    }

    public void UpdateStatsPortrait()
    {
        this.unitStatsSection.UpdateHeadshot("used");
    }

    public int getRelicGiveTradeRange()
    {
        return this.relicGiveRange;
    }

    public bool canAttackAlly()
    {
        return friendlyFire;
    }

    public int getArmorPenetration()
    {
        return this.armorPenetration;
    }

    public bool isHero()
    {
        return hero;
    }

    public bool isWounded()
    {
        return wounded;
    }

    public HERO_PASSIVE getHeroPassive()
    {
        return heroPassiveType;
    }

    public string getFaction()
    {
        return factionName;
    }

    /// <summary>
    /// With onlyThisTurn it raises tempMovementRange, which deactivateUnit clears, and if the base
    /// range was already used up it clears actionPerformed so the unit counts as able to act again.
    /// Otherwise movementRange grows for good.
    /// </summary>
    public void giveMovementPoint(int movementPoint, bool onlyThisTurn)
    {
        if (onlyThisTurn)
        {
            tempMovementRange += 2;


            if (totalMoved >= movementRange)
            {
                if (actionPerformed == true)
                {
                    actionPerformed = false;
                }

            }

        }
        else
        {
            movementRange += 2;
        }
    }

    /// <summary>
    /// With onlyThisTurn the bonus goes to tempDamage, which deactivateUnit clears; otherwise
    /// damage grows for good.
    /// </summary>
    public void giveDamagePoint(int damage, bool onlyThisTurn)
    {
        if (onlyThisTurn)
        {
            tempDamage += damage;
        }
        else
        {
            this.damage += damage;
        }
    }

    /// <summary>
    /// reset replaces the direction bonus and otherwise adds to it; deactivateUnit clears it either
    /// way.
    /// </summary>
    public void giveDirectionDamagePoint(int damage, bool reset)
    {
        if (reset)
        {
            tempDirectionDamage = damage;
        }
        else
        {
            tempDirectionDamage += damage;
        }
    }

    public int getDirectionDamage()
    {
        return tempDirectionDamage;
    }

    /// <summary>
    /// With reset it sets this turn's tempArmorPenetration, read by getDirectionalArmorPen; without
    /// reset it adds to the permanent armorPenetration instead.
    /// </summary>
    public void giveArmorPenetration(int ap, bool reset)
    {
        if (reset)
        {
            tempArmorPenetration = ap;
        }
        else
        {
            this.armorPenetration += ap;
        }
    }

    public int getDirectionalArmorPen()
    {
        return tempArmorPenetration;
    }

    public void markAsRelicTraded()
    {
        this.relicTraded = true;
    }

    /// <summary>
    /// Adds a sleeping symbol under the stats panel, named from unitType and playerID so that
    /// ResetAsActive can find it by that name.
    /// </summary>
    public void DisplayAsInactive()
    {
        GameObject zzzSymbol = GameObject.Instantiate(Resources.Load<Transform>("Unit/SleepingSymbol")).gameObject;
        zzzSymbol.name = unitType + this.playerID.ToString() + "SleepingSymbol";
        zzzSymbol.transform.SetParent(unitStatsSection.transform);
        zzzSymbol.transform.localPosition = new Vector3(-20, 15, 0);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a symbol under an inactive panel is not
    /// found and stays.
    /// </summary>
    public void ResetAsActive()
    {
        GameObject zzzSymbol = GameObject.Find(unitType + this.playerID.ToString() + "SleepingSymbol");
        if (zzzSymbol != null)
        {
            GameObject.Destroy(zzzSymbol);
        }
    }

    public float getSpeed()
    {
        return speed;
    }

    /// <summary>
    /// Faces the attack from src toward dest through getDirection, camera offset included.
    /// </summary>
    public void playAttackAnimation(Tile src, Tile dest)
    {
        animator.SetTrigger("attack");

        int dir = getDirection(src.getWorldPos(), dest.getWorldPos());
        Debug.Log("Set attack dir = " + dir);
        animator.SetInteger("direction", dir);
    }
}
