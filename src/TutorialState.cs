/*
 * One step of a tutorial. It collects camera moves, focus markers, dialog lines, UI and input
 * settings, and a list of objectives, all filled through the add and set methods before start
 * runs. While the state is active, game events go to the update methods, and each of these passes
 * the event to the first objective of the matching kind. isDone then combines the objective flags
 * according to the clear type. Dialog lines are handed out one at a time by getNextScript, and
 * canInteractGame blocks play until all have been read. The tile glow switched on in start is
 * switched off only in finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialState  {

    /// <summary>
    /// Tells isDone how to combine objectives. CLEAR_ALL needs every objective done,
    /// CLEAR_AT_LEAST_ONE needs any one, and CLEAR_IN_ORDER, as coded, needs every objective done
    /// and at least one objective present.
    /// </summary>
    public enum OBJECTIVE_CLEAR_TYPE
    {
        CLEAR_ALL,
        CLEAR_AT_LEAST_ONE,
        CLEAR_IN_ORDER
    }

    // current state variables 
    private OBJECTIVE_CLEAR_TYPE objectiveType;

    /// <summary>
    /// Only the first AI in this list is ever read, through getAI; hasAI, needAiToWait and
    /// finishMoveAI all go through it.
    /// </summary>
    private List<AI> AIList;
    private List<Objective> objectiveList;
    /// <summary>
    /// Stays null until initScript runs. hasScript treats null as "no dialog", while hasNextScript
    /// and getNextScript dereference the list directly.
    /// </summary>
    private List<string> scripts;

    /// <summary>
    /// These four sets start as null, meaning nothing is interactable or highlighted. The add
    /// methods store the caller's set reference, so later changes made by the caller are seen here.
    /// </summary>
    private HashSet<string> interactableUnits;
    private HashSet<Vector2> tileHighlights;
    private HashSet<string> interactableAreas;
    private HashSet<Vector2> interactableTiles;

    private string stateName;

    /// <summary>
    /// Run once each time start is called, in insertion order.
    /// </summary>
    private List<CameraAction> cameraActions;

    /// <summary>
    /// focusArrow and focusTarget decide whether start displays the marker at the stored position.
    /// The heights, target names and clear flags are only stored here and read back through the
    /// getters.
    /// </summary>
    private bool focusArrow;
    private Vector3 focusArrowPos;
    private bool clearFocusArrowOnEnd;
    private float focusArrowY;
    private string focusArrowTargetName;
    private bool focusArrowRunTime;

    private bool focusTarget;
    private Vector3 focusTargetPos;
    private bool clearFocusTargetOnEnd;
    private float focusTargetY;
    private string focusTargetTargetName;



    /// <summary>
    /// Index of the next dialog line to hand out. start resets it to zero, so starting the same
    /// state again replays its dialog from the first line.
    /// </summary>
    private int scriptIndex;

    private bool clearDialogBox;

    private bool waitInputAtEnd;

    private bool interactionAllowed;

    private bool forceToEndTurn;

    /// <summary>
    /// Keyed by Unity KeyCode and filled by addAllowedInput. Dictionary.Add throws on a key that is
    /// already present, so the same key cannot be registered twice.
    /// </summary>
    private Dictionary<KeyCode, bool> allowedInputs;

    /// <summary>
    /// Maps a button name to its interactable flag; start applies only the names present in
    /// TutorialModule.uiButtons.
    /// </summary>
    private Dictionary<string, bool> uiButtonInteraction;

    private Dictionary<string, bool> uiObjectEnable;

    /// <summary>
    /// Every collection except scripts and the four interaction sets starts empty, so start can
    /// loop over them without null checks. objectiveType keeps its default, CLEAR_ALL, until
    /// setObjectiveType is called.
    /// </summary>
    public TutorialState (string stateName) {
        this.stateName = stateName;

        scriptIndex = 0;
        
        cameraActions = new List<CameraAction>();

        objectiveList = new List<Objective>();
        AIList = new List<AI>();
        scripts = null;

        clearDialogBox = false;
        waitInputAtEnd = false;
        clearFocusArrowOnEnd = false;

        interactionAllowed = false;

        interactableUnits = null;
        tileHighlights = null;
        interactableAreas = null;
        interactableTiles = null;

        forceToEndTurn = false;

        allowedInputs = new Dictionary<KeyCode, bool>();

        uiButtonInteraction = new Dictionary<string, bool>();

        uiObjectEnable = new Dictionary<string, bool>();
    }


    public void initScript(List<string> scripts)
    {
        this.scripts = scripts;
    }

    public void addCameraAction (CameraAction action) {
        cameraActions.Add(action);
    }

    /// <summary>
    /// Replaces the flag rather than adding to anything; the value is read back through
    /// needToEndTurn.
    /// </summary>
    public void addForceEndTurn(bool forceToEndTurn)
    {
        this.forceToEndTurn = forceToEndTurn;
    }

    /// <summary>
    /// runTime is what needFocusTargetOnRunTime returns, and calling this again overwrites every
    /// earlier arrow setting.
    /// </summary>
    public void addFocusArrow(Vector3 position, bool clearOnEnd, string focusArrowTargetName, float y, bool runTime) {
        focusArrowPos = position;
        focusArrow = true;
        clearFocusArrowOnEnd = clearOnEnd;
        focusArrowY = y;
        this.focusArrowTargetName = focusArrowTargetName;
        focusArrowRunTime = runTime;
    }

    /// <summary>
    /// Takes no runtime flag, unlike addFocusArrow; once this is called, start shows the target at
    /// position.
    /// </summary>
    public void addFocusTarget(Vector3 position, bool clearOnEnd, string focusTargetTargetName, float y)
    {
        focusTargetPos = position;
        focusTarget = true;
        clearFocusTargetOnEnd = clearOnEnd;
        focusTargetY = y;
        this.focusTargetTargetName = focusTargetTargetName;
    }

    /// <summary>
    /// Insertion order matters: the CLEAR_IN_ORDER check, getFirstUnfinishedObjective and every
    /// first-match update method walk the list in this order.
    /// </summary>
    public void addObjective (Objective objective) {
        objectiveList.Add(objective);
    }


    public void setInteraction(bool interactionAllowed)
    {
        this.interactionAllowed = interactionAllowed;
    }

    public void addInteractableUnitNames(HashSet<string> unitNames)
    {
        interactableUnits = unitNames;
    }

    public void addTileHighlights(HashSet<Vector2> tiles)
    {
        tileHighlights = tiles;
    }

    public void addInteractableAreaNames(HashSet<string> areaNames)
    {
        interactableAreas = areaNames;
    }

    public void addInteractableTilePoses(HashSet<Vector2> tilePoses)
    {
        interactableTiles = tilePoses;
    }

    public void setUIButtonSetting(Dictionary<string, bool> buttonInteractableSetting)
    {
        uiButtonInteraction = buttonInteractableSetting;
    }

    public void setUIObjectSetting(Dictionary<string, bool> uiObjectEnableSetting)
    {
        uiObjectEnable = uiObjectEnableSetting;
    }
    
    /// <summary>
    /// Converts configuration names into KeyCode entries. Enum.Parse is case-sensitive and only the
    /// first letter is uppercased, so "space" becomes "Space" and parses, while "leftshift" becomes
    /// "Leftshift" and throws. An empty name throws at index zero.
    /// </summary>
    public void addAllowedInput(Dictionary<string, bool> mouse , Dictionary<string, bool> keyboard)
    {
        if (keyboard != null) {
            foreach (string keyCodeString in keyboard.Keys) {
              
                // Convert to be the same with unity protocol
                string posProtocol = keyCodeString;
                posProtocol = posProtocol[0].ToString().ToUpper() + posProtocol.Substring(1);
               
                KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), posProtocol);
                bool allow = keyboard[keyCodeString];

                // "a" and "A" both become KeyCode.A, so listing both, or calling this twice with
                // the same key, makes Add throw.
                allowedInputs.Add(key, allow);
            }
        }

        // Mouse names are matched case-insensitively: left, right and middle become Mouse0, Mouse1
        // and Mouse2. Any other name is skipped without an error.
        if (mouse != null) {
            foreach (string mouseButtonString in mouse.Keys) {
                string posProtocol = null;
                if (mouseButtonString.ToLower() == "left") {
                    posProtocol = "Mouse0";
                }
                else if (mouseButtonString.ToLower() == "right") {
                    posProtocol = "Mouse1";
                }
                else if (mouseButtonString.ToLower() == "middle") {
                    posProtocol = "Mouse2";
                }
                else {
                    continue;
                }

                KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), posProtocol);
                bool allow = mouse[mouseButtonString];

                allowedInputs.Add(key, allow);
        
            }
        }
       
    }

    public void addAI (AI clickAI) {
        AIList.Add(clickAI);
    }


    /// <summary>
    /// Returns the stored dictionary itself, so callers see this state's settings directly and any
    /// change they make affects the state.
    /// </summary>
    public Dictionary<KeyCode, bool> getAllowedInput(){
        return allowedInputs;

    }

    public void clearDialogBoxOnEnd () {
        clearDialogBox = true;    
    }

    // ================================= State Functions ==================================

    public void start () {

        // Rewinding here makes a restarted state play its dialog again from the beginning.
        scriptIndex = 0;

        if (cameraActions != null) {
            foreach (CameraAction actionScript in cameraActions) {
                actionScript.run();
            }
        }
        

        // Only the stored positions are used here; heights and target names stay for callers,
        // through the getters.
        if (focusArrow) {
            TutorialScene.displayFocusArrow(focusArrowPos);
        }

        if (focusTarget) {
            TutorialScene.displayFocusTarget(focusTargetPos);
        }


        // Set UI Button interaction
        if (uiButtonInteraction.Count > 0) {
            // Names with no entry in TutorialModule.uiButtons are skipped, so a button name that
            // is not registered is ignored quietly.
            foreach (string buttonName in uiButtonInteraction.Keys) {
                if (TutorialModule.uiButtons.ContainsKey(buttonName)) {
                    bool enable = uiButtonInteraction[buttonName];
                    (TutorialModule.uiButtons[buttonName].GetComponent<UnityEngine.UI.Button>()).interactable = enable;
                }
            }
        }

        if (uiObjectEnable.Count > 0) {
            foreach (string uiObjectName in uiObjectEnable.Keys) {
                // Switches whole GameObjects on or off, whereas the button loop above only changes
                // whether a button can be pressed.
                if (TutorialModule.uiObjects.ContainsKey(uiObjectName)) {
                    bool enable = uiObjectEnable[uiObjectName];
                    TutorialModule.uiObjects[uiObjectName].SetActive(enable);
                }
            }
        }


        // If the is tile highlight add glow effect to these tiles
        if (tileHighlights != null && tileHighlights.Count > 0) {
            // The glow stays on until finish walks the same set; if addTileHighlights swaps the
            // set between start and finish, the tiles of the old set keep glowing.
            foreach (Vector2 tilePos in tileHighlights) {
                Tile currentTile = TileMap.GetTileAt(tilePos); 
                currentTile.toggleGlow(true);
            }
        }

    }

    /// <summary>
    /// Undoes only the tile glow; clearing focus markers and the dialog box is left to callers, who
    /// read the needToClear flags.
    /// </summary>
    public void finish () {
        // If the is tile highlight add remvoe glow effect to these tiles
        if (tileHighlights != null && tileHighlights.Count > 0) {
            foreach (Vector2 tilePos in tileHighlights) {
                Tile currentTile = TileMap.GetTileAt(tilePos);
                currentTile.toggleGlow(false);
            }
        }
    }

    public float getFocusArrowHeight () {
        return focusArrowY;
    }

    public float getFocusTargetHeight()
    {
        return focusTargetY;
    }

    public bool needToClearFocusArrow () {
        return clearFocusArrowOnEnd;
    }

    public bool needToClearFocusTarget()
    {
        return clearFocusTargetOnEnd;
    }

    public bool needToClearDialogBox () {
        return clearDialogBox;
    }

    /// <summary>
    /// Uses the first AI's own wait flag; a state without any AI never waits.
    /// </summary>
    public bool needAiToWait () {
        if (hasAI()) {
            return getAI().needToWaitTillEnd();
        }
        
        return false;
    }

    // =============================Scripts=============================================

    public bool hasScript () {
        return (scripts != null);
    }

    /// <summary>
    /// Returns each line once and then null: with three lines, the fourth call returns null. Needs
    /// initScript to have run, because scripts is read without a null check.
    /// </summary>
    public string getNextScript () {
        if (scriptIndex >= scripts.Count) {
            return null;
        }
        else {
            string script = scripts[scriptIndex];
            scriptIndex += 1;
            return script;
        }
    }

    /// <summary>
    /// Also reads scripts without a null check, so callers test hasScript first, as canInteractGame
    /// does.
    /// </summary>
    public bool hasNextScript () {
        return (scriptIndex < scripts.Count);
    }


    // =============================Objectives===================================
    public void setObjectiveType (string type) {
        // Throws on any text that is not an exact member name; "CLEAR_ALL" parses, but "clear_all"
        // does not.
        this.objectiveType = (OBJECTIVE_CLEAR_TYPE) System.Enum.Parse(typeof(OBJECTIVE_CLEAR_TYPE), type);
    }

    public bool hasObjectives() {
        return (objectiveList.Count != 0);
    }


    public OBJECTIVE_CLEAR_TYPE getObjectiveType () {
        return objectiveType;
    }

    // Check if this objective is done
    // Used by tutorial module
    public bool isDone () {
        
        // Result to check if all objectives of this state are done
        if (objectiveType == OBJECTIVE_CLEAR_TYPE.CLEAR_ALL) {
            
            // An empty objective list passes: the loop never runs and this branch returns true.
            foreach (Objective objective in objectiveList) {

                // If one of the objective is not done, then return false
                if (!objective.isDone()) {
                    return false;
                }

            }

            // All objective are done 
            return true;
        }
        else if (objectiveType == OBJECTIVE_CLEAR_TYPE.CLEAR_AT_LEAST_ONE) {
            // Returns on the first objective found done; an empty list gives false.
            foreach(Objective objective in objectiveList) {
                if(objective.isDone()) {
                    // Found at least one objective is finished.
                    return true;
                }
            }

            return false;
        }
        else if (objectiveType == OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER) {

            // Records whether any objective is done and whether any is not. The result is true
            // only for a non-empty list with every objective done, and the order in which they
            // were completed is not checked here: [done, not done] and [not done, done] both give
            // false.
            bool foundOneNotFinished = false;
            bool foundOneFinished    = false;
            foreach (Objective objective in objectiveList) {
                // if the objective is done 
                // mark foundOneFinishedFlag
                if (objective.isDone() == true) {
                    foundOneFinished = true;
                }    
                else {
                    // not done
                    foundOneNotFinished = true;
                }    
            }

            if (foundOneFinished == true) {
                if (foundOneNotFinished == false) {
                    return true;
                }
                else {
                    return false;
                }
            }

           return false;
        }

        // Default: all objective
        return true;
    }

    /// <summary>
    /// Sets the flag that needInputToEnd reports; nothing in this class clears it again.
    /// </summary>
    public void holdStateAtEndOfScript () {
        this.waitInputAtEnd = true;
    }

    public bool needInputToEnd () {
        return waitInputAtEnd;
    }

    /// <summary>
    /// Walks the list in insertion order, so it gives the earliest pending objective, or null when
    /// all are done or the list is empty.
    /// </summary>
    public Objective getFirstUnfinishedObjective () {
        foreach(Objective objective in objectiveList) {
            if (!objective.isDone()) {
                return objective;
            }
        }

        return null;
    }


    // Update from tutorial module
    // Update event on objective all listed here
    public bool updateClickUnitOnTargetInput(string unitName) {
        // Only the first ClickUnitOnTarget in the list is checked, and its result is returned at
        // once. Any later objective of the same kind never sees the event. The other single-kind
        // update methods below follow this same first-match pattern.
        foreach ( Objective objective in objectiveList) {

            if (objective is ClickUnitOnTarget) {
                ClickUnitOnTarget clickUnitObj = (objective as ClickUnitOnTarget);
                return clickUnitObj.checkTarget(unitName);
            }
        }

        return false;
    }

    public bool updateRelicTrade(string onTarget, string with)
    {
        foreach (Objective objective in objectiveList) {

            if (objective is TradeRelic) {
                TradeRelic tradeRelicObj = (objective as TradeRelic);
                return tradeRelicObj.checkRelicTrade(onTarget, with);
            }
        }

        return false;
    }

    public bool updateDoubleClickUnitOnTarget(string unitName)
    {
        foreach (Objective objective in objectiveList) {

            if (objective is DoubleClickOnTarget) {
                DoubleClickOnTarget doubleClickUnitObj = (objective as DoubleClickOnTarget);
                return doubleClickUnitObj.checkTarget(unitName);
            }
        }

        return false;
    }

    public bool updateClickTileInput(Tile currentTile) {

        // Whichever ClickTileOnArea or ClickTileOnPos comes first in the list handles the click,
        // and the method returns from inside the loop.
        foreach(Objective objective in objectiveList) {
            if (objective is ClickTileOnArea) {

                ClickTileOnArea clickAreaObj = (objective as ClickTileOnArea);

                Vector2 clickMapPos = currentTile.getMapPos();


                ClickTileOnArea.AREA_TYPE type = clickAreaObj.getType();

                // Only UNMOVABLE_TILES maps to a tile set. Every other area kind gets null, so
                // such an objective is set to not done on each click.
                HashSet<Vector2> mapList = getAreaPosList(type);

                if (mapList != null && mapList.Contains(clickMapPos)) {
                    clickAreaObj.setDone(true);
                    return true;
                }
                else {
                    clickAreaObj.setDone(false);
                    return false;
                }
                
            }
            else if (objective is ClickTileOnPos) {
                ClickTileOnPos clickTileObj = (objective as ClickTileOnPos);
                Vector2 clickMapPos = currentTile.getMapPos();

                return clickTileObj.checkClick(clickMapPos);

            }
        }

        return false;
    }

    public bool updateKeyboardInput(KeyCode unityKey) {
        foreach(Objective objective in objectiveList) {
            if (objective is KeyboardInput) {
                KeyboardInput keyInputObj = (objective as KeyboardInput);
                return keyInputObj.checkKey(unityKey);
            }
        }

        return false;
    }

    public bool updateMoveUnit(Vector2 mapPos) {
        foreach(Objective objective in objectiveList) {
            if (objective is MoveUnit) {
                MoveUnit moveUnitObj = (objective as MoveUnit);
                return moveUnitObj.checkPos(mapPos);
            }
        }

        return false;
    }

    public bool updateAttackUnit(string attackerName, string receiver) {
        foreach(Objective objective in objectiveList) {
            if (objective is AttackUnit) {
                AttackUnit attackObj = (objective as AttackUnit);
                return attackObj.checkAttack(attackerName, receiver);
            }
        }

        return false;
    } 

    public bool updateAttackWall(string attackerName, Vector2 wallPos) {
        foreach(Objective objective in objectiveList) {
            if (objective is AttackWall) {
                AttackWall attackObj = (objective as AttackWall);
                return attackObj.checkWallAttack(wallPos, attackerName);
            }
        }

        return false;
    }

    public bool updateClickUI(string buttonName) {
        foreach (Objective objective in objectiveList) {
            if (objective is ClickUI) {
                ClickUI clickUIObj = objective as ClickUI;
                return clickUIObj.checkUIClick(buttonName);
            }
        }

        return false;
    }


    public bool updateKeyInputDuration(string key, float time) {
        foreach (Objective objective in objectiveList) {
            if (objective is KeyInputDuration) {
                KeyInputDuration keyInputObj = objective as KeyInputDuration;
                // key is compared with the stored lowercase key as given, without lowering it. "W"
                // does not reach an objective built with "w", and a non-matching KeyInputDuration
                // lets the loop go on to later ones.
                if (keyInputObj.getKey() == key) {
                    return keyInputObj.checkKeyPress(key, time);
                }
            }
        }

        return false;
    }

    public bool updateKeyInputCount(string key) {
        foreach (Objective objective in objectiveList) {
            if (objective is KeyInputCount) {
                KeyInputCount keyInputObj = objective as KeyInputCount;
                // Key matching works as in updateKeyInputDuration: the first KeyInputCount whose
                // stored key equals key exactly receives the press.
                if (keyInputObj.getKey() == key) {
                    return keyInputObj.checkKeyPress(key);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Advances every Delay objective, not just the first. Each call adds one frame's
    /// Time.deltaTime, so two calls in the same frame count that frame twice.
    /// </summary>
    public void updateDelayObjective() {
        foreach (Objective objective in objectiveList) {
            if (objective is Delay) {
                Delay delayObj = objective as Delay;
                delayObj.checkTime();
            }
        }

    }

    //======================Variables allows interaction====================



    public bool canInteractGame() {
        // Blocks play while dialog lines remain. A state with no script, or one whose lines have
        // all been read, allows interaction.
        if (hasScript()) {
            if (hasNextScript()) {
                return false;
            }
            else {
                return true;
            }
        }

        return true;

    }

    /// <summary>
    /// A null set means that no unit is interactable, not that every unit is.
    /// </summary>
    public bool isThisUnitInteractable(string unitName) {
        if (interactableUnits == null) {
            return false;
        }

        return interactableUnits.Contains(unitName);
    }

    public bool isThisTileInteractable(Vector2 mapPos)
    {
        // Named areas are checked first. Each name is parsed into an AREA_TYPE, so a name that is
        // not a member throws, and every area kind other than UNMOVABLE_TILES adds no tiles.
        if (interactableAreas != null && interactableAreas.Count > 0) {
            foreach (string areaName in interactableAreas) {
                HashSet<Vector2> mapList = getAreaPosList(areaName);

                if (mapList != null && mapList.Contains(mapPos)) {
                    return true;
                }
            }
        }

        // Falls back to the explicit tile positions; with neither areas nor tiles set, no tile is
        // interactable.
        if (interactableTiles == null) {
            return false;
        }


        if (interactableTiles.Contains(mapPos)) {
            return true;
        }

        return false;
    }


    /// <summary>
    /// The parse is case-sensitive: "UNMOVABLE_TILES" resolves, while "unmovable_tiles" throws.
    /// </summary>
    private static HashSet<Vector2> getAreaPosList(string areaName) {
        // Convert string to ENUM
        ClickTileOnArea.AREA_TYPE type = (ClickTileOnArea.AREA_TYPE)System.Enum.Parse(typeof(ClickTileOnArea.AREA_TYPE), areaName);

        return getAreaPosList(type);
        
    }

    /// <summary>
    /// Hands out TileMap's set as returned; the callers in this class only test it with Contains.
    /// </summary>
    private static HashSet<Vector2> getAreaPosList(ClickTileOnArea.AREA_TYPE type) {
        if (type == ClickTileOnArea.AREA_TYPE.UNMOVABLE_TILES) {
            return TileMap.getUnmovableTiles();
        }
        // If we want to add more lists for determiting isClickable() true, append the file here
        else {
            return null;
        }
    }

    //=========================================================================================
   

    // ================================ AI setting ============================

    public bool hasAI() {
        return (AIList.Count > 0);
    }

    /// <summary>
    /// With an empty list this throws ArgumentOutOfRangeException, so callers guard it with hasAI.
    /// </summary>
    public AI getAI () {
        return AIList[0];
    }

    // Move AI need to call this when obj and ai end.
    public void finishMoveAI() {
        // Finishes the first AI only when it is a MoveUnitAI; any other kind of AI is left
        // untouched.
        if (hasAI()) {
            AI ai = getAI();
            if (ai is MoveUnitAI) {
                ai.finishAI();
            }
        }
    }

    public bool needToEndTurn()
    {
        return forceToEndTurn;
    }


    public string getFocusArrowTargetUnit() {
        return focusArrowTargetName;
    }

    /// <summary>
    /// Returns the runtime flag passed to addFocusArrow; focus targets store no runtime flag of
    /// their own.
    /// </summary>
    public bool needFocusTargetOnRunTime() {
        return focusArrowRunTime;
    }

    public string getFocusTargetTargetUnit() {
        return focusTargetTargetName;
    }

    /// <summary>
    /// Marks every waiting MoveUnit as finished, which sets done to true.
    /// </summary>
    public void markWaitingMoveUnitsFinished() {
        // Each waiting MoveUnit also has its wait cleared, so a later needToWaitMoveObj returns
        // false for it.
        foreach (Objective objective in objectiveList) {
            if (objective is MoveUnit) {
                MoveUnit moveObj = objective as MoveUnit;
                if (moveObj.needToWaitTillEnd()) {
                    moveObj.markAsFinished();
                }
            }
        }
    }

    /// <summary>
    /// Answers from the first MoveUnit only: with two MoveUnits where only the second waits, this
    /// returns false.
    /// </summary>
    public bool needToWaitMoveObj() {
        foreach (Objective objective in objectiveList) {
            if (objective is MoveUnit) {
                return objective.needToWaitTillEnd();
            }
        }

        return false;
    }

    /// <summary>
    /// True as soon as any Delay objective exists, whether or not its time has run out.
    /// </summary>
    public bool hasDelay() {
        foreach (Objective objective in objectiveList) {
            if (objective is Delay) {
                return true;
            }
        }     

        return false;       
    }

}
