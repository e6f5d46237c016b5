/*
 * Runs one match scene: it sets up the UI, lighting and map for a regular two-player game or a
 * tutorial, runs the placement phase, then runs the play phase up to a winner. In the placement
 * phase each player in turn fills their spawn slots up to GameLogic.totalSquadSize and presses
 * confirm. The play phase covers turns, relic checks and the winner splash. Update dispatches
 * every frame on GameLogic's game state, and input and hover handling only run for the client
 * whose turn it is. Several actions come in pairs: an On...Click handler that acts at once when
 * the game is not networked or sends a message through NetManager otherwise, and a separate method
 * (doRemoveUnit, doConfirmUnitSpawn, doEndTurn, spawnUnit) that makes the change. Static fields
 * such as clickingSpawnTile, hoveringUnitSpawnIcon, heroSpawned, spawnConfirmCount and
 * currentSpawningPlayerId carry the placement selection between mouse input, the spawn menu's
 * button callbacks and the static entry points called from other classes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour: Unity calls Start once when the scene loads and Update every frame after that,
/// so all setup happens in Start and all polling in Update.
/// </summary>
public class GameWorld : MonoBehaviour
{
    /// <summary>
    /// Mouse button indices for Input.GetMouseButtonDown, where Unity uses 0 for left, 1 for right
    /// and 2 for middle; the placement input only reads LEFT.
    /// </summary>
    private const int LEFT = 0;
    private const int RIGHT = 1;
    private const int MIDDLE = 2;
    public GameObject tutorialSceneObj;
    /// <summary>
    /// Gates updateUnitPortrait. It stays false through the placement phase, becomes true in
    /// doConfirmUnitSpawn once every player has confirmed, and OnTutorialReloaded sets it back to
    /// false.
    /// </summary>
    private bool statsAreInitialized = false;
    private GameObject unitSpawnMenu;
    /// <summary>
    /// Set by OnPointerEnterOnSpawnIcon whenever the pointer enters a spawn menu icon, and read by
    /// checkUnitSpawnIconClick to tell which icon a click means. It is cleared to null after a
    /// spawn, a removal or closing the detail panel.
    /// </summary>
    private static GameObject hoveringUnitSpawnIcon;
    /// <summary>
    /// The spawn slot the spawn menu is open on; null means no slot is selected. It is static, so
    /// the menu's button callbacks, spawnUnit and doRemoveUnit all act on the same tile.
    /// </summary>
    private static Tile clickingSpawnTile;
    private static int heroPassiveId = -1;
    /// <summary>
    /// Id of the player whose spawn slots are active during placement, compared against
    /// Constants.PLAYER_ONE_ID and PLAYER_TWO_ID. It starts as GameLogic.currentTurn cast to int
    /// and flips on every confirm except the last.
    /// </summary>
    public static int currentSpawningPlayerId;
    /// <summary>
    /// True once the current spawning player has placed a hero. While true, spawnUnit places no
    /// second hero and the hero icon stays disabled. It is reset when the hero is removed, when the
    /// spawning player switches, and during setup.
    /// </summary>
    private static bool heroSpawned;
    /// <summary>
    /// Counts spawn confirmations across all players; doConfirmUnitSpawn ends the placement phase
    /// when it reaches GameLogic.totalPlayerNumber, e.g. the second confirm in a two-player game.
    /// </summary>
    private static int spawnConfirmCount = 0;
    /// <summary>
    /// Units each player has on their spawn slots. Placing on an empty slot adds one, removal
    /// subtracts one, and replacing the unit on an occupied slot leaves the count unchanged. The
    /// count is compared with GameLogic.totalSquadSize to enable the confirm button and to refuse
    /// further empty slots.
    /// </summary>
    private int playerOneTotalUnitSpawned = 0;
    private int playerTwoTotalUnitSpawned = 0;
    public UnityEngine.UI.Button spawnConfirmButton;
    public GameObject playerOneLabel;
    public GameObject playerTwoLabel;
    public GameObject playerOneLabelBg;
    public GameObject playerTwoLabelBg;
    public GameObject playerOneRelics;
    public GameObject playerTwoRelics;
    public GameObject playerOneStatsPanel;
    public GameObject playerTwoStatsPanel;
    public GameObject winnerPanel;
    public Text winnerLabel;
    public GameObject relicCheckAlert;
    public Button HomeButton;
    public Button SunTzuButton;
    public Button UnitInfoButton;
    public GameObject relicScoreboardObject;
    /// <summary>
    /// Static so the static UpdateRelicScoreboard can reach it; it is assigned from
    /// relicScoreboardObject during start-up, before startGame calls InitRelicSpots on it.
    /// </summary>
    public static RelicScoreboard relicScoreboard;
    public UnityEngine.GameObject ConfirmExitAlert;
    public UnityEngine.GameObject PauseScreenObject;
    public Text RelicCheckTurnsLabel;
    private PauseScreen PauseScreen;

    // Turn Button
    public GameObject endTurnButton;
    // Light
    public UnityEngine.Light tileLight;
    /// <summary>
    /// Both lights take their intensity and color from TileMap's light settings in initLight, when
    /// a match or tutorial lesson starts.
    /// </summary>
    public UnityEngine.Light coverLight;

    public UnityEngine.GameObject loadingPanel;

    public UnityEngine.GameObject UnitDetailPanel;

    public GameObject UnitSpecialAbilityPanel;
    public Button HeroPassive1;
    public Button HeroPassive2;
    public Button HeroPassive3;

    public GameObject SpawningUnitHeroSelectionPanel;
    public GameObject UnitPosObject;
    public GameObject UnitPreviewObject;
    public Text SpawningUnitHeroName;
    public Text SpawningUnitName;
    public Text SpawningUnitClass;
    public Text SpawningUnitFaction;
    public InputField SpawningUnitNameInputField;
    public Text SpawningUnitDamage;
    public Text SpawningUnitSplashDamage;
    public Text SpawningUnitHp;
    public Text SpawningUnitAttackRange;
    public Text SpawningUnitMovementRange;
    public Text SpawningUnitArmor;
    public Image SpawningUnitHeroMark;
    public GameObject HeroSpawnButton;
    public Image SpawningUnitFactionImage;

    // For Networking
    private NetManager netMan;
    /// <summary>
    /// True only when a NetManager is found and reports a connected client. It decides whether
    /// actions run locally or go to the server, and which client may act on the current turn or
    /// spawning player.
    /// </summary>
    private bool isNetworked;

    // For Relic Check
    private int inRelicCheckPlayerId;
    /// <summary>
    /// With inRelicCheckPlayerId above (-1 meaning nobody is in relic check): the flag is set by
    /// updateRelicCheckOnEndingTurn when the opponent of the relic-check player ends a turn, and
    /// cleared by checkRelicCheckStatus when no player holds enough relics.
    /// </summary>
    private bool playerWaitedForRelicCheck;

    // For Hover Portrait
    private Unit prevHoverUnit;
    /// <summary>
    /// Together with prevHoverUnit, remembers the last unit and breakable cover under the pointer,
    /// so their highlight or value badge can be switched off when the pointer moves elsewhere.
    /// </summary>
    private BreakableCover prevHoverCover;

    public static UnityEngine.Transform worldTransform;
    private static GameObject soundManager;

    private void Start()
    {
        // GameLogic.tutorialMode is read only once here, so it has to be set before the scene
        // starts.
        SoundManager.pauseBGM();
        if (GameLogic.tutorialMode == true)
        {
            startTutorialMode();
        } else {
	        startLocal2PlayersMode();
	    }
    }

    private void startLocal2PlayersMode()
    {
        // The end turn button stays hidden for the whole placement phase; startGame shows it to
        // the player whose turn it is.
        endTurnButton.SetActive(false);
        // Check if it's networked
        GameObject nmObj = GameObject.Find("NetworkManager");
        // If the NetworkManager object exists but has no NetManager or no connected client,
        // isNetworked is not assigned and keeps its default false.
        if (nmObj != null)
        {
            netMan = GameObject.Find("NetworkManager").GetComponent<NetManager>();
            if (netMan != null && netMan.IsClientConnected())
            {
                isNetworked = true;
            }
        }
        else
        {
            isNetworked = false;
        }

        // init GameLogic lib and set TileMap factions name
        GameLogic.init1v1PlayerSetting();
        // Runs after GameLogic.init1v1PlayerSetting so the player labels, relic holders and stats
        // panels are bound to the players it just created; initUI and GameLogic.initMap follow,
        // and the spawn slots used below come from that map.
        GameLogic.setPlayerUI(playerOneLabel, playerTwoLabel, 
                              playerOneLabelBg, playerTwoLabelBg,
                              playerOneRelics, playerTwoRelics, 
                              playerOneStatsPanel, playerTwoStatsPanel);
        initUI();
        GameLogic.initMap();

        // init internal variables
        heroSpawned = false;
        // heroSpawned above and clickingSpawnTile below are static, so they keep values from any
        // earlier match in the same run; they are reset here together with the per-instance flags.
        statsAreInitialized = false;
        inRelicCheckPlayerId = -1;
        playerWaitedForRelicCheck = false;
        clickingSpawnTile = null;
        // Must be assigned before startGame, which calls InitRelicSpots on it, and before anything
        // calls the static UpdateRelicScoreboard.
        relicScoreboard = relicScoreboardObject.GetComponent<RelicScoreboard>();

        // Get TileMap Light setting and init light settings
        initLight();

        // Misc
        CombatTextManager.init();
        UnitAttackAnimationManager.init();

        // Move camera to the current spawning player's side first
        currentSpawningPlayerId = (int)GameLogic.currentTurn;
        // Casting the turn enum to int treats its values as player ids; only the first spawning
        // player's slots are highlighted, and doConfirmUnitSpawn switches the highlight later.
        TileMap.toggleHighlightSpawnSlot(currentSpawningPlayerId, true);

        //Open Deployment Camera Angle
        MainCameraController.gameStarted = true;
        // Initially, reset the camera to the spawning player's center position
        Vector2 firstPlayerCenterPos = TileMap.calculateSpawnCenterPos(currentSpawningPlayerId);
        // Centers the camera on the spawn area of whoever deploys first; doConfirmUnitSpawn
        // repeats this for the second player.
        MainCameraController.moveCameraTo(firstPlayerCenterPos, true);

        // Has to run after currentSpawningPlayerId is set, since it compares that id with the
        // local player's id.
        initNetworkingUI();
    }

    private void startTutorialMode()
    {
        // Check if it's networked
        GameObject nmObj = GameObject.Find("NetworkManager");
        if (nmObj != null)
        {
            netMan = GameObject.Find("NetworkManager").GetComponent<NetManager>();
            if (netMan != null && netMan.IsClientConnected())
            {
                isNetworked = true;
            }
        }
        else
        {
            isNetworked = false;
        }
                
        // The lesson is set up by TutorialScene before the player UI is bound. Unlike the regular
        // path, this path does not call GameLogic.init1v1PlayerSetting, GameLogic.initMap, the
        // combat text and attack animation managers, or the camera move, and it leaves the end
        // turn button as it is.
        tutorialSceneObj.GetComponent<TutorialScene>().OnAwakeTutorial();

        GameLogic.setPlayerUI(playerOneLabel, playerTwoLabel,
                      playerOneLabelBg, playerTwoLabelBg,
                      playerOneRelics, playerTwoRelics,
                      playerOneStatsPanel, playerTwoStatsPanel);
        initUI();

        // init internal variables
        heroSpawned = false;
        statsAreInitialized = false;
        inRelicCheckPlayerId = -1;
        playerWaitedForRelicCheck = false;
        clickingSpawnTile = null;
        relicScoreboard = relicScoreboardObject.GetComponent<RelicScoreboard>();

        // Get TileMap Light setting and init light settings
        initLight();

        // The spawn highlight follows GameLogic.currentTurn as left by the tutorial setup, so the
        // lesson decides which player deploys first.
        currentSpawningPlayerId = (int)GameLogic.currentTurn;
        TileMap.toggleHighlightSpawnSlot(currentSpawningPlayerId, true);

        //Open Deployment Camera Angle
        MainCameraController.gameStarted = true;

        initNetworkingUI();
    }

    /// <summary>
    /// Called by TutorialScene when it has loaded a lesson again (retry, replay or the next lesson):
    /// the lesson's new players get their labels and panels, the stats cards and relic spots of the
    /// players before them go, and the spawn phase starts over on the lesson's map.
    /// </summary>
    public void OnTutorialReloaded()
    {
        // The lesson's new players are bound to the same label, relic and stats panel objects the
        // previous lesson used.
        GameLogic.setPlayerUI(playerOneLabel, playerTwoLabel,
                      playerOneLabelBg, playerTwoLabelBg,
                      playerOneRelics, playerTwoRelics,
                      playerOneStatsPanel, playerTwoStatsPanel);
        // Unity names instantiated objects with a "(Clone)" suffix, so only children created at
        // runtime (stats cards, relic spots, scoreboard spots) are destroyed, and objects placed
        // in the scene stay. Destroy is deferred to the end of the frame, so these children still
        // exist until then.
        foreach (GameObject holder in new GameObject[] { playerOneStatsPanel, playerTwoStatsPanel, playerOneRelics, playerTwoRelics, relicScoreboard.scoreboard })
        {
            foreach (Transform child in holder.transform)
            {
                if (child.name.Contains("Clone"))
                {
                    Destroy(child.gameObject);
                }
            }
        }

        // initUI is not called again, so the spawn menu made at start is reused; its counters and
        // button states are reset by hand here instead.
        spawnConfirmCount = 0;
        playerOneTotalUnitSpawned = 0;
        playerTwoTotalUnitSpawned = 0;
        spawnConfirmButton.gameObject.SetActive(true);
        spawnConfirmButton.interactable = false;
        heroSpawned = false;
        // The previous lesson may have left the hero icon disabled after a hero spawn, so both the
        // Button and the UnitSelectButtonBehavior flag are turned back on.
        HeroSpawnButton.GetComponent<Button>().interactable = true;
        HeroSpawnButton.GetComponent<UnitSelectButtonBehavior>().clickable = true;
        statsAreInitialized = false;
        prevHoverUnit = null;
        prevHoverCover = null;
        clickingSpawnTile = null;

        // Lights are reapplied because the new lesson's map can have a different light level and
        // color.
        initLight();
        currentSpawningPlayerId = (int)GameLogic.currentTurn;
        TileMap.toggleHighlightSpawnSlot(currentSpawningPlayerId, true);
    }

    private void initNetworkingUI()
    {
        // On the client that is not deploying, the confirm button is hidden so only the spawning
        // player can end their own placement.
        if (isNetworked == true && currentSpawningPlayerId != netMan.playerId)
        {
            spawnConfirmButton.gameObject.SetActive(false);
        }
    }

    /* The unit spawn menu is instantiated from the prefabs folder manually, because
     * onclick event handlers can't be added to prefab objects in the editor. Alternatively, we could put the entire Unit Spawn Menu
     * (which has "Hitter", "Gunner", "Bomber" buttons on it) directly on the canvas, make it invisible,
     * and then access it when we need to. However, it's easy to forget or mess that up, and Instantiation
     * is a cheap price to pay for being easier to manage. */
    void initUI()
    {
        // The menu is loaded from Resources at "UI/UnitSelectMenu" and moved out of view rather
        // than deactivated; activateSpawnMenu later activates it and places it on the clicked
        // tile.
        unitSpawnMenu = Instantiate(Resources.Load<Transform>("UI/UnitSelectMenu")).gameObject;
        unitSpawnMenu.transform.position = new Vector3(0, 500, 0); // get it off-camera
        foreach (Transform child in unitSpawnMenu.transform)
        {
            // Every child gets the same listener that ignores which child was clicked;
            // checkUnitSpawnIconClick identifies the icon through hoveringUnitSpawnIcon, so a
            // child that never reports hover through OnPointerEnterOnSpawnIcon does nothing.
            child.GetComponent<Button>().onClick.AddListener(() => { checkUnitSpawnIconClick(); });
            if (child.name == "HeroSelection") // handles if user changes name
            {
                // Replaces the HeroSpawnButton reference assigned in the inspector with the menu's
                // own hero icon, which is the object spawnUnit and doRemoveUnit enable and
                // disable.
                HeroSpawnButton = child.gameObject;
            }
        }

        // Spawn Confirmation
        GameWorld.spawnConfirmCount = 0;
        spawnConfirmButton.gameObject.SetActive(true);
        spawnConfirmButton.interactable = false;
        playerOneTotalUnitSpawned = 0;
        playerTwoTotalUnitSpawned = 0;

        GameWorld.spawnConfirmCount = 0;
        spawnConfirmButton.gameObject.SetActive(true);
        spawnConfirmButton.interactable = false;
        playerOneTotalUnitSpawned = 0;
        playerTwoTotalUnitSpawned = 0;

        // Hides the back-to-menu button if one is in the scene and shows the in-game home, Sun Tzu
        // and unit info buttons.
        DisplayOptionButtons();

        // Initialize Pause Screen Object
        InitializePauseScreen();
    }

    /// <summary>
    /// Scales each light linearly with TileMap.lightLevel on a 0 to 10 scale: at light level 5 the
    /// tile light gets 5 * 2 / 10 = 1.0 and the cover light 5 * 8 / 10 = 4.0, and both take
    /// TileMap.lightColor.
    /// </summary>
    private void initLight()
    {
        // TileMap Light setting
        float LIGHT_LEVEL_MAX = 10;
        float TILE_LIGHT_INTENSITY_MAX = 2;
        float COVER_LIGHT_INTENSITY_MAX = 8;

        float newTileLightIntensity = TileMap.lightLevel * TILE_LIGHT_INTENSITY_MAX / LIGHT_LEVEL_MAX;
        float newCoverLightIntensity = TileMap.lightLevel * COVER_LIGHT_INTENSITY_MAX / LIGHT_LEVEL_MAX;

        tileLight.intensity = newTileLightIntensity;
        coverLight.intensity = newCoverLightIntensity;
        tileLight.color = TileMap.lightColor;
        coverLight.color = TileMap.lightColor;
    }

    void Update()
    {
        // GameLogic.Render runs every frame in every state, including placement and game over;
        // only the input and logic calls below depend on the state.
        GameLogic.Render();



        // During placement the confirm button is moved to the spawning player's side every frame;
        // mouse and key input are read only on the client that is deploying.
        if (GameLogic.getCurrentGameState() == GameLogic.GAME_STATE.UNIT_PLACING)
        {
            RepositionConfirmSpawnButton(currentSpawningPlayerId);
            updateUnitPortrait();
            // updateUnitPortrait runs here, but it returns at once until statsAreInitialized
            // becomes true after the last confirm.
            if (isNetworked == false || currentSpawningPlayerId == netMan.playerId)
            {
                updateUnitPlacementKeyInput();
                updateUnitPlacementMouseInput();
            }
        }
        else if (GameLogic.getCurrentGameState() == GameLogic.GAME_STATE.OVER)
        {
            // do nothing
        }
        else {
            if (GameLogic.gameStarted == true)
            {
                // In a networked game only the client whose player id matches currentTurn runs
                // GameLogic.Update, while both clients keep hover, win, relic check and end turn
                // sprite in step.
                if (isNetworked == false || (int)GameLogic.currentTurn == netMan.playerId)
                {
                    GameLogic.Update();
                }
                updateUnitPortrait();
                checkWinCondition();
                checkRelicCheckStatus();
                UpdateEndTurnSprite();
            }
        }
    }

    /// <summary>
    /// Escape moves the spawn menu back to the off-screen spot that initUI uses rather than
    /// deactivating it, and drops the selected tile.
    /// </summary>
    public void updateGameOverKeyInput()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (unitSpawnMenu != null)
            {
                unitSpawnMenu.transform.position = new Vector3(0, 500, 0);
                PlayButtonClickSFX();
            }
            clickingSpawnTile = null;
        }
    }

    public void updateGameOverMouseInput()
    {

    }

    public void updateUnitPlacementKeyInput()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored in tutorial mode. Otherwise it first closes the unit detail panel;
            // only a second Escape hides the spawn menu and clears the tile selection.
            if (GameLogic.tutorialMode == true)
            {
                // do nothing!
            }
            else
            {
                if (UnitDetailPanel.activeSelf)
                {
                    // UI panel takes the ESC key
                    OnCloseUnitDetailPanel();
                }
                else
                {
                    if (unitSpawnMenu != null)
                    {
                        unitSpawnMenu.SetActive(false);
                        if (clickingSpawnTile != null)
                        {
                            clickingSpawnTile.toggleSpawnSlotSelection(false);
                        }
                        PlayButtonClickSFX();
                    }
                    clickingSpawnTile = null;
                }
            }
        }
    }

    public void updateUnitPlacementMouseInput()
    {
        if (Input.GetMouseButtonDown(LEFT))
        {
            // Clicks that land on a UI element are left to the UI, so a click on the spawn menu or
            // detail panel never selects a tile behind it.
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                return;
            
            Tile tileClicked = TileMap.checkTileClick (Input.mousePosition);
            if(tileClicked != null) {
                if (tileClicked.isSpawnSlot())
                {
                    // Only slots that belong to the deploying player react; clicking the other
                    // player's slots does nothing, not even closing the menu.
                    if (currentSpawningPlayerId == tileClicked.getSpawnSlotPlayerID())
                    {
                        //check if selected tile is stacked already with max amount
                        if(tileClicked.isUnitStanding() == false)
                        {
                            // clicking empty tile for unit sqaud > 5 => do nothing
                            if (currentSpawningPlayerId == 0)
                            {
                                // Once the squad is full, only occupied slots can still be
                                // selected, so a unit can be replaced or removed but no unit can
                                // be added: with totalSquadSize 5 and 5 placed, an empty slot is
                                // ignored.
                                if(playerOneTotalUnitSpawned >= GameLogic.totalSquadSize)
                                {
                                    return;
                                }
                            }
                            else if (currentSpawningPlayerId == 1)
                            {
                                if(playerTwoTotalUnitSpawned >= GameLogic.totalSquadSize)
                                {
                                    return;
                                }
                            }
                        }

                        // Switching from one selected slot to another resets the last clicked
                        // icon's color to white and closes the detail panel, so stats from the
                        // previous choice do not stay on screen.
                        if(clickingSpawnTile != null)
                        {
                            if (GameLogic.tutorialMode == true)
                            {
                                // do nothing for Tutorial
                            }
                            else
                            {
                                if (UnitSelectButtonBehavior.prevClicked != null)
                                {
                                    ColorBlock colors = UnitSelectButtonBehavior.prevClicked
                                                        .GetComponent<Button>().colors;
                                    colors.normalColor = Color.white;
                                    UnitSelectButtonBehavior.prevClicked
                                        .GetComponent<Button>().colors = colors;
                                }
                                closeUnitDetailPanel();
                            }
                        }

                        // In tutorial mode a click goes through only while the dialog is waiting
                        // for input and the tutorial module accepts this tile; any other click is
                        // swallowed.
                        if (GameLogic.tutorialMode == true)
                        {
                            if (TutorialScene.getDialogState() == TutorialScene.DIALOG_BOX_STATE.WAITING_FOR_INPUT)
                            {
                                // check if communicatin panel allows to proceed the move
                                bool ret = TutorialScene.tutorialModule.updateClickTileOnPos(tileClicked);
                                if (!ret)
                                {
                                    tileClicked = null;
                                    return;
                                }

                                // let the Server knows that the client clicked tile
                                if (isNetworked == true)
                                {
                                    if(GameLogic.getCurrentGameState() == GameLogic.GAME_STATE.UNIT_PLACING
                                        && currentSpawningPlayerId != netMan.playerId)
                                    {
                                        return;
                                    }
                                    else if (GameLogic.getCurrentGameState() != GameLogic.GAME_STATE.UNIT_PLACING
                                        && (int)GameLogic.currentTurn != netMan.playerId)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        TutorialActionMessage tAct = new TutorialActionMessage();
                                        tAct.type = (int)NetworkMessageHandler.ACTION_TYPE.CLICKED_SPAWN_TILE;
                                        tAct.clickedTilePos = tileClicked.getMapPos();
                                        netMan.MessageServer(tAct, MessageTypes.ServerMsgType.TutorialAction);
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                tileClicked = null;
                                return;
                            }
                        }
                        // The Vector2 overload looks the tile up again by map position, the same
                        // entry point a position received from elsewhere would use.
                        activateSpawnMenu(tileClicked.getMapPos());
                    }
                }
                else
                {
                    if (GameLogic.tutorialMode == true)
                    {
                        // do nothing!
                    }
                    else
                    {

                        // A click on a non-spawn tile first closes the detail panel if it is open;
                        // only a later click hides the spawn menu and clears the selection.
                        if (UnitDetailPanel.activeSelf)
                        {
                            // UI Panel takes LEFT Click
                            OnCloseUnitDetailPanel();
                        }
                        else
                        {
                            if (unitSpawnMenu.activeSelf)
                            {
                                unitSpawnMenu.SetActive(false);
                                if (clickingSpawnTile != null)
                                {
                                    clickingSpawnTile.toggleSpawnSlotSelection(false);
                                }
                                PlayButtonClickSFX();
                            }
                            clickingSpawnTile = null;
                        }
                    }
                }
            }
            else
            {
                // The same close behaviour applies when the click hits no tile at all.
                if (GameLogic.tutorialMode == true)
                {
                    // do nothing!
                }
                else
                {

                    if (UnitDetailPanel.activeSelf)
                    {
                        // UI Panel takes LEFT Click
                        OnCloseUnitDetailPanel();
                    }
                    else
                    {
                        if (unitSpawnMenu.activeSelf)
                        {
                            unitSpawnMenu.SetActive(false);
                            if (clickingSpawnTile != null)
                            {
                                clickingSpawnTile.toggleSpawnSlotSelection(false);
                            }
                            PlayButtonClickSFX();
                        }
                        clickingSpawnTile = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Public entry that takes a map position, so a tile can be chosen from just its coordinates;
    /// it looks up the tile and opens the menu there.
    /// </summary>
    public void activateSpawnMenu(Vector2 clickedTilePos)
    {
        activateSpawnMenu(TileMap.GetTileAt(clickedTilePos));
    }

    private void activateSpawnMenu(Tile clickedTile)
    {
        unitSpawnMenu.SetActive(true);
        // The menu is placed at the tile's world position, so it appears over the slot that was
        // clicked.
        unitSpawnMenu.transform.position = clickedTile.getWorldPos();

        // Only one slot is highlighted as selected at a time: the old selection is switched off
        // before the new tile is stored and highlighted.
        if (clickingSpawnTile != null)
        {
            clickingSpawnTile.toggleSpawnSlotSelection(false);
        }
        clickingSpawnTile = clickedTile;
        clickingSpawnTile.toggleSpawnSlotSelection(true);
        PlayButtonClickSFX();
        return;
    }

    public void updateUnitPortrait()
    {
        // Until statsAreInitialized is set by the last spawn confirm, hovering highlights nothing.
        if (statsAreInitialized == false)
        {
            return;
        }
        
        // Do hover display stuff
        Tile tileRollover = TileMap.checkTileClick(Input.mousePosition);
        // Check if a tile was rolled over
        if (tileRollover != null)
        {
            // If a unit stands on the tile
            if (tileRollover.isUnitStanding() == true)
            {
                // Remove hover state of previous unit
                if (prevHoverUnit != null)
                {
                    // Only one unit stats section is highlighted at a time; the old one is
                    // unhighlighted before the new unit is stored.
                    prevHoverUnit.unitStatsSection.SetSectionUnhighlighted();
                }
                prevHoverUnit = tileRollover.getUnit();
                prevHoverUnit.unitStatsSection.SetSectionHighlighted();
            }
            else if (tileRollover.hasCover() == true)
            {
                // Cover is checked by the type string "Breakable" and then cast to BreakableCover;
                // any other cover type leaves the current hover state unchanged.
                if (tileRollover.getCover().getCovertype() == "Breakable")
                {
                    // Remove hover state of previous break cover
                    if (prevHoverCover != null)
                    {
                        prevHoverCover.hideValueBadge();
                    }
                    prevHoverCover = tileRollover.getCover() as BreakableCover;
                    prevHoverCover.showValueBadge();
                }
            }
            else
            {
                // A tile with no unit and no cover clears both the unit highlight and the cover
                // badge.
                if (prevHoverUnit != null)
                {
                    prevHoverUnit.unitStatsSection.SetSectionUnhighlighted();
                }
                if (prevHoverCover != null)
                {
                    prevHoverCover.hideValueBadge();
                }
            }
        }
        else
        {
            // Remove previous non-null tile hover states if no tiles are rolled over
            if (prevHoverUnit != null)
            {
                prevHoverUnit.unitStatsSection.SetSectionUnhighlighted();
            }
            if (prevHoverCover != null)
            {
                prevHoverCover.hideValueBadge();
            }
        }
    }

    public void doRemoveUnit(Vector2 tilePos)
    {
        // The selection is taken from the given position, not from the current selection, so the
        // same removal runs whoever asked for it.
        clickingSpawnTile = TileMap.GetTileAt(tilePos);
        
        if (clickingSpawnTile.isUnitStanding())
        {
            string removeUnitName = clickingSpawnTile.getUnit().getAssetName();
            string removeUnitType = clickingSpawnTile.getUnit().getUnitType();

            // removeSpawningUnit takes the unit's asset name and returns whether that unit was the
            // hero, so a removed hero lets the player place a hero again.
            bool clickUnitIsHero = GameLogic.playerSlots[currentSpawningPlayerId].removeSpawningUnit(removeUnitName);
            if (clickUnitIsHero == true)
            {
                heroSpawned = false;
                // Enable Hero Spawn Button
                HeroSpawnButton.GetComponent<Button>().interactable = true;
                HeroSpawnButton.GetComponent<UnitSelectButtonBehavior>().clickable = true;
                // remove fire anim for bomber
                if (removeUnitType == "Bomber")
                {
                    // A Bomber hero also has a fire animation, which is removed only when the hero
                    // itself goes; grenade animations are removed for any Bomber by the unit's
                    // asset name.
                    UnitAttackAnimationManager.RemoveFire();
                }
            }
            // remove grenades anim for bomber
            if (removeUnitType == "Bomber")
            {
                UnitAttackAnimationManager.RemoveGrenade(removeUnitName);
            }

            // Removing a unit lowers the count by one, so a full squad becomes short by one and
            // the confirm button is disabled until another unit is placed.
            if (currentSpawningPlayerId == Constants.PLAYER_ONE_ID)
            {
                playerOneTotalUnitSpawned--;
            }
            else if (currentSpawningPlayerId == Constants.PLAYER_TWO_ID)
            {
                playerTwoTotalUnitSpawned--;
            }
            spawnConfirmButton.interactable = false;
        }

        // The selection highlight is cleared even when the tile was empty; in that case no counter
        // or button changes.
        clickingSpawnTile.toggleSpawnSlotSelection(false);
        // prevClicked is checked here because ChangePrevClickedUnitIconColor dereferences it
        // without a check.
        if (UnitSelectButtonBehavior.prevClicked != null)
        {
            ChangePrevClickedUnitIconColor();
        }
        hoveringUnitSpawnIcon = null;
        UnitSelectButtonBehavior.prevClicked = null;
        clickingSpawnTile = null;

        // Removal ends with both the detail panel and the spawn menu closed and all selection
        // references cleared.
        closeUnitDetailPanel();
        unitSpawnMenu.SetActive(false);
    }

    /* This is called when one of the unitSpawn icons in the menu that pops up is clicked.
     * Its basically the event handler. */
    public void checkUnitSpawnIconClick()
    {
        // hoveringUnitSpawnIcon must be referenced here, not prevClicked
        // prevClicked changes only on double click, hover changes if you are nearby to the icon
        if (hoveringUnitSpawnIcon == null)
        {
            // A click on the menu while the pointer is over none of its icons does nothing.
            return;
        }

        // Icons are told apart by substrings of their object names; "Remove" wins over the unit
        // names below.
        if (hoveringUnitSpawnIcon.name.Contains("Remove"))
        {
            if (isNetworked == false)
            {
                // A removal needs clickingSpawnTile to be set, which activateSpawnMenu does when
                // the menu opens on a slot.
                doRemoveUnit(clickingSpawnTile.getMapPos());
            }
            else
            {
                // Networked removal only sends the tile position to the server; the local board
                // changes only when doRemoveUnit runs.
                UnitActionMessage unitAct = new UnitActionMessage();
                unitAct.tilePos = clickingSpawnTile.getMapPos();
                netMan.MessageServer(unitAct, MessageTypes.ServerMsgType.UnitRemove);
            }
        }
        else
        {
            string unitType;
            bool isHero;
            // The checks run in order and the first matching substring decides, so "Hitter",
            // "Gunner" and "Bomber" are tried before "Hero".
            if (hoveringUnitSpawnIcon.name.Contains("Hitter"))
            {
                unitType = "Hitter";
                isHero = false;
            }
            else if (hoveringUnitSpawnIcon.name.Contains("Gunner"))
            {
                unitType = "Gunner";
                isHero = false;
            }
            else if (hoveringUnitSpawnIcon.name.Contains("Bomber"))
            {
                unitType = "Bomber";
                isHero = false;
            }
            else if (hoveringUnitSpawnIcon.name.Contains("Hero"))
            {
                isHero = true;
                string factionName;
                if (currentSpawningPlayerId == 0)
                {
                    factionName = GameLogic.playerOneFactionName;
                }
                else
                {
                    factionName = GameLogic.playerTwoFactionName;
                }

                // A hero's class comes from its faction: Manufactory and Knowledge Cabal give a
                // Bomber, Consumer Collective gives a Hitter, and any other faction name gives a
                // Gunner. Names are accepted with or without the space.
                if (factionName == "Manufactory"
                    || factionName == "Knowledge Cabal"
                    || factionName == "KnowledgeCabal")
                {
                    unitType = "Bomber";
                }
                else if (factionName == "Consumer Collective"
                         || factionName == "ConsumerCollective")
                {
                    unitType = "Hitter";
                }
                else
                {
                    unitType = "Gunner";
                }
            }
            else
            {
                // click on background sprite
                return; //do nothing
            }

            /* Check if it's networked */
            if (GameLogic.tutorialMode == true && isNetworked == true)
            {
                // Only in a networked tutorial is the icon click sent to the server instead of
                // opening the panel; a client that is not the spawning or current player sends
                // nothing.
                if (GameLogic.getCurrentGameState() == GameLogic.GAME_STATE.UNIT_PLACING
                    && currentSpawningPlayerId != netMan.playerId)
                {
                    // do nothing
                }
                else if (GameLogic.getCurrentGameState() != GameLogic.GAME_STATE.UNIT_PLACING
                    && (int)GameLogic.currentTurn != netMan.playerId)
                {
                    // do nothing
                }
                else
                {
                    TutorialActionMessage tAct = new TutorialActionMessage();
                    tAct.type = (int)NetworkMessageHandler.ACTION_TYPE.CLICKED_SPAWN_ICON;
                    tAct.spawningUnitType = unitType;
                    tAct.isHero = isHero;
                    netMan.MessageServer(tAct, MessageTypes.ServerMsgType.TutorialAction);
                }
            }
            else
            {
                // In every other case, including networked matches outside the tutorial, the
                // detail panel opens locally with no message.
                displayUnitDetail(unitType, isHero);
            }
        }
    }
    
    private void InitializePauseScreen()
    {
        // The PauseScreen component is fetched once and initialised as part of initUI.
        this.PauseScreen = this.PauseScreenObject.GetComponent<PauseScreen>();
        this.PauseScreen.Init();
    }

    /* opens up the unit detail panel w/ the respective stats for the unit upon clicking the icon */
    public void displayUnitDetail(string unitType, bool hero)
    {
        // Stats are read from unitData keys built from the class name, e.g. "Gunner.hp" and
        // "Gunner.damage.default"; hero and regular units of a class show the same numbers.
        int hp = AssetManager.unitData.getInt(unitType + ".hp");
        int dmg = AssetManager.unitData.getInt(unitType + ".damage.default");
        int splash = AssetManager.unitData.getInt(unitType + ".splashDamage.default");
        int atk_range = AssetManager.unitData.getInt(unitType + ".attackRange");
        int mvt = AssetManager.unitData.getInt(unitType + ".movementRange");
        int armor = AssetManager.unitData.getInt(unitType + ".armor");
        
        // Remove previous model
        if(UnitDetailPanel.activeSelf)
        {
            // When the panel is already open, the previous 3D preview is destroyed first so
            // switching icons does not stack models.
            Destroy(UnitPreviewObject);
        }

        // Building 3D Model Preview
        UnitDetailPanel.SetActive(true);
        SpawningUnitHp.text = hp.ToString();
        SpawningUnitDamage.text = dmg.ToString();
        SpawningUnitSplashDamage.text = splash.ToString();
        SpawningUnitAttackRange.text = atk_range.ToString();
        SpawningUnitMovementRange.text = mvt.ToString();
        SpawningUnitArmor.text = armor.ToString();

        string factionName;
        if (currentSpawningPlayerId == 0)
        {
            factionName = GameLogic.playerOneFactionName;
        }
        else
        {
            factionName = GameLogic.playerTwoFactionName;
        }
        // The faction of the deploying player is used, so both players see their own faction's
        // models and logo.
        SpawningUnitFaction.text = factionName.ToUpper();

        // Spaces are removed to build asset paths: "Consumer Collective" gives "UI/Faction
        // Logos/ConsumerCollectiveIcon".
        var temp = factionName.Replace(" ", string.Empty);
        //Load the faction shield icon
        SpawningUnitFactionImage.sprite = Resources.Load<Sprite>("UI/Faction Logos/" + temp + "Icon");

        SpawningUnitClass.text = unitType.ToUpper();
        SpawningUnitName.text = unitType.ToUpper();

        if (hero == true)
        {
            UnitSpecialAbilityPanel.SetActive(true);
            SpawningUnitHeroName.enabled = true;
            SpawningUnitHeroMark.enabled = true;
            
            // The hero nickname is read from factionData key "<Faction>.<Class>.nickName", shown
            // as is, then stripped of spaces and double quotes for use in file paths.
            var heroName = AssetManager.factionData.getString (factionName.Replace (" ", string.Empty) + "." + unitType + ".nickName");
            SpawningUnitHeroName.text = heroName;
            heroName = heroName.Replace (" ", string.Empty).Replace("\"", string.Empty);
            
            // At least three passive ids are expected under "<Faction>.<Class>.passives"; each
            // icon sprite is "Unit/HeroPassiveIcons/<nick>/<nick>_<id with underscores removed>".
            List<string> heroPassiveIDs = AssetManager.factionData.getKeySet (factionName.Replace (" ", string.Empty) + "." + unitType + ".passives");
            HeroPassive1.GetComponent<Image>().sprite = Resources.Load<Sprite>("Unit/HeroPassiveIcons/" + heroName + 
                                                            "/" + heroName + "_" + heroPassiveIDs[0].Replace("_", string.Empty));
            HeroPassive2.GetComponent<Image>().sprite = Resources.Load<Sprite>("Unit/HeroPassiveIcons/" + heroName + 
                                                            "/" + heroName + "_" + heroPassiveIDs[1].Replace("_", string.Empty));
            HeroPassive3.GetComponent<Image>().sprite = Resources.Load<Sprite>("Unit/HeroPassiveIcons/" + heroName + 
                                                            "/" + heroName + "_" + heroPassiveIDs[2].Replace("_", string.Empty));
  
            // Heroes load their preview from the faction's Hero folder by nickname, regular units
            // from "Unit/<Faction>/<Class>/<Class>PreviewPrefab".
            string assetDirectory = "Unit/" + factionName.Replace (" ", string.Empty) + "/Hero/" + heroName + "PreviewPrefab";                          
            UnitPreviewObject = (Instantiate(Resources.Load<Transform>(assetDirectory),
                new Vector3(0, 0, 0), UnitPosObject.transform.rotation) as Transform).gameObject;
        }
        else // Normal Unit
        {
            UnitSpecialAbilityPanel.SetActive(false);
            SpawningUnitHeroName.enabled = false;
            SpawningUnitHeroMark.enabled = false;

            string assetDirectory = "Unit/" + factionName.Replace (" ", string.Empty) + "/" + unitType + "/" + unitType + "PreviewPrefab";
            UnitPreviewObject = (Instantiate(Resources.Load<Transform>(assetDirectory),
                new Vector3(0, 0, 0), UnitPosObject.transform.rotation) as Transform).gameObject;
        }

        // The preview is parented to UnitPosObject and moved onto it, so it shows at the panel's
        // model spot.
        UnitPreviewObject.SetActive(true);
        UnitPreviewObject.transform.SetParent(UnitPosObject.transform);
        UnitPreviewObject.transform.position = UnitPosObject.transform.position;
        UnitPreviewObject.transform.localScale = new Vector3(104, 104, 1);

        /* Activate Icon hovering effect on clicked HeroPassiveIcons */
        HeroPassiveIconBehavior.OnUnitDetailPanelOpen(unitType, factionName.Replace(" ", string.Empty));
    }

    /// <summary>
    /// Thin static accessor over GameLogic.currentTurn.
    /// </summary>
    public static GameLogic.GAME_TURN whosTurnIsIt()
    {
        return GameLogic.currentTurn;
    }

    /// <summary>
    /// Called from outside this class as the pointer enters a spawn icon; the last icon entered is
    /// the one the next click acts on.
    /// </summary>
    public static void OnPointerEnterOnSpawnIcon(GameObject button)
    {
        hoveringUnitSpawnIcon = button;
    }

    /// <summary>
    /// Static accessors that pass through GameLogic values for other classes.
    /// </summary>
    public static int getSquadSize()
    {
        return GameLogic.totalSquadSize;
    }

    /// <summary>
    /// Networked confirm only sends a message to the server; the spawn phase moves on when
    /// doConfirmUnitSpawn runs.
    /// </summary>
    public void OnConfirmingUnitSpawn()
    {
        if (isNetworked == false)
        {
            doConfirmUnitSpawn();
        }
        else
        {
            netMan.MessageServer(string.Empty, MessageTypes.ServerMsgType.ConfirmSpawn);
        }
    }

    public void doConfirmUnitSpawn()
    {
        // Every call counts as one player's confirm and shows that player's stats panel and relic
        // swap interface before deciding whether placement is over.
        spawnConfirmCount++;

        // currentPlayer is the player confirming now; currentSpawningPlayerId is only switched
        // later in the else branch.
        Player currentPlayer = GameLogic.getPlayerByID(currentSpawningPlayerId);
        currentPlayer.DisplayStatsPanel();
        currentPlayer.InitializeRelicSwapInterface();

        // With two players the first confirm (count 1) hands over to the other player and the
        // second (count 2) starts the game.
        if (spawnConfirmCount == GameLogic.totalPlayerNumber)
        {
            /* When moving on to the next player, unhighlight all of the spawn slots. */
            TileMap.toggleHighlightSpawnSlot(Constants.PLAYER_ONE_ID, false);
            TileMap.toggleHighlightSpawnSlot(Constants.PLAYER_TWO_ID, false);

            // startGame runs before statsAreInitialized is set, so hovering stays off until the
            // board is fully set up.
            startGame();

            statsAreInitialized = true;

            // The last player's stats panel is filled and then deactivated; doEndTurn activates
            // panels by turn from here on.
            currentPlayer.populateStatsPanel();

            currentPlayer.DeactivatePanel();

            // In a networked tutorial the lesson is told that placement is finished.
            if (isNetworked == true && GameLogic.tutorialMode == true)
            {
                GameObject tutorialObject = GameObject.Find("Tutorial");
                tutorialObject.GetComponent<TutorialScene>().finishState();
            }
        }
        else
        {
            // The confirming player's panel is filled and shown while the other player deploys.
            currentPlayer.populateStatsPanel();

            currentPlayer.ActivatePanel();

            TileMap.toggleHighlightSpawnSlot(currentSpawningPlayerId, false);

            /* if the spawning player is playerOne then move onto playerTwo's spawn position. */
            if (currentSpawningPlayerId == Constants.PLAYER_ONE_ID)
            {
                // The spawning id flips between the two player ids; any other id is left
                // unchanged.
                currentSpawningPlayerId = Constants.PLAYER_TWO_ID;
            }
            /* if the spawning player is playerTwo then move onto playerOne's spawn position. */
            else if (currentSpawningPlayerId == Constants.PLAYER_TWO_ID)
            {
                currentSpawningPlayerId = Constants.PLAYER_ONE_ID;
            }

            // Reactivate Hero Spawn Button
            HeroSpawnButton.GetComponent<Button>().interactable = true;
            // heroSpawned is shared between players, so it is reset here to let the next player
            // place their own hero.
            HeroSpawnButton.GetComponent<UnitSelectButtonBehavior>().clickable = true;
            heroSpawned = false;

            TileMap.toggleHighlightSpawnSlot(currentSpawningPlayerId, true);

            /* reset the camera to the new player's center position */
            Vector2 nextPlayerCenterPos = TileMap.calculateSpawnCenterPos(currentSpawningPlayerId);
            // The camera moves to the next player's spawn area.
            MainCameraController.moveCameraTo(nextPlayerCenterPos, true);

            spawnConfirmButton.interactable = false;
            // Networked: only the client now deploying sees the confirm button; it stays disabled
            // until that player's squad is full.
            if (isNetworked == true && currentSpawningPlayerId != netMan.playerId)
            {
                // while the other player deploys, in the meantime hide the confirm button
                spawnConfirmButton.gameObject.SetActive(false);
            }
            else
            {
                spawnConfirmButton.gameObject.SetActive(true);
            }
        }
    }

    public void startGame()
    {
        // Every player's spawn slot highlight is removed, not only the two fixed ids used in
        // doConfirmUnitSpawn.
        for (int i = 0; i < GameLogic.totalPlayerNumber; i++)
        {
            TileMap.toggleHighlightSpawnSlot(i, false);
        }
        // Relic spots need relicScoreboard, so its assignment during start-up must come first.
        relicScoreboard.InitRelicSpots();

        // The end turn button goes to the left side when player one starts and to the right
        // otherwise.
        RepositionEndTurnButton(whosTurnIsIt() == GameLogic.GAME_TURN.PLAYER_ONE_TURN);

        /* Activate the 'End Turn' button so the user can move onto the next player. */
        if (isNetworked == false || netMan.playerId == (int)GameLogic.currentTurn)
        {
            // Networked: the button is shown only on the client whose player id has the opening
            // turn.
            endTurnButton.SetActive(true);
        }

        // Each player builds their relic holder before turns begin.
        BuildPlayerRelicHolders();

        /* Set the current State of the GameWorld. This determines what happens when the user right
                     * or left clicks on a tile. */
        GameLogic.currentState = GameLogic.GAME_STATE.IDLE;

        /* set the begining turn of the game. */
        foreach (Player p in GameLogic.playerSlots)
        {
            // The starting player gets their turn; if they already hold GameLogic.totalRelicToWin
            // relics, the game ends at once. currentState was set to IDLE before this loop and
            // nothing later resets it, so an instant win leaves it at OVER.
            if (p.getID() == (int)GameLogic.currentTurn)
            {
                p.enableTurn();
                if (p.totalRelics() >= GameLogic.totalRelicToWin)
                {
                    relicCheckAlert.SetActive(false);
                    DisplayWinnerSplash(p.getID());
                    this.endGame();
                }
            }
            else
            {
                p.disableTurn();
            }
        }

        /* Deactivate the 'Confirm Spawn' button since the spawning phase ended. */
        spawnConfirmButton.gameObject.SetActive(false);

        /* Close menu access */
        unitSpawnMenu.SetActive(false);

        /* Set boolean flag denoting the play phase of the game has begun */
        GameLogic.gameStarted = true;

        /* Close Camera */
        MainCameraController.zoomCameraTo(20f, true);
        // The camera zooms to 20 and centers on map position (0, 0) for the play phase.
        MainCameraController.moveCameraTo(new Vector2(0, 0), true);
    }


    /* check if no. of players still remaining is <= 1. */
    public void checkWinCondition()
    {
        // Counts players still in the game: with two players and one who hasLost, the count drops
        // to 1.
        int definedNumberOfPlayers = GameLogic.totalPlayerNumber;
        /* go alive players and end the game when only a player is left standing. */
        foreach (Player p in GameLogic.playerSlots)
        {
            if (p.hasLost())
            {
                definedNumberOfPlayers--;
            }
        }

        // At one or fewer players left, the game ends and the relic check alert is hidden.
        if (definedNumberOfPlayers <= 1)
        {
            // transition to OVER
            relicCheckAlert.SetActive(false);
            endGame();
            // The winner is taken as the player whose turn it is; at zero players left, no winner
            // is shown.
            if (definedNumberOfPlayers == 1)
            {
                DisplayWinnerSplash((int)GameLogic.currentTurn);
            }
        }

    }

    /*check who is eligible for relic check  */
    private void checkRelicCheckStatus()
    {
        // The first player in slot order who holds at least totalRelicToWin relics becomes the
        // relic-check player; later players are not checked.
        foreach (Player p in GameLogic.playerSlots)
        {
            /* the first player who is in relic check eligible */
            if (p.totalRelics() >= GameLogic.totalRelicToWin)
            {
                // Runs every frame, so the relic-check player is dropped as soon as their relic
                // count falls below the threshold.
                inRelicCheckPlayerId = p.getID();
                return; // there should be only one player
            }
        }

        // Set flags to clear out relic check
        inRelicCheckPlayerId = -1;
        // With nobody holding enough relics, the waiting flag and the alert are cleared too.
        playerWaitedForRelicCheck = false;
        relicCheckAlert.SetActive(false);
    }

    /* This method transitions from playtime to game over in the GameWorld. */
    public void endGame()
    {
        // Hides the end turn button and sets state OVER; Update then stops running game logic.
        endTurnButton.gameObject.SetActive(false);
        GameLogic.currentState = GameLogic.GAME_STATE.OVER;
    }


    public static int getTotalPlayers()
    {
        return GameLogic.totalPlayerNumber;
    }

    /// <summary>
    /// Plays the shared "ButtonClickSFX" through SoundManager; other classes can call it since it
    /// is static.
    /// </summary>
    public static void PlayButtonClickSFX()
    {
        SoundManager.playMiscSFX("ButtonClickSFX");
    }

    /* Sender function. */
    public void OnEndTurnButtonClick()
    {
        // Networked end turn only sends a message to the server; the turn changes when doEndTurn
        // runs.
        if (isNetworked == false)
        {
            doEndTurn();
        }
        else
        {
            netMan.MessageServer(string.Empty, MessageTypes.ServerMsgType.EndTurn);
        }

    }
    public void doEndTurn()
    {
        // The player ending the turn has their turn disabled and their headshots refreshed before
        // any switch.
        GameLogic.playerSlots[(int)GameLogic.currentTurn].disableTurn();
        GameLogic.playerSlots[(int)GameLogic.currentTurn].RefreshHeadshots();

        // Highlights from the ending turn are cleared and the state is reset to IDLE, so no
        // selection carries into the next turn.
        TileMap.clearHighlight();
        TileMap.clearUnitSelectHighlight();

        /* Reset state */
        GameLogic.currentState = GameLogic.GAME_STATE.IDLE;

        /* if it's playerOne's turn then it's going to playerTwo's turn after the player ends the current turn. */
        if ((int)whosTurnIsIt() == Constants.PLAYER_ONE_ID)
        {
            /* Get the playerSlots and set them up accordingly */
            GameLogic.playerSlots[Constants.PLAYER_TWO_ID].ActivatePanel();
            // Player ids are used as indices into playerSlots, so slot 0 must be player one and
            // slot 1 player two.
            GameLogic.playerSlots[Constants.PLAYER_ONE_ID].DeactivatePanel();

            // Locally, the button moves to the next player's side; networked, it stays where it is
            // and is shown only on the client of the player who acts next.
            if (isNetworked == false)
            {
                RepositionEndTurnButton(false);
            }
            else
            {
                if (netMan.playerId == Constants.PLAYER_ONE_ID)
                {
                    endTurnButton.SetActive(false);
                }
                else
                {
                    endTurnButton.SetActive(true);
                }
            }

            GameLogic.playerSlots[Constants.PLAYER_ONE_ID].disableTurn();
            GameLogic.playerSlots[Constants.PLAYER_TWO_ID].enableTurn();
            // The ending player's id is passed so a waiting opponent of the relic-check player can
            // be marked.
            updateRelicCheckOnEndingTurn(Constants.PLAYER_ONE_ID);
        }
        /* if it's playerTwo's turn then it's going to playerOne's turn after the player ends the current turn. */
        else
        {
            /* Get the playerSlots and set them up accordingly */
            GameLogic.playerSlots[Constants.PLAYER_ONE_ID].ActivatePanel();
            GameLogic.playerSlots[Constants.PLAYER_TWO_ID].DeactivatePanel();

            if (isNetworked == false)
            {
                RepositionEndTurnButton(true);
            }
            else
            {
                // Mirror of the branch above: the button shows only on player one's client.
                if (netMan.playerId != Constants.PLAYER_ONE_ID)
                {
                    endTurnButton.SetActive(false);
                }
                else
                {
                    endTurnButton.SetActive(true);
                }
            }

            GameLogic.playerSlots[Constants.PLAYER_TWO_ID].disableTurn();
            GameLogic.playerSlots[Constants.PLAYER_ONE_ID].enableTurn();
            updateRelicCheckOnEndingTurn(Constants.PLAYER_TWO_ID);

        }


        // These between-turn effects (tile damage, low cover decay, relic shield countdown) run
        // after the turn owner switch and before GameLogic.endTurn.
        GameLogic.takeTileDamage();

        /* compute if any low cover is due to be degraded */
        GameLogic.updateLowCoverDegrades();

        // UpdateRelicCheck compares inRelicCheckPlayerId with currentTurn as left by
        // GameLogic.endTurn.
        TileMap.countDownRelicShield();

        /* End Turn and start cycling new turn. */
        GameLogic.endTurn();

        /* Check if any players are conditioned to win due to # of relics held */
        UpdateRelicCheck();
    }

    /* marks that the opponent has waited a turn while the other player is in relic check */
    private void updateRelicCheckOnEndingTurn(int endingPlayerId)
    {
        // Nothing to mark while no player is in relic check.
        if (inRelicCheckPlayerId == -1)
        {
            return;
        }

        // The flag is set only when the player ending the turn is the opponent of the relic-check
        // player: if player two is in relic check and player one ends, the flag becomes true.
        if (endingPlayerId == Constants.PLAYER_ONE_ID)
        {
            if (inRelicCheckPlayerId == Constants.PLAYER_TWO_ID)
            {
                playerWaitedForRelicCheck = true;
            }
        }
        else
        {
            if (inRelicCheckPlayerId == Constants.PLAYER_ONE_ID)
            {
                playerWaitedForRelicCheck = true;
            }
        }
    }

    /* shows the relic check alert, or declares the winner when the relic check player's turn comes back */
    private void UpdateRelicCheck()
    {
        // Three cases: no relic-check player (-1) changes nothing; a relic-check player facing the
        // other player's turn shows the alert; the relic-check player getting the turn back wins.
        bool notRelicCheckPlayersTurn = (int)whosTurnIsIt() != inRelicCheckPlayerId;
        if (inRelicCheckPlayerId > -1 && notRelicCheckPlayersTurn)
        {
            // Networked, the alert is shown only on the client whose turn it now is.
            if (isNetworked == true && (int)GameLogic.currentTurn != netMan.playerId)
            {
                return;
            }
            relicCheckAlert.SetActive(true);
        }
        else if (notRelicCheckPlayersTurn == false)
        {
            // Example: player two (id 1) reached the relic threshold; when the turn comes back to
            // id 1 without losing relics, "Player 2 wins!" appears and the game ends.
            relicCheckAlert.SetActive(false);
            DisplayWinnerSplash((int)whosTurnIsIt());
            endGame();
        }
    }

    public void OnTopViewButtonClick()
    {
        // Each call reads isTopViewMode when it runs; from off, the first call gets true, and the
        // second gets true too unless the first call has already changed the camera mode.
        GameLogic.toggleTopViewMode(!MainCameraController.isTopViewMode());
        MainCameraController.SetTopViewModeOn(!MainCameraController.isTopViewMode());
    }

    /// <summary>
    /// Indexes playerSlots directly by id.
    /// </summary>
    public static Player GetPlayerByID(int id)
    {
        return GameLogic.playerSlots[id];
    }

    private void UpdateEndTurnSprite()
    {
        // Runs every frame in play and loads "UI/Buttons/EndTurnButtonGlow" when the current
        // player isPlayerDone, otherwise "UI/Buttons/EndTurnButton".
        Player currentPlayer = GameLogic.playerSlots[(int)GameLogic.currentTurn];
        string postfixString = "";
        if (currentPlayer.isPlayerDone())
        {
            postfixString = "Glow";
        }
        string spriteString = "UI/Buttons/EndTurnButton" + postfixString;
        Sprite end_turn_sprite = Resources.Load<Sprite>(spriteString);
        endTurnButton.GetComponent<Button>().image.sprite = end_turn_sprite;
    }

    /*  called when switching players in a turn */
    public void RepositionEndTurnButton(bool positionForPlayerOne)
    {
        float p1Height = playerOneLabel.GetComponent<RectTransform>().rect.height;
        // Positions are in screen pixels: on a 1080-pixel-high screen with a 100-pixel label, y =
        // 1080 - 100 - 50 = 930.
        float yOfP1 = Screen.height - p1Height - 50;

        if (positionForPlayerOne == true)
        {
            float x = 38;
            Vector3 position = new Vector3(x, yOfP1, 0);
            endTurnButton.transform.position = position;
        }
        else
        {
            // On the right side x = Screen.width - button width + 30, e.g. 1920 - 200 + 30 = 1750
            // for a 200-pixel-wide button.
            Rect endTurnRect = endTurnButton.GetComponent<RectTransform>().rect;
            float x = Screen.width - endTurnRect.width + 30;
            Vector3 position = new Vector3(x, yOfP1, 0);
            endTurnButton.transform.position = position;
        }
    }

    public void RepositionConfirmSpawnButton(int id)
    {

        // A hidden confirm button is not moved, which keeps the per-frame call from Update cheap
        // on the client that is not deploying.
        if (spawnConfirmButton.gameObject.activeInHierarchy == false)
        {
            return;
        }
        float p1Height = playerOneLabel.GetComponent<RectTransform>().rect.height;
        float yOfP1 = Screen.height - p1Height - 50;
        // Id 0 uses the left spot; every other id uses the right spot, same rules as
        // RepositionEndTurnButton.
        if (id == 0)
        {
            float x = 38;
            Vector3 position = new Vector3(x, yOfP1, 0);
            spawnConfirmButton.transform.position = position;
        }
        else
        {
            Rect confirmRect = spawnConfirmButton.GetComponent<RectTransform>().rect;
            float x = Screen.width - confirmRect.width + 30;
            Vector3 position = new Vector3(x, yOfP1, 0);
            spawnConfirmButton.transform.position = position;
        }
    }

    public void DisplayWinnerSplash(int winnerId)
    {
        // Player ids are zero-based, so winnerId 0 is shown as "Player 1 wins!".
        winnerLabel.text = "Player " + (winnerId + 1) + " wins!";
        winnerPanel.gameObject.SetActive(true);
    }

    public void OnCloseUnitDetailPanel()
    {
        // Requires UnitSelectButtonBehavior.prevClicked to be set, since
        // ChangePrevClickedUnitIconColor uses it without a null check.
        closeUnitDetailPanel();
        ChangePrevClickedUnitIconColor();
        UnitSelectButtonBehavior.prevClicked = null;
        hoveringUnitSpawnIcon = null;
    }

    public void OnSpawnUnitButtonClick()
    {
        if (isNetworked == false)
        {
            UnitDetailPanel.SetActive(false);
            // The typed name replaces the uppercase class label only when the field is enabled and
            // not empty.
            if (SpawningUnitNameInputField.enabled == true
                && SpawningUnitNameInputField.text.Length > 0)
            {
                SpawningUnitName.text = SpawningUnitNameInputField.text.ToUpper();
            }

            ChangePrevClickedUnitIconColor();
            string clickedName = UnitSelectButtonBehavior.prevClicked.name;
            // The class is the icon's object name before "Selection", e.g. "GunnerSelection" gives
            // "Gunner" and "HeroSelection" gives "Hero"; a name without "Selection" makes IndexOf
            // return -1 and Substring throw.
            string unitType = clickedName.Substring(0, clickedName.IndexOf("Selection"));
            string unitName = SpawningUnitNameInputField.text;
            string heroName = SpawningUnitHeroName.text.Replace("\"", string.Empty).Replace(" ", string.Empty);

            // With no name typed, the unit is named after the class label set by
            // displayUnitDetail, e.g. "GUNNER".
            if (unitName == string.Empty)
            {
                unitName = SpawningUnitClass.text;
            }

            Vector2 clickedTilePos = clickingSpawnTile.getMapPos();
            // selectedButtonId can be -1 when no passive was picked; spawnUnit then uses the first
            // passive.
            int heroPassiveID = HeroPassiveIconBehavior.selectedButtonId;

            // The class label is passed lowercased, e.g. "bomber", and spawnUnit uses it as the
            // unit type when the icon was the hero.
            spawnUnit(unitName, unitType, heroPassiveID, clickedTilePos,
                SpawningUnitClass.text.ToLower(), heroName);

            /* Traditional way to clear reference */
            UnitSelectButtonBehavior.prevClicked = null;
            hoveringUnitSpawnIcon = null;
            // clickingSpawnTile is cleared only after spawnUnit, which sets it again from the
            // position and needs it until it finishes.
            clickingSpawnTile = null;

            PlayButtonClickSFX();

            // in case player cliked on change button, disabled it when unit spawned
            MainCameraController.blockInput = false;
        }
        else
        {
            // Networked: only the client allowed to act (the deploying player during placement,
            // the current turn otherwise) sends the spawn request.
            if (GameLogic.getCurrentGameState() == GameLogic.GAME_STATE.UNIT_PLACING
                && currentSpawningPlayerId != netMan.playerId)
            {
                // do nothing
            }
            else if (GameLogic.getCurrentGameState() != GameLogic.GAME_STATE.UNIT_PLACING
                && (int)GameLogic.currentTurn != netMan.playerId)
            {
                // do nothing
            }
            else
            {
                UnitDetailPanel.SetActive(false);
                string clickedName = UnitSelectButtonBehavior.prevClicked.name;
                SpawnUnitMessage spawnMsg = new SpawnUnitMessage();
                spawnMsg.unitType = clickedName.Substring(0, clickedName.IndexOf("Selection"));
                // The raw input text is sent, so an empty name stays empty in the message instead
                // of falling back to the class label as in the local path.
                spawnMsg.unitName = SpawningUnitNameInputField.text;
                spawnMsg.tilePos = clickingSpawnTile.getMapPos();
                spawnMsg.heroPassive = HeroPassiveIconBehavior.selectedButtonId;
                spawnMsg.spawningUnitText = SpawningUnitClass.text.ToLower();
                spawnMsg.heroName = SpawningUnitHeroName.text.Replace("\"", string.Empty).Replace(" ", string.Empty);
                netMan.MessageServer(spawnMsg);
            }
        }
    }

    /* other clients call this function to bypass the name input prompt */
    public void spawnUnit(string unitName, string unitType, int heroPassive, Vector2 tilePos, string spawningUnitClass, string heroName)
    {
        // The tile is looked up from the position so the same call works whether the request came
        // from this client or from elsewhere.
        clickingSpawnTile = TileMap.GetTileAt(tilePos);

        bool isHero = false;
        // A hero request switches its type to the class passed in, e.g. "bomber", which is
        // capitalised below before the faction lookup.
        if (unitType == "Hero")
        {
            isHero = true;
            unitType = spawningUnitClass;
        }

        // The faction name is used as stored in playerSlots, without removing spaces, in the
        // factionData key built below.
        string currentSpawningPlayerFactionName = GameLogic.playerSlots[currentSpawningPlayerId].factionName;

        /* if it's a standing unit. */
        if (clickingSpawnTile.isUnitStanding())
        {
            // An occupied slot is replaced: the old unit is removed first, with the same hero
            // button and Bomber animation cleanup as doRemoveUnit, and the squad count stays
            // unchanged.
            string removeUnitName = clickingSpawnTile.getUnit().getAssetName();
            string removeUnitType = clickingSpawnTile.getUnit().getUnitType();
            bool clickUnitIsHero = GameLogic.playerSlots[currentSpawningPlayerId].removeSpawningUnit(removeUnitName);
            if (clickUnitIsHero == true)
            {
                heroSpawned = false;
                // Reenable Hero Spawn Button
                HeroSpawnButton.GetComponent<Button>().interactable = true;
                HeroSpawnButton.GetComponent<UnitSelectButtonBehavior>().clickable = true;
                // remove fire anim for bomber
                if (removeUnitType == "Bomber")
                {
                    UnitAttackAnimationManager.RemoveFire();
                }
            }
            // remove grenades anim for bomber
            if (removeUnitType == "Bomber")
            {
                UnitAttackAnimationManager.RemoveGrenade(removeUnitName);
            }

        }
        /* if it's an empty cell */
        else
        {
            // Only a spawn on an empty slot increases the deploying player's count.
            if (currentSpawningPlayerId == Constants.PLAYER_ONE_ID)
            {
                playerOneTotalUnitSpawned++;
            }
            else if (currentSpawningPlayerId == Constants.PLAYER_TWO_ID)
            {
                playerTwoTotalUnitSpawned++;
            }
        }


        // A hero is placed only when none is on the board yet; otherwise the request takes the
        // regular spawnUnit path with the unit type as it stands.
        if (isHero == true && heroSpawned == false)
        {
            // -1 means no passive was picked, so the first passive is used.
            if (heroPassive == -1)
                heroPassive = 0;

            /* Fetch Faction Data */
            string unitTypeCaps = unitType[0].ToString().ToUpper() + unitType.Substring(1);
            // The first letter is uppercased, e.g. "bomber" gives "Bomber", to build the key
            // "<Faction>.Bomber.passives"; heroPassive indexes that list.
            string key = currentSpawningPlayerFactionName + "." + unitTypeCaps + ".passives";
            List<string> heroPassiveIDs = AssetManager.factionData.getKeySet(key);

            GameLogic.playerSlots[currentSpawningPlayerId].spawnHeroUnit(null, unitName, heroName, unitTypeCaps,
                heroPassiveIDs[heroPassive], currentSpawningPlayerFactionName, clickingSpawnTile.getMapPos());
            heroSpawned = true;
            // Disable Hero Spawn Button
            HeroSpawnButton.GetComponent<Button>().interactable = false;
            HeroSpawnButton.GetComponent<UnitSelectButtonBehavior>().clickable = false;
        }
        else
        {
            // Regular units are created by the player's spawnUnit with the same faction and the
            // selected tile's position.
            GameLogic.playerSlots[currentSpawningPlayerId].spawnUnit(null,
                unitName, unitType, currentSpawningPlayerFactionName, clickingSpawnTile.getMapPos());
        }

        // The confirm button is enabled only once the squad is full: with totalSquadSize 5, the
        // fourth unit leaves it disabled and the fifth enables it.
        if (currentSpawningPlayerId == Constants.PLAYER_ONE_ID)
        {
            if (playerOneTotalUnitSpawned >= GameLogic.totalSquadSize)
            {
                spawnConfirmButton.interactable = true;
            }
            else
            {
                spawnConfirmButton.interactable = false;
            }
        }
        else if (currentSpawningPlayerId == Constants.PLAYER_TWO_ID)
        {
            if (playerTwoTotalUnitSpawned >= GameLogic.totalSquadSize)
            {
                spawnConfirmButton.interactable = true;
            }
            else
            {
                spawnConfirmButton.interactable = false;
            }
        }

        unitSpawnMenu.SetActive(false);
        closeUnitDetailPanel();
        // The spawn menu and detail panel close and the slot loses its selection highlight after
        // every spawn.
        clickingSpawnTile.toggleSpawnSlotSelection(false);
    }

    public void doUnitSpawn(string unitName, string unitType, int heroPassive, Vector2 tilePos)
    {
        bool isHero = false;
        if (unitType == "Hero")
        {
            return; // hero must be spawned by spawnUnit()            
        }

        // Like spawnUnit, but for regular units only: replacing a unit here removes it without the
        // hero button or Bomber animation cleanup.
        Tile tileClicked = TileMap.GetTileAt(tilePos);
        string currentSpawningPlayerFactionName = GameLogic.playerSlots[currentSpawningPlayerId].factionName;

        /* if it's a standing unit. */
        if (tileClicked.isUnitStanding())
        {
            // The replaced unit is only removed from the player's slot; the squad count stays
            // unchanged.
            string removeUnitName = tileClicked.getUnit().getAssetName();
            GameLogic.playerSlots[currentSpawningPlayerId].removeSpawningUnit(removeUnitName);

        }
        /* if it's an empty cell */
        else
        {
            if (currentSpawningPlayerId == Constants.PLAYER_ONE_ID)
            {
                playerOneTotalUnitSpawned++;
            }
            else if (currentSpawningPlayerId == Constants.PLAYER_TWO_ID)
            {
                playerTwoTotalUnitSpawned++;
            }
        }

        // Uses the position passed in, not clickingSpawnTile, so the current selection is left
        // unchanged.
        GameLogic.playerSlots[currentSpawningPlayerId].spawnUnit(null,
         unitName, unitType, currentSpawningPlayerFactionName, tilePos);

        // Same confirm rule as spawnUnit: enabled once the deploying player's count reaches
        // totalSquadSize.
        if (currentSpawningPlayerId == Constants.PLAYER_ONE_ID)
        {
            if (playerOneTotalUnitSpawned >= GameLogic.totalSquadSize)
            {
                spawnConfirmButton.interactable = true;
            }
            else
            {
                spawnConfirmButton.interactable = false;
            }
        }
        else if (currentSpawningPlayerId == Constants.PLAYER_TWO_ID)
        {
            if (playerTwoTotalUnitSpawned >= GameLogic.totalSquadSize)
            {
                spawnConfirmButton.interactable = true;
            }
            else
            {
                spawnConfirmButton.interactable = false;
            }
        }

        unitSpawnMenu.SetActive(false);
        closeUnitDetailPanel();
        tileClicked.toggleSpawnSlotSelection(false);
    }

    public void ChangePrevClickedUnitIconColor()
    {
        // ColorBlock is a struct, so it is copied, changed and assigned back; changing the copy
        // alone would not affect the button.
        ColorBlock colors = UnitSelectButtonBehavior.prevClicked
                            .GetComponent<Button>().colors;
        colors.normalColor = Color.white;
        UnitSelectButtonBehavior.prevClicked
            .GetComponent<Button>().colors = colors; ;
    }

    /// <summary>
    /// Stops camera zoom while the player types a name; OnConfirmNameChange or a local spawn turns
    /// it back on.
    /// </summary>
    public void OnChangeNameButtonClick()
    {
        // disable zoom in/out
        MainCameraController.blockInput = true;
    }

    public void OnConfirmNameChange()
    {
        // An empty name leaves the label unchanged and camera input still blocked.
        if (SpawningUnitNameInputField.text.Length == 0)
        {
            return;
        }
        else
        {
            SpawningUnitName.text = SpawningUnitNameInputField.text.ToUpper();
            MainCameraController.blockInput = false;
        }
    }

    public void OnNameChange()
    { // Called twice if input name because of new line added from enter key
        string temp = SpawningUnitNameInputField.text;
        // Names are cut to 15 characters and uppercased: a 17-character input keeps its first 15
        // letters in capitals.
        if (temp.Length > 15)
        {
            temp = temp.Substring(0, 15);
        }
        SpawningUnitNameInputField.text = temp.ToUpper();
    }

    public void closeUnitDetailPanel()
    {
        // Destroys the 3D preview along with hiding the panel, and tells HeroPassiveIconBehavior
        // the panel closed.
        Destroy(UnitPreviewObject);
        UnitDetailPanel.SetActive(false);

        HeroPassiveIconBehavior.OnUnitDetailPanelClose();
    }

    public void OnHomeButtonClick()
    {
        // During play the exit needs confirming through ConfirmExitAlert; in the opening menu or
        // after game over the "Main Menu" scene loads at once.
        if (GameLogic.currentState != GameLogic.GAME_STATE.OPENING_MENU
            && GameLogic.currentState != GameLogic.GAME_STATE.OVER)
        {
            ConfirmExitAlert.SetActive(true);
        }
        else
        {
            // not on game play state
            Application.LoadLevel("Main Menu");
        }
    }

    public static void ShowUnitSpotlight(Unit unit)
    {
        // The halo is found by its type name and switched on through reflection on its "enabled"
        // property; a unit with no Halo component is left unchanged.
        Component halo = unit.getAsset().GetComponent("Halo");
        if (halo != null)
        {
            halo.GetType().GetProperty("enabled").SetValue(halo, true, null);
        }
    }

    public static void HideUnitSpotlight(Unit unit)
    {
        Component halo = unit.getAsset().GetComponent("Halo");
        if (halo != null)
        {
            halo.GetType().GetProperty("enabled").SetValue(halo, false, null);
        }
    }

    private void DisplayOptionButtons()
    {
        // The back-to-menu button is looked up by name and hidden only if it exists in the loaded
        // scene.
        GameObject backToMenuButtonObj = GameObject.Find("BackToMenuButton");
        if (backToMenuButtonObj != null)
        {
            backToMenuButtonObj.gameObject.SetActive(false);
        }

        HomeButton.gameObject.SetActive(true);
        SunTzuButton.gameObject.SetActive(true);
        UnitInfoButton.gameObject.SetActive(true);
    }

    private void BuildPlayerRelicHolders()
    {
        // Every player in playerSlots builds their relic holder, in slot order.
        foreach (Player player in GameLogic.playerSlots)
        {
            player.BuildRelicHolder();
        }
    }

    public static void UpdateRelicScoreboard(Player player, int numRelics)
    {
        // The sign sets the direction: numRelics -2 takes 2 relics from the player's holder and
        // adds 2 back to the scoreboard, while +3 adds 3 to the holder and removes 3 from the
        // scoreboard.
        if (numRelics < 0)
        {//More relics were removed then added. 
            player.RemoveRelicsFromHolder(numRelics * -1);
            relicScoreboard.AddRelics(numRelics * -1);
        }
        else
        {//More relics were added than removed. 
            player.AddRelicsToHolder(numRelics);
            relicScoreboard.RemoveRelics(numRelics);
        }
        //Note that this function does not update which relics are being held. 
        //This only tells the player which relics it needs to grab / remove.
    }
}
