/*
 * Builds a tutorial from a key-value data tree and then runs it one state at a time. The
 * constructor finds named UI buttons and objects in the scene and stores them in two static maps,
 * wiring each button's click to TutorialScene.OnButtonClick. It then reads every entry under
 * fileName + ".state" into a TutorialState: dialog, input rules, interaction limits, tile
 * highlights, camera moves, focus markers, objectives, UI settings, AI actions and an end-turn
 * flag. At run time the caller advances with next(), which moves currentStateIndex, merges the new
 * state's key rules into allowedInput and starts that state; almost every other member forwards to
 * the state at that index. The update methods send a player action either to the first unfinished
 * objective, when the state clears in order, or to the state as a whole otherwise, and report
 * whether it cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;


/// <summary>
/// Nearly every public member indexes stateList with currentStateIndex, so callers may use them
/// only after next() has returned false at least once, and not after it has returned true.
/// </summary>
public class TutorialModule 
{
    /// <summary>
    /// Holds the states in the order getKeySet returned their names, and next() walks it from front
    /// to back. It is filled once in the constructor and never changed afterwards.
    /// </summary>
    private List<TutorialState> stateList;
    /// <summary>
    /// -1 means no state has started yet. next() raises it to 0 for the first state, and it equals
    /// stateList.Count once the tutorial has run past its last state.
    /// </summary>
    int currentStateIndex = -1;
    string fileName;
	/// <summary>
	/// These are static, so one pair of maps is shared by all instances and by outside code. Each
	/// constructor call replaces both maps, dropping any entries from an earlier module.
	/// </summary>
	public static Dictionary<string, GameObject> uiButtons;
    public static Dictionary<string, GameObject> uiObjects;

    /// <summary>
    /// Keys the player may press right now. The set accumulates across states: each state only adds
    /// or removes the keys it lists, so a key enabled earlier stays enabled until a later state
    /// turns it off.
    /// </summary>
    HashSet<KeyCode> allowedInput = new HashSet<KeyCode>();
    /// <summary>
    /// Set by any state that has a .next entry. When several states have one, the last state read
    /// wins. Null means no follow-up tutorial.
    /// </summary>
    string nextTutorialName;

    /// <summary>
    /// Stays null when the scene has no object named NetworkManager or that object has no
    /// NetManager component. The dialog placeholder naming then falls back as described below.
    /// </summary>
    NetManager netManObj;

    /// <summary>
    /// Everything is read eagerly. Tile coordinates are turned into world positions and unit names
    /// into positions here, at load time. A unit that can't be found at this point gets no camera
    /// move or focus marker. Missing optional keys just skip a feature. A malformed tile string or
    /// an unknown enum name throws and stops construction.
    /// </summary>
    public TutorialModule(string fileName, ref SimpleDataTree data)
    {
        uiButtons = new Dictionary<string, GameObject> ();
        uiObjects = new Dictionary<string, GameObject> ();

        //setup ui button
        List<string> usingButtons = new List<string>(data.getStringList(fileName + ".usingUIButton"));
        // Names are resolved with GameObject.Find, which only finds active objects. A name with no
        // match is skipped silently, and the ContainsKey check means a name listed twice is
        // registered only once.
        foreach (string uiButtonName in usingButtons){
            GameObject foundButton = GameObject.Find(uiButtonName);
            if (foundButton != null){
                string buttonName = foundButton.name;
                if (usingButtons.Contains(buttonName)){
                    if (!uiButtons.ContainsKey(buttonName)){
                        // foundButton is declared inside the loop body, so each lambda captures
                        // its own button and reports that button's name when it is clicked.
                        foundButton.transform.GetComponent<Button>().onClick.AddListener(() => TutorialScene.OnButtonClick(foundButton.name));
                        uiButtons.Add(buttonName, foundButton);
                    }
                }
            }
        }

        // Uses the same lookup and de-duplication as the buttons, but attaches no listener. The
        // objects are only stored by name in uiObjects.
        List<string> usingObjects = new List<string> (data.getStringList (fileName + ".usingUIObject"));
        foreach (string uiObject in usingObjects) {
            GameObject foundObject = GameObject.Find (uiObject);
            if (foundObject != null) {
                string objectName = foundObject.name;
                if (usingObjects.Contains (objectName)) {
                    if (!uiObjects.ContainsKey (objectName)) {
                        uiObjects.Add (objectName, foundObject);
                    }
                }
            }
        }

        // find network manager
        GameObject networkManagerObj = GameObject.Find("NetworkManager");
        if (networkManagerObj != null)
        {
            netManObj = networkManagerObj.GetComponent<NetManager>();
        }

        // set player name and other setting
        string currentPlayerName = "Player";
        int userId = -1;
        int otherUserId = -1;
        // Player id 0 maps to placeholder slot 1, and any other id maps to slot 2. For example,
        // playerId 3 gives userId 2 and otherUserId 1, so %PLAYER2 becomes this player's name and
        // %PLAYER1 becomes Enemy.
        if (netManObj != null)
        {
            currentPlayerName = netManObj.playerName;
            int currentPlayerId = netManObj.playerId;
            if (currentPlayerId == 0)
            {
                userId = 1;
                otherUserId = 2;
            }
            else
            {
                userId = 2;
                otherUserId = 1;
            }
        }
        // With no NetManager both ids stay -1, giving the strings "%PLAYER-1". The networked
        // branch below checks the ids before replacing anything.
        string userIdStr1 = "%PLAYER" + userId;
        string otherUserIdStr2 = "%PLAYER" + otherUserId;

        // read script
        List<string> stateGroup = data.getKeySet(fileName + ".state");
        stateList = new List<TutorialState>();
        
        // Each key under fileName.state becomes one TutorialState. Every section read below is
        // optional and is handled only when its key exists in the data.
        foreach (string currentObjName in stateGroup) //each state
        {
            string m_fileName = fileName + ".state." + currentObjName;
            TutorialState newTSObj = new TutorialState(currentObjName);

            if (data.hasKey(m_fileName + ".script") )
            {
                string[] diagOutcome = data.getStringList(m_fileName + ".script.dialog");

                // In a networked game, the local player's slot gets their name and the other slot
                // reads Enemy. If no NetManager was found, the lines keep their raw placeholders.
                // Offline games use the fixed labels Player 1 and Player 2 for the two slots.
                if (GameLogic.isNetworked)
                {
                    if (userId != -1 && otherUserId != -1)
                    {
                        for (int i = 0; i < diagOutcome.Length; i++)
                        {
                            diagOutcome[i] = diagOutcome[i].Replace(userIdStr1, currentPlayerName);
                            diagOutcome[i] = diagOutcome[i].Replace(otherUserIdStr2, "Enemy");
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < diagOutcome.Length; i++)
                    {
                        diagOutcome[i] = diagOutcome[i].Replace("%PLAYER1", "Player 1");
                        diagOutcome[i] = diagOutcome[i].Replace("%PLAYER2", "Player 2");
                    }
                }

                // The dialog lines are copied into a new list in their stored order, after the
                // placeholders have been replaced in place in the array.
                newTSObj.initScript( new List<string>(diagOutcome) );
                // Both flags are opt-in: a missing key or a false value leaves the state
                // untouched, and only a true value calls the matching setter.
                if (data.hasKey (m_fileName + ".script.needConfirm")) {
					bool needConfirm = data.getBoolean (m_fileName + ".script.needConfirm");
					if (needConfirm)
						newTSObj.holdStateAtEndOfScript ();
				}
                if (data.hasKey (m_fileName + ".script.clearOnEnd")) {
                    bool clearOnEnd = data.getBoolean (m_fileName + ".script.clearOnEnd");
                    if (clearOnEnd)
                        newTSObj.clearDialogBoxOnEnd ();
                }
            }
                
            // Each mouse or keyboard entry maps an input name to true (allow) or false (block). A
            // group with no entries stays null instead of becoming an empty map, and both maps go
            // to the state in one call.
            if (data.hasKey(m_fileName + ".allowInput") ) // allow input
            {
                Dictionary<string, bool> keyboardAllowList = null;
                Dictionary<string, bool> mouseAllowList = null;

                if (data.hasKey(m_fileName + ".allowInput.mouse") )
                {
                    List<string> mouseList = data.getKeySet(m_fileName + ".allowInput.mouse");
                    
                    if (mouseList.Count > 0)
                    {
                        mouseAllowList = new Dictionary<string, bool>();
                        foreach (string mouseEventList in mouseList)
                        {
                            mouseAllowList.Add(mouseEventList, data.getBoolean(m_fileName + ".allowInput.mouse." + mouseEventList));
                        }
                    }
                    
                }

                if (data.hasKey(m_fileName + ".allowInput.keyboard"))
                {
                    List<string> keyboardList = data.getKeySet(m_fileName + ".allowInput.keyboard");

                    if (keyboardList.Count > 0)
                    {
                        keyboardAllowList = new Dictionary<string, bool>();
                        foreach (string keyName in keyboardList)
                        {
                            keyboardAllowList.Add(keyName, data.getBoolean(m_fileName + ".allowInput.keyboard." + keyName));
                        }
                    }
                }

                newTSObj.addAllowedInput(mouseAllowList, keyboardAllowList);

            }

            // The unit and area lists become sets, so repeated names collapse to a single entry.
            if (data.hasKey(m_fileName + ".allowInteraction") ) // allow player to interact target unit
            {
                string allowInter = m_fileName + ".allowInteraction";
                if (data.hasKey(allowInter + ".onUnit"))
                {
                    HashSet<string> interactables = new HashSet<string>(data.getStringList(allowInter + ".onUnit"));
                    newTSObj.addInteractableUnitNames(interactables);
                }

                if (data.hasKey(allowInter + ".onArea"))
                {
                    HashSet<string> interactables = new HashSet<string>(data.getStringList(allowInter + ".onArea"));
                    newTSObj.addInteractableAreaNames(interactables);
                }

                if (data.hasKey(allowInter + ".onTile"))
                {
                    HashSet<string> interactableTilePoses = new HashSet<string>(data.getStringList(allowInter + ".onTile"));
                    HashSet<Vector2> interactableTiles = new HashSet<Vector2>();
                    // Tile strings are parsed by dropping the first and last characters, removing
                    // all spaces and splitting on commas. For example, "(4, 7)" becomes "4,7" and
                    // then Vector2(4, 7). A string without two integers makes Substring or
                    // int.Parse throw.
                    foreach (string pos in interactableTilePoses)
                    {
                        string str = pos;
                        str = str.Substring(1, str.Length - 2);
                        str = str.Replace(" ", System.String.Empty);
                        string[] xz = str.Split(',');
                        int x = int.Parse(xz[0]);
                        int z = int.Parse(xz[1]);
                        interactableTiles.Add(new Vector2(x, z));
                    }
                    newTSObj.addInteractableTilePoses(interactableTiles);
                }
            }

            if (data.hasKey(m_fileName + ".tileHighlight"))
            {
                // Highlight positions use the same bracketed "x, z" text format as interactable
                // tiles and are parsed the same way.
                HashSet<string> highlightTilePoses = new HashSet<string>(data.getStringList(m_fileName + ".tileHighlight"));
                HashSet<Vector2> highlightTiles = new HashSet<Vector2>();
                foreach (string pos in highlightTilePoses)
                {
                    string str = pos;
                    str = str.Substring(1, str.Length - 2);
                    str = str.Replace(" ", System.String.Empty);
                    string[] xz = str.Split(',');
                    int x = int.Parse(xz[0]);
                    int z = int.Parse(xz[1]);
                    highlightTiles.Add(new Vector2(x, z));
                }
                newTSObj.addTileHighlights(highlightTiles);
            }

            // A move by tile position takes precedence over a move onto a named unit, so at most
            // one move action is added. A zoom can be added alongside it, after the move.
            if (data.hasKey(m_fileName + ".mainCamera") ) // mainCamera control
            {
                if (data.hasKey(m_fileName + ".mainCamera.moveTo") )
                {
                    if (data.hasKey(m_fileName + ".mainCamera.moveTo.pos"))
                    {
                        // The tile coordinates are converted to that tile's world position, and
                        // only its x and z go into the camera target.
                        int tilePosX = data.getInt(m_fileName + ".mainCamera.moveTo.pos.x");
                        int tilePosZ = data.getInt(m_fileName + ".mainCamera.moveTo.pos.z");
                        Vector3 posVec = TileMap.GetTileAt(tilePosX, tilePosZ).getWorldPos();
                        CameraMoveTo tCamMove = new CameraMoveTo(new Vector2(posVec.x, posVec.z));
                        newTSObj.addCameraAction(tCamMove);
                    }
                    else
                       if (data.hasKey(m_fileName + ".mainCamera.moveTo.onTarget"))
                    {
                        string unitName = data.getString(m_fileName + ".mainCamera.moveTo.onTarget");
                        Vector3 tileWorldPos = new Vector3();
                        // If the named unit can't be found now, this state gets no camera move at
                        // all.
                        bool foundUnitPos = GameLogic.getUnitWorldPosFromName(unitName, ref tileWorldPos);
                        if (foundUnitPos)
                        {
                            CameraMoveToOnTarget tCamMove = new CameraMoveToOnTarget(unitName, new Vector2(tileWorldPos.x, tileWorldPos.z));
                            newTSObj.addCameraAction(tCamMove);
                        }
                    }
                    
                }

                // Needs both the zoomTo section and its level key. The level is passed through
                // unchanged as a float.
                if (data.hasKey(m_fileName + ".mainCamera.zoomTo") 
                    && data.hasKey(m_fileName + ".mainCamera.zoomTo.level") )
                {
                    float zoomLevel = data.getFloat(m_fileName + ".mainCamera.zoomTo.level");
                    CameraZoomTo tCamZoom = new CameraZoomTo(zoomLevel);
                    newTSObj.addCameraAction(tCamZoom);
                }
            }

            if (data.hasKey(m_fileName + ".display")) // display
            {
                // A fixed tile position takes precedence over onTarget. The arrow height is 6 over
                // a tile and 13 over a unit.
                if (data.hasKey(m_fileName + ".display.focusArrow"))
                {
                    if (data.hasKey(m_fileName + ".display.focusArrow.pos"))
                    {
                        int focusArrowX = data.getInt(m_fileName + ".display.focusArrow.pos.x");
                        int focusArrowZ = data.getInt(m_fileName + ".display.focusArrow.pos.z");
                        Vector3 framePos = TileMap.GetTileAt( focusArrowX, focusArrowZ).getWorldPos();
                        float arrowHeight = 6f;
                        
                        // All three calls differ only in the clear flag, which is true only when
                        // clearOnEnd exists and reads true.
                        if (data.hasKey(m_fileName + ".display.focusArrow.clearOnEnd")) {
                            if (data.getBoolean(m_fileName + ".display.focusArrow.clearOnEnd"))
                            {
                                newTSObj.addFocusArrow(framePos, true, string.Empty, arrowHeight, false);
                            }
                            else
                            {
                                newTSObj.addFocusArrow(framePos, false, string.Empty, arrowHeight, false);
                            }
                        }
                        else
                        { 
                            newTSObj.addFocusArrow(framePos, false, string.Empty, arrowHeight, false);
                        }
                        
                    }
                    else if (data.hasKey(m_fileName + ".display.focusArrow.onTarget"))
                    {
                        // Double quotes are stripped from the unit name before it is used for
                        // lookup or stored.
                        string disableQuotation = data.getString(m_fileName + ".display.focusArrow.onTarget").Replace("\"", string.Empty);
                        Vector3 unitPos = new Vector3();
                        // This flag is read at file level, not state level, so it applies to every
                        // state whose arrow targets a unit.
                        bool randUnit = data.getBoolean(fileName + ".unitSpawn");
                        float arrowHeight = 13f;

                        bool clearOnEnd = false;
                        if (data.hasKey(m_fileName + ".display.focusArrow.clearOnEnd"))
                        {
                            if (data.getBoolean(m_fileName + ".display.focusArrow.clearOnEnd"))
                            {
                                clearOnEnd = true;
                            }
                            else
                            {
                                clearOnEnd = false;
                            }
                        }
                        else
                        {
                            clearOnEnd = false;
                        }

                        // When the flag is set, no position lookup happens here: the arrow is
                        // added with a zero vector, the unit name and the flag. Otherwise the unit
                        // must be found now, or no arrow is added.
                        if (randUnit)
                        {
                            newTSObj.addFocusArrow(unitPos, clearOnEnd, disableQuotation, arrowHeight, randUnit);
                        }
                        else
                        {
                            bool foundUnitPos = GameLogic.getUnitWorldPosFromName(disableQuotation, ref unitPos);

                            if (foundUnitPos)
                            {
                                newTSObj.addFocusArrow(unitPos, clearOnEnd, disableQuotation, arrowHeight, randUnit);
                            }
                        }
                    }
                }

                // Uses the same precedence as the arrow: a fixed tile first, then a named unit.
                // The phase offset is always 0 here. Unlike the arrow, the unit name keeps any
                // quotes, and there is no file-level spawn flag.
                if (data.hasKey(m_fileName + ".display.focusTarget"))
                {
                    if (data.hasKey(m_fileName + ".display.focusTarget.pos"))
                    {
                        int focusTgtX = data.getInt(m_fileName + ".display.focusTarget.pos.x");
                        int focusTgtZ = data.getInt(m_fileName + ".display.focusTarget.pos.z");
                        Vector3 framePos = TileMap.GetTileAt( focusTgtX, focusTgtZ).getWorldPos();
                        float phaseOffSet = 0;
                        if (data.hasKey(m_fileName + ".display.focusTarget.clearOnEnd"))
                        {
                            if (data.getBoolean(m_fileName + ".display.focusTarget.clearOnEnd"))
                            {
                                newTSObj.addFocusTarget(framePos, true, string.Empty, phaseOffSet);
                            }
                            else
                            {
                                newTSObj.addFocusTarget(framePos, false, string.Empty, phaseOffSet);
                            }
                        }
                        else
                        {
                            newTSObj.addFocusTarget(framePos, false, string.Empty, phaseOffSet);
                        }
                    }
                    else if (data.hasKey(m_fileName + ".display.focusTarget.onTarget"))
                    {
                        string disableQuotation = data.getString(m_fileName + ".display.focusTarget.onTarget");
                        Vector3 unitPos = new Vector3();
                        bool foundUnitPos = GameLogic.getUnitWorldPosFromName(disableQuotation, ref unitPos);
                        if (foundUnitPos)
                        {
                            float phaseOffSet = 0;
                            if (data.hasKey(m_fileName + ".display.focusTarget.clearOnEnd"))
                            {
                                if (data.getBoolean(m_fileName + ".display.focusTarget.clearOnEnd"))
                                {
                                    newTSObj.addFocusTarget(unitPos, true, disableQuotation, phaseOffSet);
                                }
                                else
                                {
                                    newTSObj.addFocusTarget(unitPos, false, disableQuotation, phaseOffSet);
                                }
                            }
                            else
                            {
                                newTSObj.addFocusTarget(unitPos, false, disableQuotation, phaseOffSet);
                            }
                        }
                    }
                }
            }

            // Only the name is read. States without .next leave the earlier value in place.
            if (data.hasKey(m_fileName + ".next")) // next tutorial
            {
                string tutoName = data.getString(m_fileName + ".next.name");
                addNextTutorialName(tutoName);
            }

            string m_Obj = m_fileName + ".objective";
            // Without a .type key the state clears with CLEAR_ALL. The type string goes to
            // setObjectiveType unchanged.
            if (data.hasKey(m_Obj)) // with objective
            {
                string clearType;
                if (data.hasKey(m_Obj + ".type")) { clearType = data.getString(m_Obj + ".type"); }
                else { clearType = "CLEAR_ALL"; }
                newTSObj.setObjectiveType(clearType);

                // Objective kinds are checked in this fixed code order. Within one state they are
                // therefore added in this order, whatever order the data lists them in, and
                // in-order clearing follows the order they were added.
                if (data.hasKey(m_Obj + ".clickUnit")) // objective type A
                {
                    string targetName = data.getString(m_Obj + ".clickUnit.onTarget").Replace("\"", string.Empty);
                    ClickUnitOnTarget newObj = new ClickUnitOnTarget(targetName);
                    newTSObj.addObjective(newObj);
                }

                if (data.hasKey(m_Obj + ".moveUnit"))
                {
                    int posX = data.getInt(m_Obj + ".moveUnit.pos.x");
                    int posZ = data.getInt(m_Obj + ".moveUnit.pos.z");
                    // waitTillEnd is required alongside the position, and it is passed to the
                    // MoveUnit objective as read.
                    bool waitTillEnd = data.getBoolean(m_Obj + ".moveUnit.waitTillEnd");
                    MoveUnit newObj = new MoveUnit(new Vector2(posX, posZ), waitTillEnd);
                    newTSObj.addObjective(newObj);
                }
                
                if (data.hasKey(m_Obj + ".keyboardInput")) // objective type B
                {
                    // The key name must match a KeyCode member exactly. Enum.Parse is
                    // case-sensitive here and throws ArgumentException for any other text.
                    string keyIn = data.getString(m_Obj + ".keyboardInput.key");
                    KeyCode unityKey = (KeyCode)Enum.Parse(typeof(KeyCode), keyIn);

                    KeyboardInput newObj = new KeyboardInput(unityKey);
                    newTSObj.addObjective(newObj);
                }

                if (data.hasKey(m_Obj + ".keyInputDuration"))
                {
                    // One objective is added per key, and all of them share the same duration. For
                    // keys [W, S] and a duration of 2.0, the state gets two KeyInputDuration
                    // objectives of 2.0 each.
                    string[] keyNames = data.getStringList(m_Obj + ".keyInputDuration.keys");
                    float duration = data.getFloat(m_Obj + ".keyInputDuration.duration");
                    for (int i = 0; i < keyNames.Length; i++) {
                        string keyName = keyNames[i];
                        KeyInputDuration newObj = new KeyInputDuration(keyName, duration);
                        newTSObj.addObjective(newObj);
                    }
                }

                if (data.hasKey(m_Obj + ".keyInputCount"))
                {
                    // Same pattern as durations: with keys [A, D] and count 3, two KeyInputCount
                    // objectives are added, each needing 3 presses of its own key.
                    string[] keyNames = data.getStringList(m_Obj + ".keyInputCount.keys");
                    int count = data.getInt(m_Obj + ".keyInputCount.count");
                    for (int i = 0; i < keyNames.Length; i++) {
                        string keyName = keyNames[i];
                        KeyInputCount newObj = new KeyInputCount(keyName, count);
                        newTSObj.addObjective(newObj);
                    }
                }

                // An area takes precedence over a fixed position. The area name must match an
                // AREA_TYPE member, or Enum.Parse throws.
                if (data.hasKey(m_Obj + ".clickTile")) // objective type C
                {
                    if (data.hasKey(m_Obj + ".clickTile.onArea"))
                    {
                        string areaType = data.getString(m_Obj + ".clickTile.onArea");
                        ClickTileOnArea.AREA_TYPE cType = (ClickTileOnArea.AREA_TYPE)Enum.Parse(typeof(ClickTileOnArea.AREA_TYPE), areaType);
                        ClickTileOnArea newObj = new ClickTileOnArea(cType);
                        newTSObj.addObjective(newObj);
                    }
                    else if (data.hasKey(m_Obj + ".clickTile.pos"))
                    {
                        int posX = data.getInt(m_Obj + ".clickTile.pos.x");
                        int posZ = data.getInt(m_Obj + ".clickTile.pos.z");
                        ClickTileOnPos newObj = new ClickTileOnPos(new Vector2(posX, posZ));
                        newTSObj.addObjective(newObj);
                    }
                }

                // Quotes are stripped from both the target name and the attacker name.
                if (data.hasKey(m_Obj + ".attackUnit"))
                {
                    string targetName = data.getString(m_Obj + ".attackUnit.onTarget").Replace("\"", string.Empty);
                    string withName = data.getString(m_Obj + ".attackUnit.with").Replace("\"", string.Empty);
                    AttackUnit newObj = new AttackUnit(targetName, withName);
                    newTSObj.addObjective(newObj);
                }

                // The button name is used as stored, without removing quotes, and is matched later
                // by updateClickUI.
                if (data.hasKey(m_Obj + ".clickUI")) // click UI objective
                {
                    string buttonName = data.getString(m_Obj + ".clickUI.onTarget");
					ClickUI newObj = new ClickUI(buttonName);
                    newTSObj.addObjective(newObj);
                }

                // The wall is given by tile coordinates plus the attacker's name, which has its
                // quotes stripped.
                if (data.hasKey(m_Obj + ".attackWall")) // attack wall
                {
                    int wallX = data.getInt(m_Obj + ".attackWall.pos.x");
                    int wallZ = data.getInt(m_Obj + ".attackWall.pos.z");
                    string displayName = data.getString(m_Obj + ".attackWall.with").Replace("\"", string.Empty);
                    AttackWall newObj = new AttackWall(wallX, wallZ, displayName);
                    newTSObj.addObjective(newObj);
                }

                if (data.hasKey(m_Obj + ".doubleClickUnit"))
                {
                    string targetName = data.getString(m_Obj + ".doubleClickUnit.onTarget").Replace("\"", string.Empty);
                    DoubleClickOnTarget newObj = new DoubleClickOnTarget(targetName);
                    newTSObj.addObjective(newObj);
                }

                if (data.hasKey(m_Obj + ".tradeRelic")) // objective type D
                {
                    string exchangeName = data.getString(m_Obj + ".tradeRelic.onTarget").Replace("\"", string.Empty);
                    string withName = data.getString(m_Obj + ".tradeRelic.with").Replace("\"", string.Empty);
                    TradeRelic newObj = new TradeRelic(exchangeName, withName);
                    newTSObj.addObjective(newObj);
                }

                // Only a duration is read. updateDelayObjective ticks this objective each time the
                // caller invokes it.
                if (data.hasKey(m_Obj + ".delay")) // delay
                {
                    float duration = data.getFloat(m_Obj + ".delay.duration");
                    Delay newObj = new Delay(duration);
                    newTSObj.addObjective(newObj);
                }
            }

            // Maps each listed button name to its interactable flag. The names here are keys of
            // the data tree and are independent of which buttons the constructor found.
            if (data.hasKey(m_fileName + ".UIButton"))
            {
                List<string> UIButtonList = data.getKeySet(m_fileName + ".UIButton");
                Dictionary<string, bool> UIButtonSetting = new Dictionary<string, bool>();
                foreach (string UIButtonName in UIButtonList)
                {
                    bool interactable = data.getBoolean(m_fileName + ".UIButton." + UIButtonName + ".interactable");
                    UIButtonSetting.Add(UIButtonName, interactable);
                }
                newTSObj.setUIButtonSetting(UIButtonSetting);
            }

            // Maps each listed object name to its enable flag and hands the whole map to the
            // state.
            if (data.hasKey(m_fileName + ".UIObject"))
            {
                List<string> UIObjectList = data.getKeySet(m_fileName + ".UIObject");
                Dictionary<string, bool> UIObjectSetting = new Dictionary<string, bool>();
                foreach (string UIObjectName in UIObjectList)
                {
                    bool enabled = data.getBoolean(m_fileName + ".UIObject." + UIObjectName + ".enable");
                    UIObjectSetting.Add(UIObjectName, enabled);
                }
                newTSObj.setUIObjectSetting(UIObjectSetting);
            }

            
            string m_AI = m_fileName + ".AI";
            if (data.hasKey(m_AI))
            {
                // Mouse0 takes a destination tile, and Mouse1 takes a destination unit name. Only
                // those two keys build a ClickUnitAI. The wait flag is read from the AI section
                // itself, not from clickUnit.
                if (data.hasKey(m_AI + ".clickUnit"))
                {
                    string keyName = data.getString(m_AI + ".clickUnit.mouse");
                    KeyCode unityMouseKey = (KeyCode)Enum.Parse(typeof(KeyCode), keyName);
                    string unitName = data.getString(m_AI + ".clickUnit.onTarget");
                    bool waitTillEnd = data.getBoolean(m_AI + ".waitTillEnd");
                    AI newAI = null;
                    if (unityMouseKey == KeyCode.Mouse0)
                    {
                        int posX = data.getInt(m_AI + ".clickUnit.dest.pos.x");
                        int posZ = data.getInt(m_AI + ".clickUnit.dest.pos.z");
                        Vector2 destination = new Vector2(posX, posZ);
                        newAI = new ClickUnitAI(unitName, unityMouseKey, waitTillEnd, destination);
                    }
                    else if (unityMouseKey == KeyCode.Mouse1)
                    {
                        string destinationUnitName = data.getString(m_AI + ".clickUnit.dest.onTarget");
                        newAI = new ClickUnitAI(unitName, unityMouseKey, waitTillEnd, destinationUnitName);
                    }
                    newTSObj.addAI(newAI);
                }

                // Moves the named unit to a tile given by x and z. The wait flag here comes from
                // under moveUnit.
                if (data.hasKey(m_AI + ".moveUnit"))
                {
                    string unitName = data.getString(m_AI + ".moveUnit.target");
                    int posX = data.getInt(m_AI + ".moveUnit.pos.x");
                    int posZ = data.getInt(m_AI + ".moveUnit.pos.z");
                    bool waitTillEnd = data.getBoolean(m_AI + ".moveUnit.waitTillEnd");
                    MoveUnitAI newMoveAI = new MoveUnitAI(unitName, new Vector2(posX, posZ), waitTillEnd);
                    newTSObj.addAI(newMoveAI);
                }

                // Both names are used as stored, without removing quotes.
                if (data.hasKey(m_AI + ".attackUnit"))
                {
                    string targetName = data.getString(m_AI + ".attackUnit.onTarget");
                    string attackWith = data.getString(m_AI + ".attackUnit.with");
                    AttackUnitAI newAttackAI = new AttackUnitAI(targetName, attackWith);
                    newTSObj.addAI(newAttackAI);
                }
            }
            

            // addForceEndTurn receives the flag as read. A missing key skips the call entirely.
            if (data.hasKey(m_fileName + ".forceToEndTurn"))
            {
                bool forceEndTurn = data.getBoolean(m_fileName + ".forceToEndTurn");
                newTSObj.addForceEndTurn(forceEndTurn);
            }

            // Cover keys use the same bracketed position text. For example, "(2, 9)" sets the
            // cover at x 2, z 9 to the hp stored under that key.
            if ((data.hasKey(fileName + ".mapModification")) &&
                (data.hasKey(fileName + ".mapModification.breakableCover"))) {
                string bCoverKey = fileName + ".mapModification.breakableCover";
                List<string> tileKeys = data.getKeySet(bCoverKey);
                foreach (string tileKey in tileKeys) {
                    string realStr = tileKey.Substring(1, tileKey.Length - 2);
                    realStr = realStr.Replace(" ", string.Empty);
                    string[] xzPos = realStr.Split(',');
                    int xPos = int.Parse(xzPos[0]);
                    int zPos = int.Parse(xzPos[1]);
                    int hp = data.getInt(bCoverKey + "." + tileKey + ".hp");

                    // This runs inside the per-state loop, so the file's values are set again for
                    // each state that is loaded.
                    TileMap.modifyBreakableCover(xPos, zPos, hp);
                }
            }
            
            // Each state is appended after all of its sections are read, keeping the key set's
            // order.
            stateList.Add(newTSObj);
        }// [end]for each state

    }

    /// <summary>
    /// Merges the current state's key rules into allowedInput instead of replacing it. If state 0
    /// allows W and state 1 lists only Space as true, W stays allowed in state 1. A key mapped to
    /// false is removed, and removing an absent key has no effect.
    /// </summary>
    public void updateAllowedInput()
    {
        Dictionary<KeyCode, bool> newInput = stateList[currentStateIndex].getAllowedInput();
        foreach (KeyCode key in newInput.Keys)
        {
            bool isEnable = newInput[key];
            if (isEnable)
            {
                allowedInput.Add(key);
            }
            else
            {
                allowedInput.Remove(key);
            }
        }
    }

    /// <summary>
    /// Returns null before the first next(). After that, the current state decides which line comes
    /// next.
    /// </summary>
    public String getNextDialog()
    {
        if (currentStateIndex == -1)
        {
            return null;
        }
        else
        {
            return stateList[currentStateIndex].getNextScript();
        }
    }

    /// <summary>
    /// Repeats for the current state the same setup that next() does. It needs currentStateIndex to
    /// already point at a valid state, so it cannot run before the first next().
    /// </summary>
    public void init()
    {
        updateAllowedInput();
        stateList[currentStateIndex].start();
    }

    /// <summary>
    /// Like most of the following members, this passes straight through to the current state and
    /// needs a valid index.
    /// </summary>
    public bool needToClearFocusArrow()
    {
        return stateList[currentStateIndex].needToClearFocusArrow();
    }

    public bool needToClearFocusTarget()
    {
        return stateList[currentStateIndex].needToClearFocusTarget();
    }

    public void finish()
    {
        stateList[currentStateIndex].finish();
    }

    /// <summary>
    /// Returns true once the index passes the last state, and false when a new state has started.
    /// The current state's end-turn request is handled before moving on, and the &gt;= 0 check
    /// keeps the first call from indexing before the list. With 3 states, calls 1 to 3 start states
    /// 0 to 2 and return false; call 4 returns true and leaves the index at 3.
    /// </summary>
    public bool next()
    {
        if ( (currentStateIndex >= 0) && 
             (stateList[currentStateIndex].needToEndTurn()) )
        {
            GameLogic.OnEndTurnButtonClick();
        }

        currentStateIndex++;

        // Once true is returned, the index equals stateList.Count, so the per-state members must
        // not be called again.
        if (currentStateIndex >= stateList.Count)
        {
            return true;
        }
        else
        {
            // Input rules are merged before start() runs, so the state begins with its own key
            // permissions in place.
            updateAllowedInput();
            stateList[currentStateIndex].start();
            return false;
        }
    }

    public bool hasAI()
    {
        return stateList[currentStateIndex].hasAI();
    }

    public AI getAI()
    {
        return stateList[currentStateIndex].getAI();
    }

    public bool needAIToWait()
    {
        return stateList[currentStateIndex].needAiToWait();
    }

    public bool hasScript()
    {
        return stateList[currentStateIndex].hasScript();
    }

    public bool hasNextScript()
    {
        return stateList[currentStateIndex].hasNextScript();
    }

    /// <summary>
    /// Only the accumulated set decides the answer; the current state is not consulted.
    /// </summary>
    public bool isKeyAllowed(KeyCode inputKey)
    {
        return allowedInput.Contains(inputKey);
    }

    public bool needToClearDialogBox()
    {
        return stateList[currentStateIndex].needToClearDialogBox();
    }

    public bool hasObjectives()
    {
        return stateList[currentStateIndex].hasObjectives();
    }

    /// <summary>
    /// A state that is waiting on its AI or on a move objective can't finish, even when isDone
    /// would say yes.
    /// </summary>
    public bool canFinishState()
    {
        if (stateList[currentStateIndex].needAiToWait() 
            || stateList[currentStateIndex].needToWaitMoveObj())
            return false;

        return stateList[currentStateIndex].isDone();
    }

    public bool needInputToEnd()
    {
        return stateList[currentStateIndex].needInputToEnd();
    }

    public TutorialState.OBJECTIVE_CLEAR_TYPE getStateObjectiveType()
    {
        return stateList[currentStateIndex].getObjectiveType();
    }

    /// <summary>
    /// In CLEAR_IN_ORDER mode, only the first unfinished objective can clear, and only if it is of
    /// the matching kind. Any other kind at the front, or no objective left, gives false. In other
    /// modes the state checks all of its objectives.
    /// </summary>
    public bool updateClickOnTarget(string unitName)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            if (firstUnfinished is ClickUnitOnTarget)
            {
                ClickUnitOnTarget cast = firstUnfinished as ClickUnitOnTarget;
                return cast.checkTarget(unitName);
            }

            return false;
            
        }
        else
        {
            return stateList[currentStateIndex].updateClickUnitOnTargetInput(unitName);
        }
    }

    /// <summary>
    /// Same routing as updateClickOnTarget, with the first unfinished objective tested as a
    /// TradeRelic against both names.
    /// </summary>
    public bool updateRelicTrade(string onTarget, string with)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            if (firstUnfinished is TradeRelic)
            {
                TradeRelic cast = firstUnfinished as TradeRelic;
                return cast.checkRelicTrade(onTarget, with);
            }

            return false;
            
        }
        else
        {
            return stateList[currentStateIndex].updateRelicTrade(onTarget, with);
        }
    }

    /// <summary>
    /// Same routing as updateClickOnTarget, but matching DoubleClickOnTarget objectives.
    /// </summary>
    public bool updateDoubleClickOnTarget(string unitName)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            if (firstUnfinished is DoubleClickOnTarget)
            {
                DoubleClickOnTarget cast = firstUnfinished as DoubleClickOnTarget;
                return cast.checkTarget(unitName);
            }

            return false;

        }
        else
        {
            return stateList[currentStateIndex].updateDoubleClickUnitOnTarget(unitName);
        }
    }

    public bool updateClickTile(Tile currentTile)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            return false;

        }
        else
        {
            return stateList[currentStateIndex].updateClickTileInput(currentTile);
        }
    }

    /// <summary>
    /// Overwrites any earlier name, so the last caller wins.
    /// </summary>
    public void addNextTutorialName(string tutorialName)
    {
        nextTutorialName = tutorialName;
    }

    /// <summary>
    /// A key outside the allowed set is rejected (KEY_NOT_ALLOWED) before any objective is checked.
    /// With in-order clearing, a first objective of another kind gives NOT_APPLICABLE, which is kept
    /// apart from NOT_CLEARED.
    /// </summary>
    public Objective.OBJECTIVE_RESULT updateKeyboardInput(KeyCode unityKey)
    {
        if (allowedInput.Contains(unityKey))
        {
            TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
            if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
            {
                Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
                if (firstUnfinished == null)
                {
                    // When no unfinished objective is left, the result is NOT_CURRENT_OBJECTIVE,
                    // which is distinct from both NOT_APPLICABLE and NOT_CLEARED.
                    return Objective.OBJECTIVE_RESULT.NOT_CURRENT_OBJECTIVE;
                }

                if (firstUnfinished is KeyboardInput)
                {
                    KeyboardInput cast = firstUnfinished as KeyboardInput;
                    bool result = cast.checkKey(unityKey);
                    return (result ? Objective.OBJECTIVE_RESULT.CLEARED : Objective.OBJECTIVE_RESULT.NOT_CLEARED);
                }

                return Objective.OBJECTIVE_RESULT.NOT_APPLICABLE;
                
            }
            else
            {
                bool result = stateList[currentStateIndex].updateKeyboardInput(unityKey);
                return (result ? Objective.OBJECTIVE_RESULT.CLEARED : Objective.OBJECTIVE_RESULT.NOT_CLEARED);
            }
        }
        else
        {
            return Objective.OBJECTIVE_RESULT.KEY_NOT_ALLOWED;
        }
    }

    /// <summary>
    /// In in-order mode the tile is compared by its map position. Otherwise it goes to the same
    /// state method as updateClickTile.
    /// </summary>
    public bool updateClickTileOnPos(Tile clickedTile)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            if (firstUnfinished is ClickTileOnPos)
            {
                ClickTileOnPos cast = firstUnfinished as ClickTileOnPos;
                return cast.checkClick(clickedTile.getMapPos());
            }

            return false;
            
        }
        else
        {
            return stateList[currentStateIndex].updateClickTileInput(clickedTile);
        }
    }

    /// <summary>
    /// Compares the given map position against the front objective when clearing in order;
    /// otherwise the state checks it.
    /// </summary>
    public bool updateMoveUnit(Vector2 mapPos)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            if (firstUnfinished is MoveUnit)
            {
                MoveUnit cast = firstUnfinished as MoveUnit;
                return cast.checkPos(mapPos);
            }

            return false;

        }
        else
        {
            return stateList[currentStateIndex].updateMoveUnit(mapPos);
        }
    }

    /// <summary>
    /// The front objective must be an AttackUnit whose check accepts this attacker and receiver
    /// pair.
    /// </summary>
    public bool updateAttackUnit(string attackerName, string receiver)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            if (firstUnfinished is AttackUnit)
            {
                AttackUnit cast = firstUnfinished as AttackUnit;
                return cast.checkAttack(attackerName, receiver);
            }

            return false;
            
        }
        else
        {
            return stateList[currentStateIndex].updateAttackUnit(attackerName, receiver);
        }
    }

    /// <summary>
    /// Note the argument order: checkWallAttack takes the position first, while the state method
    /// takes the attacker first.
    /// </summary>
    public bool updateAttackWall(string attackerName, Vector2 wallPos)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            if (firstUnfinished is AttackWall)
            {
                AttackWall cast = firstUnfinished as AttackWall;
                return cast.checkWallAttack(wallPos, attackerName);
            }

            return false;
            
        }
        else
        {
            return stateList[currentStateIndex].updateAttackWall(attackerName, wallPos);
        }
    }

    /// <summary>
    /// The button name is compared as given against the ClickUI objective's stored name.
    /// </summary>
    public bool updateClickUI(string buttonName)
    {
        TutorialState.OBJECTIVE_CLEAR_TYPE oType = stateList[currentStateIndex].getObjectiveType();
        if (oType == TutorialState.OBJECTIVE_CLEAR_TYPE.CLEAR_IN_ORDER)
        {
            Objective firstUnfinished = stateList[currentStateIndex].getFirstUnfinishedObjective();
            if (firstUnfinished == null)
            {
                return false;
            }

            if (firstUnfinished is ClickUI)
            {
                ClickUI cast = firstUnfinished as ClickUI;
                return cast.checkUIClick(buttonName);
            }

            return false;
            
        }
        else
        {
            return stateList[currentStateIndex].updateClickUI(buttonName);
        }
    }

    /// <summary>
    /// No in-order routing happens here: the state always handles duration and count input for
    /// every objective type.
    /// </summary>
    public bool updateKeyInputDuration(string key, float pressedTime)
    {
        return stateList[currentStateIndex].updateKeyInputDuration(key, pressedTime);
    }

    public bool updateKeyInputCount(string key)
    {
        return stateList[currentStateIndex].updateKeyInputCount(key);
    }

    /// <summary>
    /// The delay is only ticked when the current state has one, so calling this every frame is
    /// harmless for other states.
    /// </summary>
    public void updateDelayObjective()
    {
        if (stateList[currentStateIndex].hasDelay())
        {
            stateList[currentStateIndex].updateDelayObjective();
        }
    }

    public bool canInteractGame()
    {
        return stateList[currentStateIndex].canInteractGame();
    }

    public bool isThisUnitInteractable(string unitName)
    {
        return stateList[currentStateIndex].isThisUnitInteractable(unitName);
    }

    /// <summary>
    /// Tiles are compared by their map position, not their world position.
    /// </summary>
    public bool isThisTileInteractable(Tile currentTile)
    {
        return stateList[currentStateIndex].isThisTileInteractable(currentTile.getMapPos());
    }

    public float getFocusArrowHeight()
    {
        return stateList[currentStateIndex].getFocusArrowHeight();
    }

    public float getFocusTargetHeight()
    {
        return stateList[currentStateIndex].getFocusTargetHeight();
    }

    public string getFocusArrowTargetUnitName()
    {
        return stateList[currentStateIndex].getFocusArrowTargetUnit();
    }

    public bool needFocusTargetOnRunTime()
    {
        return stateList[currentStateIndex].needFocusTargetOnRunTime();
    }

    public string getFocusTargetTargetUnitName()
    {
        return stateList[currentStateIndex].getFocusTargetTargetUnit();
    }

    public void finishMoveAI()
    {
        stateList[currentStateIndex].finishMoveAI();
    }

    /// <summary>
    /// Calls markWaitingMoveUnitsFinished on the state. Nothing is checked or returned here.
    /// </summary>
    public void checkMoveUnitObjAndNeedToWait()
    {
        stateList[currentStateIndex].markWaitingMoveUnitsFinished();
    }

    public bool needToWaitMoveUnitObjective()
    {
        return stateList[currentStateIndex].needToWaitMoveObj();
    }

    /// <summary>
    /// Null and String.Empty both count as having no follow-up tutorial.
    /// </summary>
    public bool hasNextTutorial()
    {
        if (nextTutorialName == null)
        {
            return false;
        }

        if (nextTutorialName == String.Empty)
        {
            return false;
        }

        return true;
    }

    public string getNextTutorialName()
    {
        return nextTutorialName;
    }

    /// <summary>
    /// Unlike the constructor, this adds no click listener. The first button stored under a name
    /// wins, and later ones with the same name are ignored.
    /// </summary>
    public void addUIButton(GameObject button, string name)
    {
        if (!uiButtons.ContainsKey(name)){
            uiButtons.Add(name, button);
        }
    }
}
