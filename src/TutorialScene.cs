/*
 * Runs a scripted tutorial lesson on top of the normal game logic. Load reads the lesson file into
 * tutorialData, picks the map, creates the focus markers and sets up players either with fixed
 * units or for unit placing. Update then runs a scene state machine (loading, waiting for a key,
 * running, ended), and while running it steps a dialog state machine that pulls text from
 * tutorialModule, waits for clicks or key objectives and moves to the next step through
 * finishState. The module, lesson data, markers and dialog state are static, so the static helpers
 * read them without an instance, but the module exists only after the first Update following Load.
 * In networked play, readiness and finishing a step are sent to the server through netMan instead
 * of being done locally.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Outside tutorial mode Awake deactivates this object, so none of its per-frame logic runs.
/// </summary>
public class TutorialScene : MonoBehaviour {

	/// <summary>
	/// Built in the LOADING_STATE branch of Update and still null right after a first Load, so
	/// static helpers that call it (canUseThisKey, registerUIButton, the focus markers) need that
	/// frame to have passed.
	/// </summary>
	public static TutorialModule tutorialModule;
	/// <summary>
	/// Lesson keys are read with the file name as prefix, e.g. tutorialFileName + ".mapName".
	/// </summary>
	private static SimpleDataTree tutorialData;

	public GameObject mousePointer;
	public GameObject UnitDetailPanel;
    public GameObject TurnEndButton;

    public GameObject TutorialKeyInputPanel;
    public GameObject TutorialKeyInputLabel;
    /// <summary>
    /// Both image arrays are indexed 0 to 5 in the order W, A, S, D, Q, E, the order OnKeyPressed
    /// and OnKeyRelease use, so each needs at least six entries.
    /// </summary>
    public UnityEngine.UI.Image[] KeyImages;
    public UnityEngine.UI.Image[] keyImageBgs;

    /// <summary>
    /// Also the key prefix into tutorialData and the resource name under RawData/Tutorial/.
    /// </summary>
    public static string tutorialFileName;
	private string tutorialName;
    private string mapName;

    public GameObject loadingPanel;
	public Text loadingLabel;
    public Text tutorialNameLabel;
    public Image tutorialImage;	
	public GameObject p1Label;
	public GameObject p2Label;
	public GameObject p1Ready;
	public GameObject p2Ready;
	public GameObject p1NotReady;
	public GameObject p2NotReady;

    public GameObject dialogBox;

	/// <summary>
	/// True when players place their own units; false when the lesson file lists the units of each
	/// side.
	/// </summary>
	private bool needUnitSpawn;
    /// <summary>
    /// Public so other code can read the current value through getDialogState.
    /// </summary>
    public enum DIALOG_BOX_STATE { EMPTY, DISPLAYING_TEXT, WAITING_FOR_NEXT_SCRIPT, WAITING_TO_END_SCRIPT, WAITING_FOR_INPUT };

    private enum SCENE_STATE { LOADING_STATE, WAITING_USER_INPUT_TO_PLAY, RUNNING_TUTORIAL, TUTORIAL_END };
    /// <summary>
    /// Both state fields are static and are reset by each Load.
    /// </summary>
    private static SCENE_STATE currentSceneState = SCENE_STATE.LOADING_STATE;
    private static DIALOG_BOX_STATE currentDialogState = DIALOG_BOX_STATE.EMPTY;

	private bool waitingForInput = false;

    /// <summary>
    /// Created again on every Load as children of this object; the earlier pair is destroyed first.
    /// </summary>
    private static GameObject focusArrow, focusTarget;

    public GameObject pausePanel;
	private bool paused;
	private bool tutorialStarted;

    public GameObject tutorialEndPanel;
    public Text tutorialEndNameLabel;
    public GameObject nextTutorialNameObject;
    public GameObject tutorialToMenuButton;
    public GameObject tutorialToGameButton;
    public GameObject waitingOnHostLabel;
    /// <summary>
    /// Empty means no next lesson. EndTutorial fills it from the module, and retry and replay set
    /// it to the current file; Load reads it only when called with true.
    /// </summary>
    private string nextTutorialName = "";

    private Unit selectingUnit;
	private Tile clickingTile;

	// Networking
	private NetManager netMan;
	private bool isNetworked = false;
    /// <summary>
    /// Set on Load for a connected client and before each finish request, so only one request goes
    /// out per step; finishState clears it.
    /// </summary>
    public static bool waitingOnServer = false; //Used for if the server and client need to time things

    // Use this for initialization
    void Awake() {
		// In tutorial mode the default lesson is loaded right away, ahead of the first Update.
		if (!GameLogic.tutorialMode) {
			this.transform.gameObject.SetActive (false);
		} else {
			Load (false);
		}
	}

	void Start()
    {

    }
	/// <summary>
	/// Loads the default lesson the same way Awake does.
	/// </summary>
	public void OnAwakeTutorial (){
		Load (false);
	}
	/// <summary>
	/// hasNextTutorial is true from Reload, retry and replay; with no stored next tutorial name it
	/// falls back to the default lesson, the same one a fresh load uses.
	/// </summary>
	void Load(bool hasNextTutorial)
    {
        // Returning the scene to LOADING_STATE makes the next Update rebuild the module for the
        // lesson loaded here.
        MainCameraController.gameStarted = false;
        currentSceneState = SCENE_STATE.LOADING_STATE;
        currentDialogState = DIALOG_BOX_STATE.EMPTY;

        // Looked up by name so that a later Load reuses the existing sound manager instead of
        // creating another.
        GameObject soundManagerObject = GameObject.Find("SoundManager");
        if (soundManagerObject == null)
        {
            soundManagerObject = GameObject.Instantiate(Resources.Load<Transform>("Sound/SoundManagerPrefab")).gameObject;
            GameObject.DontDestroyOnLoad(soundManagerObject);
            soundManagerObject.name = "SoundManager";
        }

		GameObject networkingObject = GameObject.Find ("NetworkManager");

		// Networked only when a NetworkManager exists and its client is connected; otherwise every
		// step runs locally.
		if (networkingObject != null) {
			
			netMan = GameObject.Find ("NetworkManager").GetComponent<NetManager> ();
			if(netMan != null && netMan.IsClientConnected()) {
				isNetworked = true;
				waitingOnServer = true;
			} else {
				isNetworked = false;
			}
		} else {
			isNetworked = false;
		}

		paused = false;
		tutorialStarted = false;
        // Changing lessons resets the players and removes the HUD objects whose names contain
        // "Clone", as Unity names instantiated copies.
        if(hasNextTutorial && nextTutorialName != "")
        {
            tutorialFileName = nextTutorialName;
            GameLogic.resetPlayers();
            GameObject hudCanvasObject = GameObject.Find("HUDCanvas");
            foreach(Transform child in hudCanvasObject.transform)
            {
                if (child.name.Contains("Clone"))
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }else
        {
            // Any other load uses the default lesson, including a Reload when no next lesson was
            // stored.
            tutorialFileName = "NetworkTutorial";
        }

        tutorialData = new SimpleDataTree("tutorialData", "RawData/Tutorial/" + tutorialFileName, false);
		tutorialName = tutorialData.getString(tutorialFileName + ".name");
        // Quotes are stripped, so a value stored as "\"X\"" becomes X; the same is done to the
        // name label below.
        mapName = tutorialData.getString(tutorialFileName + ".mapName").Replace("\"", "");

        // Map and mode names are stored in GameLogic before initGameMode and initMap read them.
        GameLogic.mapName = mapName;
        GameLogic.modeName = "3v3Mode";

        //Load picture
        Texture2D tex = Resources.Load("MapPreviews/" + mapName) as Texture2D;
        // A map with no preview texture simply hides the image; otherwise the whole texture
        // becomes a centred sprite at 70 percent alpha.
        if(tex == null)
        {
            tutorialImage.enabled = false;
        }
        else
        {
            tutorialImage.enabled = true;
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            tutorialImage.sprite = sprite;
            Color p = tutorialImage.color;
            p.a = 0.7f;
            tutorialImage.color = p;
        }

        tutorialNameLabel.text = "Tutorial: " + tutorialName.Replace("\"","");
        

        // A lesson loaded again replaces the markers of the earlier load.
        if (focusArrow != null)
            Destroy(focusArrow);
        focusArrow = Instantiate(Resources.Load<Transform>("UI/FocusArrowPrefab")).gameObject;
        focusArrow.name = "FocusArrow";
        focusArrow.transform.SetParent(this.transform);

        // Parked high above the map until a display call positions it.
        focusArrow.transform.position = new Vector3(0, 500, 0);

        if (focusTarget != null)
            Destroy(focusTarget);
        focusTarget = Instantiate(Resources.Load<Transform>("UI/FocusTargetPrefab")).gameObject;
        focusTarget.name = "FocusTarget";
        focusTarget.transform.SetParent(this.transform);

        focusTarget.transform.position = new Vector3(0, 500, 0);

        // Decides below whether players are set up empty for unit placing or filled with the
        // lesson's units.
        needUnitSpawn =  tutorialData.getBoolean(tutorialFileName + ".unitSpawn");
        GameLogic.initGameMode();
		if (needUnitSpawn) {
			// Players, factions, squad size and first turn are set up before the map is built.
			initJustPlayers();
			GameLogic.initMap(mapName, true);
		} else {
			// The map comes first here, as the units are placed on its tiles; such a map has no
			// spawn slots, which would need the players.
			GameLogic.initMap(mapName, true);
			initPlayerAndEnemyWithUnits();
        }

        // A lesson loaded again has new players: the world sets their UI up again (the first load
        // is followed by GameWorld's own set-up).
        if (hasNextTutorial) {
            GameObject.Find("World").GetComponent<GameWorld>().OnTutorialReloaded();
        }
    }

	/// <summary>
	/// Updates about the local player are ignored; netMan is read here, so this relies on Load
	/// having found a NetManager.
	/// </summary>
	public void UpdateMousePosition(float x, float y, int player) {
		if (player == netMan.playerId) return;
	}

	/// <summary>
	/// Follows another player's camera position, angle and zoom, except while it is the local
	/// player's turn, or during unit placing, while the local player is the one spawning.
	/// </summary>
	public void UpdateCameraPosition(Vector3 pos, float angle, float zoom, int player) {
		if (player == netMan.playerId) return;
		//Dont rotate cameras if it is your turn
		if (GameLogic.getCurrentGameState() == GameLogic.GAME_STATE.UNIT_PLACING) {
			if (GameWorld.currentSpawningPlayerId == netMan.playerId) return;
		} else {
			if ((int)GameLogic.currentTurn == netMan.playerId) return;
		}


		MainCameraController.moveCameraTo (pos, false);
		MainCameraController.rotateCameraTo (angle, false);
		MainCameraController.zoomCameraTo (zoom, false);

		MainCameraController cam = Camera.main.GetComponent<MainCameraController>();
	}
		

	//----------------------------------------------------------------
    public void StartTutorial()
    {
        // tutorialModule.next moves to the first step, and updateAI then starts that step's
        // scripted enemy action, if any, before the game logic starts.
        currentSceneState = SCENE_STATE.RUNNING_TUTORIAL;
        loadingPanel.SetActive(false);
        MainCameraController.blockInput = false;
		MainCameraController.zoomCameraTo (20.0f, true);

		tutorialModule.next();
		updateAI();

        Debug.Log("Starting tutorial");
        SoundManager.playMiscSFX("ButtonClickSFX");
        GameLogic.startGameLogic(needUnitSpawn);
		tutorialStarted = true;
		// Shows each side's stats panel with a card per unit; units placed by the lesson file need
		// theirs here (placed units get them when their squad is confirmed).
		foreach(Player p in GameLogic.playerSlots){
			p.populateStatsPanel();
		}

		// The ready and not-ready markers shown for networked play are hidden once the lesson
		// runs.
		p1Label.SetActive(false);
		p2Label.SetActive(false);
		p1NotReady.SetActive(false);
		p2NotReady.SetActive(false);
		p1Ready.SetActive(false);
		p2Ready.SetActive(false);
    }

    //----------------------------------------------------------------
    void Update()
    {
        // The right bracket key skips ahead. Locally skipDialog may finish the step itself; the
        // false check keeps finishState from running a second time and skipping the following step
        // too. Networked, the server is asked to finish the step instead.
        if (Input.GetKeyDown(KeyCode.RightBracket))
        {
            if(!isNetworked)
            {
                if (!skipDialog())
                    finishState();
            }else
            {
                netMan.MessageServer("", MessageTypes.ServerMsgType.TutorialFinishState);
            }
            
        }

        // Runs once per Load, in the first frame after it, then moves to waiting for a key.
        if (currentSceneState == SCENE_STATE.LOADING_STATE)
        {
            MainCameraController.gameStarted = true;
            MainCameraController.blockInput = true;
            GameLogic.initCombatTexts();
            GameLogic.initAttackUIs();

            UnitDetailPanel.SetActive(true);
            TutorialKeyInputPanel.SetActive(true);
            TutorialKeyInputLabel.SetActive(true);
            TurnEndButton.SetActive(true);
			// The module is built on the first Update rather than in Load, with the unit detail
			// panel and the objects hidden below briefly active, so anything it looks up on or under
			// them can be found, also when a lesson is loaded again; they are hidden right after.
			tutorialModule = new TutorialModule(tutorialFileName, ref tutorialData);
            UnitDetailPanel.SetActive(false);

            TutorialKeyInputPanel.SetActive(false);
            TutorialKeyInputLabel.SetActive(false);
            TurnEndButton.SetActive(false);

            currentSceneState = SCENE_STATE.WAITING_USER_INPUT_TO_PLAY;
            currentDialogState = DIALOG_BOX_STATE.EMPTY;
            loadingLabel.text = "Click to continue";

			// The ready markers are shown only for networked play; SetPlayerReady swaps them as
			// players report in.
			if (isNetworked) {
				p1Label.SetActive (true);
				p2Label.SetActive (true);
				p1NotReady.SetActive (true);
				p2NotReady.SetActive (true);
			}
        }
        else if (currentSceneState == SCENE_STATE.WAITING_USER_INPUT_TO_PLAY)
        {
            // Locally any key starts the lesson; networked it only tells the server this player is
            // ready.
            if (Input.anyKeyDown)
            {
				if (!isNetworked) {
					StartTutorial ();
				} else {
					netMan.MessageServer(netMan.playerId, MessageTypes.ServerMsgType.Ready);
				}
            }
        }
        else if (currentSceneState == SCENE_STATE.RUNNING_TUTORIAL)
        {

            // Escape always resumes when paused. While the lesson lets the player use the game,
            // pausing is allowed only in the IDLE or UNIT_PLACING game states and ignored
            // otherwise; when it does not, Escape always pauses.
            if (Input.GetKeyDown(KeyCode.Escape))
            {

                if (paused)
                {
                    resumeTutorial();
                }
                else if (tutorialModule.canInteractGame())
                {
                    if(GameLogic.currentState == GameLogic.GAME_STATE.IDLE || GameLogic.currentState == GameLogic.GAME_STATE.UNIT_PLACING)
                        {
                            pauseTutorial();
                        }
                }
                else
                {
                    pauseTutorial();
                }

            }

            // While paused, delay objectives and all dialog progress stop.
            if (!paused)
            {
                tutorialModule.updateDelayObjective();
                // A null dialog leaves the state EMPTY, so the module is asked again on the next
                // frame.
                if (currentDialogState == DIALOG_BOX_STATE.EMPTY)    //no dialog object, request new one from tutorial module
                {
                    string newDialog = tutorialModule.getNextDialog();
                    if (newDialog != null)
                    {
                        dialogBox.GetComponent<DialogTextBehavior>().setDialog(newDialog);
                        dialogBox.GetComponent<DialogTextBehavior>().displayDialog(true);
                        currentDialogState = DIALOG_BOX_STATE.DISPLAYING_TEXT;
                    }
                }
                else if (currentDialogState == DIALOG_BOX_STATE.DISPLAYING_TEXT)
                {


                    if (EventSystem.current.IsPointerOverGameObject())
                    {
                    }
                    

                }
                else if (currentDialogState == DIALOG_BOX_STATE.WAITING_FOR_NEXT_SCRIPT)//waiting for click and request next dialog from tutorial module
                {
                    // Only a left click advances; if the module has no further dialog, the state
                    // stays and the next click asks again.
                    if (Input.GetMouseButtonDown(0))
                    {

                         string newDialog = tutorialModule.getNextDialog();
                        if (newDialog != null)
                        {
                            SoundManager.playMiscSFX("ButtonClickSFX");
                            
                            dialogBox.GetComponent<DialogTextBehavior>().setDialog(newDialog);
                            dialogBox.GetComponent<DialogTextBehavior>().displayDialog(true);
                            currentDialogState = DIALOG_BOX_STATE.DISPLAYING_TEXT;
                        }
                    }
                }
                else if (currentDialogState == DIALOG_BOX_STATE.WAITING_TO_END_SCRIPT)   //wait for click to finish the current state
                {

					// Locally a left click finishes the step, but only once the module reports the
					// step can finish.
					if (!isNetworked) {
						if (Input.GetMouseButtonDown (0)) {
							SoundManager.playMiscSFX ("ButtonClickSFX");
							if (tutorialModule.canFinishState ()) {
								finishState ();

							}
						}
					}else {
						//Client has to request turn from server
						if(GameLogic.getCurrentGameState() == GameLogic.GAME_STATE.UNIT_PLACING)
						{
							// The return leaves Update for the frame, so clicks are ignored while
							// it is another player's turn.
							if (GameWorld.currentSpawningPlayerId != netMan.playerId) {
								return;
							}
						} else {
							if ((int)GameLogic.currentTurn != netMan.playerId) {
								return;
							}
						}

						if (Input.GetMouseButtonDown (0)) {
							SoundManager.playMiscSFX ("ButtonClickSFX");
							if (tutorialModule.canFinishState ()) {
								// The step is finished when the server answers, not here.
								netMan.MessageServer("", MessageTypes.ServerMsgType.TutorialFinishState);
							}
						}
					}
                }
                else if (currentDialogState == DIALOG_BOX_STATE.WAITING_FOR_INPUT)//end dialog, waiting for input objectives
                {
                    // Q and E count single presses, using key-down and key-up events; only keys
                    // the current step allows are passed on.
                    if (Input.GetKeyDown(KeyCode.Q) && canUseThisKey(KeyCode.Q))
                    {
                        OnKeyPressed("q");
                    }
                    else if (Input.GetKeyDown(KeyCode.E) && canUseThisKey(KeyCode.E))
                    {
                        OnKeyPressed("e");
                    }

                    if (Input.GetKeyUp(KeyCode.Q) && canUseThisKey(KeyCode.Q))
                    {
                        OnKeyRelease("q");
                    }
                    else if (Input.GetKeyUp(KeyCode.E) && canUseThisKey(KeyCode.E))
                    {
                        OnKeyRelease("e");
                    }

                    // W, A, S and D are checked every frame they are held, so their time adds up:
                    // holding W for 30 frames at a deltaTime of 0.02 adds 0.6 seconds to w's
                    // duration in the module.
                    if (Input.GetKey(KeyCode.W))
                    {
                        if (canUseThisKey(KeyCode.W))
                        {
                            OnKeyPressed("w");
                        }
                    }
                    if (Input.GetKey(KeyCode.A))
                    {
                        if (canUseThisKey(KeyCode.A))
                        {
                            OnKeyPressed("a");
                        }
                    }
                    if (Input.GetKey(KeyCode.S))
                    {
                        if(canUseThisKey(KeyCode.S))
                        {
                            OnKeyPressed("s");
                        }
                    }
                    if (Input.GetKey(KeyCode.D))
                    {
                        if (canUseThisKey(KeyCode.D))
                        {
                            OnKeyPressed("d");
                        }
                    }

                    if (Input.GetKeyUp(KeyCode.W))
                    {
                        if (canUseThisKey(KeyCode.W))
                        {
                            OnKeyRelease("w");
                        }
                    }
                    if (Input.GetKeyUp(KeyCode.A))
                    {
                        if (canUseThisKey(KeyCode.A))
                        {
                            OnKeyRelease("a");
                        }
                    }
                    if (Input.GetKeyUp(KeyCode.S))
                    {
                        if(canUseThisKey(KeyCode.S))
                        {
                            OnKeyRelease("s");
                        }
                    }
                    if (Input.GetKeyUp(KeyCode.D))
                    {
                        if (canUseThisKey(KeyCode.D))
                        {
                            OnKeyRelease("d");
                        }
                    }

					// Networked, input objectives complete only on the local player's turn, and a
					// finish request is sent once, guarded by waitingOnServer until finishState
					// clears it.
					if (isNetworked) {
						//Client has to request turn from server
						if (GameLogic.getCurrentGameState () == GameLogic.GAME_STATE.UNIT_PLACING) {
							if (GameWorld.currentSpawningPlayerId != netMan.playerId) {
								return;
							}
						} else {
							if ((int)GameLogic.currentTurn != netMan.playerId) {
								return;
							}
						}

						if (tutorialModule.canFinishState ()) {
							if (!waitingOnServer) {
								waitingOnServer = true;
								netMan.MessageServer("", MessageTypes.ServerMsgType.TutorialFinishState);
							}
						}
					}else {
						if (tutorialModule.canFinishState ()) {
							finishState ();
						}
					}
                }

            }
        }else if(currentSceneState == SCENE_STATE.TUTORIAL_END)
        {

        }
    
     }

    /// <summary>
    /// Returns true when it finished the state itself, so that the skip key does not finish the
    /// next state too.
    /// </summary>
    public bool skipDialog()
    {
        // Acts only while text is still being displayed. When the interrupted dialog reports true,
        // the next state is chosen in the same order as DialogBoxFinished: more script, then input
        // objectives, then conditions that need a click, an AI or a unit move to finish, and
        // otherwise the step ends at once.
        if(currentDialogState == DIALOG_BOX_STATE.DISPLAYING_TEXT)
        {
            bool result = dialogBox.GetComponent<DialogTextBehavior>().interuptDialog();
            SoundManager.playMiscSFX("ButtonClickSFX");
            if (result)
            {
                if (tutorialModule.hasNextScript())
                {
                    currentDialogState = DIALOG_BOX_STATE.WAITING_FOR_NEXT_SCRIPT;
                }
                else if (tutorialModule.hasObjectives())
                {
                    currentDialogState = DIALOG_BOX_STATE.WAITING_FOR_INPUT;
                }
                else if (tutorialModule.needInputToEnd() || tutorialModule.needAIToWait() || tutorialModule.needToWaitMoveUnitObjective())
                {
                    currentDialogState = DIALOG_BOX_STATE.WAITING_TO_END_SCRIPT;
                }
                else
                {
                    finishState();
                    return true;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// The markers are hidden if the step asks before the module finishes it, and the dialog box is
	/// cleared if asked before moving on. A true result from next ends the lesson; otherwise the
	/// new step's AI action runs and the dialog state returns to EMPTY, so Update fetches the new
	/// step's text.
	/// </summary>
	public void finishState() {
        waitingOnServer = false;
		if (tutorialModule.needToClearFocusArrow()){
			hideFocusArrow();
		}
		if (tutorialModule.needToClearFocusTarget()){
			hideFocusTarget();
		}

		tutorialModule.finish();

		if (tutorialModule.needToClearDialogBox()){
			dialogBox.GetComponent<DialogTextBehavior>().clearDialogBox();
        }

        bool result = tutorialModule.next();
        if (result){
			dialogBox.SetActive(false);
            dialogBox.GetComponent<DialogTextBehavior>().clearDialogBox();
            EndTutorial();
        }else{
            updateAI();
            currentDialogState = DIALOG_BOX_STATE.EMPTY;
        }
	}

	/// <summary>
	/// Picks the dialog state once the text is fully shown, with the same order of checks as
	/// skipDialog; when nothing is left to wait for, the step finishes directly.
	/// </summary>
	public void DialogBoxFinished() {
        if (tutorialModule.hasNextScript())
        {
            currentDialogState = DIALOG_BOX_STATE.WAITING_FOR_NEXT_SCRIPT;
        }else if (tutorialModule.hasObjectives())
        {
            currentDialogState = DIALOG_BOX_STATE.WAITING_FOR_INPUT;
        }else if (tutorialModule.needInputToEnd() || tutorialModule.needAIToWait() || tutorialModule.needToWaitMoveUnitObjective())
        {
            currentDialogState = DIALOG_BOX_STATE.WAITING_TO_END_SCRIPT;
        }
        else
        {
            finishState();
        }
    }
    
    /// <summary>
    /// A side whose unit key set is null or empty gets no units. If totalPlayer is zero or less, no
    /// players, units or first turn are set up at all.
    /// </summary>
    private void initPlayerAndEnemyWithUnits()
    {
        List<string> player1Units = tutorialData.getKeySet(tutorialFileName + ".playerUnits");
        List<string> player2Units = tutorialData.getKeySet(tutorialFileName + ".enemyUnits");

        string player1FactionName = tutorialData.getString(tutorialFileName + ".playerFaction");
        string player2FactionName = tutorialData.getString(tutorialFileName + ".enemyFaction");

        int player1SquadSize = tutorialData.getInt(tutorialFileName + ".playerSquadSize");
        int player2SquadSize = tutorialData.getInt(tutorialFileName + ".enemySquadSize");

        int player1UnitCount = player1Units == null ? 0 : player1Units.Count;
        int player2UnitCount = player2Units == null ? 0 : player2Units.Count;
        int numberOfPlayers = tutorialData.getInt(tutorialFileName + ".totalPlayer");

        if (numberOfPlayers > 0)
        {
			GameLogic.initPlayers(numberOfPlayers);
			if(player1UnitCount > 0){
                GameLogic.initUserWithUnit(0, player1Units, player1FactionName, player1UnitCount, player1SquadSize, ref tutorialData, tutorialFileName);
            }
			if(player2UnitCount > 0){
				GameLogic.initEnemiesWithUnit(1, player2Units, player2FactionName, player2UnitCount, player2SquadSize, ref tutorialData, tutorialFileName);
            }
			// Read after the units are placed and passed to initTurn.
			int firstTurn = tutorialData.getInt(tutorialFileName + ".firstTurn");
            GameLogic.initTurn(firstTurn);
        }
    }

    /// <summary>
    /// Uses the playerOneFaction and playerTwoFaction keys rather than the playerFaction and
    /// enemyFaction keys of the fixed-unit path, and gives both players the same squad size and
    /// control per turn. Nothing is set up when totalPlayer is zero or less.
    /// </summary>
    public static void initJustPlayers()
    {
        int numberOfPlayers = tutorialData.getInt(tutorialFileName + ".totalPlayer");

        if (numberOfPlayers > 0)
        {
            GameLogic.initPlayers(numberOfPlayers);

			string player1FactionName = tutorialData.getString(tutorialFileName + ".playerOneFaction");
			// The faction names are also stored in GameLogic for later use.
			GameLogic.playerOneFactionName = player1FactionName;
			string player2FactionName = tutorialData.getString(tutorialFileName + ".playerTwoFaction");
			GameLogic.playerTwoFactionName = player2FactionName;

            int squadSize = tutorialData.getInt(tutorialFileName + ".squadSize");
            int controlPerTurn = tutorialData.getInt(tutorialFileName + ".controlPerTurn");
            GameLogic.initUserWithoutUnit(0, player1FactionName, controlPerTurn, squadSize);
			GameLogic.initUserWithoutUnit(1, player2FactionName, controlPerTurn, squadSize);
            int firstTurn = tutorialData.getInt(tutorialFileName + ".firstTurn");
            GameLogic.initFirstTurn(firstTurn);

        }
    }

    /// <summary>
    /// The given position is only a fallback. With a runtime target the named unit is always looked
    /// up; otherwise only when a name is set. A unit that is not found keeps the fallback, and the
    /// height always comes from the module: a fallback of (3,0,5), a unit standing on a tile at
    /// (7,0,2) and a height of 4 put the arrow at (7,4,2).
    /// </summary>
    public static void displayFocusArrow(Vector3 pos)
    {
        focusArrow.SetActive(true);

		string targetUnit = tutorialModule.getFocusArrowTargetUnitName ();
		if (tutorialModule.needFocusTargetOnRunTime ()) {
			Unit target = GameLogic.getUnitByName (targetUnit);
			if (target != null) {
				pos = target.getStandingTile ().getWorldPos ();
			}
		} else {
			if(targetUnit != "") {
				Unit target = GameLogic.getUnitByName (targetUnit);
				if (target != null) {
					pos = target.getStandingTile ().getWorldPos ();
				}
			}
		}
		pos.y = tutorialModule.getFocusArrowHeight ();
        focusArrow.GetComponent<BouncyBehavior>().Init(pos);
    }

    /// <summary>
    /// The bounce is stopped before the arrow is deactivated.
    /// </summary>
    public static void hideFocusArrow()
    {
		focusArrow.GetComponent<BouncyBehavior>().Stop();
        focusArrow.SetActive(false);
    }

    /// <summary>
    /// Like displayFocusArrow, but a unit is looked up only when a target name is set, since there
    /// is no runtime-target case here.
    /// </summary>
    public static void displayFocusTarget(Vector3 pos)
    {
        focusTarget.SetActive(true);

		string targetUnit = tutorialModule.getFocusTargetTargetUnitName ();
		if(targetUnit != "") {
			Unit target = GameLogic.getUnitByName (targetUnit);
			if (target != null) {
				pos = target.getStandingTile ().getWorldPos ();
			}
		}
		pos.y = tutorialModule.getFocusTargetHeight ();
		focusTarget.GetComponent<ScaleBehavior>().Init(pos);
    }

    public static void hideFocusTarget()
    {
		focusTarget.GetComponent<ScaleBehavior>().Stop();
        focusTarget.SetActive(false);
    }

	/// <summary>
	/// Blocks camera input and pauses both the camera and the dialog text; resumeTutorial undoes
	/// each of these.
	/// </summary>
	private void pauseTutorial()
	{
        pausePanel.SetActive(true);
		paused = true;
		dialogBox.GetComponent<DialogTextBehavior>().pause();
        MainCameraController.blockInput = true;
		MainCameraController.pause();
    }

    private void resumeTutorial()
    {
        pausePanel.SetActive(false);
		paused = false;
        MainCameraController.blockInput = false;
		MainCameraController.resume();
        dialogBox.GetComponent<DialogTextBehavior>().resume();
    }

    /// <summary>
    /// Resumes the paused lesson.
    /// </summary>
    public void OnReturnToGame()
    {
		resumeTutorial();
    }

	/// <summary>
	/// Retry resets the camera, players and dialog and loads the current lesson again; Load takes it
	/// as the next one. Replay does the same from the end panel.
	/// </summary>
	public void OnRetryTutorial()
	{
        // Resuming first restores the paused flag, camera input and dialog before the lesson is
        // reloaded. The loading panel is shown after Load, and the next Update rebuilds the module
        // in LOADING_STATE.
        tutorialStarted = false;
		resumeTutorial();
		Camera.main.GetComponent<MainCameraController> ().ResetCamera ();
		GameLogic.deletePlayers();
		dialogBox.GetComponent<DialogTextBehavior> ().clearDialogBox ();
		dialogBox.GetComponent<DialogTextBehavior> ().reset ();
		nextTutorialName = tutorialFileName;
		Load (true);
		loadingPanel.SetActive (true);
        loadingLabel.text = "Loading...";
    }

    /// <summary>
    /// Reload uses the next lesson name stored by EndTutorial, or the default lesson when that name
    /// is empty.
    /// </summary>
    public void OnNextTutorial()
    {
        Reload();
    }

	public void EndTutorial(){
        // Which buttons appear depends on the role: a networked host gets the button to continue
        // into a game, a networked client only the waiting label, and local play the button back
        // to the menu.
        tutorialEndPanel.SetActive(true);

        if(isNetworked)
        {
            if(!netMan.IsServer())
            {
                tutorialToGameButton.SetActive(false);
                tutorialToMenuButton.SetActive(false);
                waitingOnHostLabel.SetActive(true);
            }else
            {
                tutorialToGameButton.SetActive(true);
                tutorialToMenuButton.SetActive(false);
                waitingOnHostLabel.SetActive(false);
            }
        }else
        {
            tutorialToGameButton.SetActive(false);
            tutorialToMenuButton.SetActive(true);
            waitingOnHostLabel.SetActive(false);
        }
        tutorialEndNameLabel.text = "\"" + tutorialName.Replace("\"", "") + "\"";
        currentSceneState = SCENE_STATE.TUTORIAL_END;
        // With no next lesson the next button stays visible but cannot be clicked, and the stored
        // name is cleared so a Reload falls back to the default lesson.
        bool hasNext = tutorialModule.hasNextTutorial();
        if (hasNext)
        {
            nextTutorialNameObject.SetActive(true);
            nextTutorialNameObject.GetComponent<Button>().interactable = true;
            nextTutorialName = tutorialModule.getNextTutorialName();
        }
        else
        {
            nextTutorialNameObject.GetComponent<Button>().interactable = false;
            nextTutorialName = "";
        }
	}

    /// <summary>
    /// Same steps as retry, from the end panel; the dialog box is activated again, since
    /// finishState deactivated it when the lesson ended.
    /// </summary>
    public void Replay()
    {
        tutorialStarted = false;
        tutorialEndPanel.SetActive(false);

        Camera.main.GetComponent<MainCameraController>().ResetCamera();
        GameLogic.deletePlayers();
        dialogBox.SetActive(true);
        dialogBox.GetComponent<DialogTextBehavior>().clearDialogBox();
        dialogBox.GetComponent<DialogTextBehavior>().reset();
        nextTutorialName = tutorialFileName;
        Load(true);
        loadingPanel.SetActive(true);
        loadingLabel.text = "Loading...";
    }

    /// <summary>
    /// Unlike replay, nextTutorialName is left as EndTutorial set it, so Load moves on to that
    /// lesson.
    /// </summary>
    public void Reload()
    {
        tutorialStarted = false;
        tutorialEndPanel.SetActive(false);

        Camera.main.GetComponent<MainCameraController>().ResetCamera();
        GameLogic.deletePlayers();
        dialogBox.SetActive(true);
        dialogBox.GetComponent<DialogTextBehavior>().clearDialogBox();
        dialogBox.GetComponent<DialogTextBehavior>().reset();
        Load(true);
        loadingPanel.SetActive(true);
        loadingLabel.text = "Loading...";
    }

    /// <summary>
    /// The current step of the module decides which keys count.
    /// </summary>
    public static bool canUseThisKey(KeyCode key)
    {
        return tutorialModule.isKeyAllowed(key);
    }

	/// <summary>
	/// Does nothing outside networked play; otherwise it tells the clients to start loading a game
	/// with the message "NORMAL".
	/// </summary>
	public void continueToGame(){
        if(!isNetworked)
        {
            return;
        }
		string startGameMessage = "NORMAL";
		netMan.MessageClients (startGameMessage, MessageTypes.ClientMsgType.StartLoad);
	}

	/// <summary>
	/// Runs the current step's scripted enemy action, chosen by AI type. A ClickUnitAI with the
	/// left mouse key selects a move to its destination, and with the right key an attack on its
	/// target unit; a MoveUnitAI moves the enemy to a map position; an AttackUnitAI attacks the
	/// named receiver.
	/// </summary>
	private void updateAI()
    {
        if (tutorialModule.hasAI())
        {
            AI newAI = tutorialModule.getAI();
            if(newAI is ClickUnitAI)
            {
                ClickUnitAI unitAI = newAI as ClickUnitAI;
                string target = unitAI.getTarget();
                KeyCode key = unitAI.getKeyCode();
                if (key == KeyCode.Mouse0)
                {
                    Vector2 dest = unitAI.getDestination();
                    GameLogic.selectEnemyMoveAction(target, dest);
                }
                else if (key == KeyCode.Mouse1)
                {
                    string destTarget = unitAI.getDestTargetName();
                    GameLogic.selectEnemyAttackAction(target,destTarget);
                }
                else if (key == KeyCode.Mouse2)
                {
                }
            }
			else if (newAI is MoveUnitAI) {
				MoveUnitAI moveAI = newAI as MoveUnitAI;
				string unitName = moveAI.getUnitName ();
				Vector2 mapPos = moveAI.getMapPos ();

				GameLogic.moveEnemyToPos (mapPos);
			}else if(newAI is AttackUnitAI) {
                AttackUnitAI attackAI = newAI as AttackUnitAI;
                string attacker = attackAI.getAttacker();
                string receiver = attackAI.getReceiver();

                GameLogic.attackUnitWithEnemy(receiver);
            }
        }
    }

    /// <summary>
    /// Passes the end turn click on to GameLogic.
    /// </summary>
    public void OnEndTurnButtonClick()
    {
        GameLogic.OnEndTurnButtonClick();
    }

    /// <summary>
    /// UI clicks are forwarded to the module so click objectives can be met; OnButtonClick below is
    /// the static form of the same call.
    /// </summary>
    public void OnUIButtonClick(string buttonName)
    {
        tutorialModule.updateClickUI(buttonName);
    }

    public static void OnButtonClick(string buttonName)
    {
        tutorialModule.updateClickUI(buttonName);
    }

    public static DIALOG_BOX_STATE getDialogState()
    {
        return currentDialogState;
    }

    /// <summary>
    /// Needs the module to exist, i.e. the first Update after Load must have run.
    /// </summary>
    public static void registerUIButton(GameObject button, string name)
    {
        tutorialModule.addUIButton(button, name);
    }

    /// <summary>
    /// Acts only while the key input panel is shown. W, A, S and D add this frame's deltaTime to
    /// the key's held time, while Q and E add one press; when the module reports enough, the key's
    /// background turns green and stays green, as a release only resets the key image.
    /// </summary>
    public void OnKeyPressed(string keyString)
    {
        if (TutorialKeyInputPanel.activeSelf)
        {
            bool hasEnoughSecond = false;
            int index = -1;
            switch (keyString)
            {
                case "W":
                case "w":
                    index = 0;
                    hasEnoughSecond = tutorialModule.updateKeyInputDuration("w", Time.deltaTime);
                    break;
                case "A":
                case "a":
                    index = 1;
                    hasEnoughSecond = tutorialModule.updateKeyInputDuration("a", Time.deltaTime);
                    break;
                case "S":
                case "s":
                    index = 2;
                    hasEnoughSecond = tutorialModule.updateKeyInputDuration("s", Time.deltaTime);
                    break;
                case "D":
                case "d":
                    index = 3;
                    hasEnoughSecond = tutorialModule.updateKeyInputDuration("d", Time.deltaTime);
                    break;
                case "Q":
                case "q":
                    index = 4;
                    hasEnoughSecond = tutorialModule.updateKeyInputCount("q");
                    break;
                case "E":
                case "e":
                    index = 5;
                    hasEnoughSecond = tutorialModule.updateKeyInputCount("e");
                    break;
                default:
                    break;
            }
            if(index >= 0)
            {
                // The highlight colour is given as bytes divided by 255, since Unity colours use
                // the range 0 to 1.
                KeyImages[index].color = new Color(0xeb / 255.0f, 0x0f / 255.0f, 0x7d / 255.0f);
            }
            if (hasEnoughSecond)
            {
                keyImageBgs[index].color = Color.green;
            }
            

        }
    }

    /// <summary>
    /// Returns the key image to white; the green background set on completion is left as it is.
    /// </summary>
    public void OnKeyRelease(string keyString)
    {
        if (TutorialKeyInputPanel.activeSelf)
        {
            switch (keyString)
            {
                case "W":
                case "w":
                    KeyImages[0].color = Color.white;
                    break;
                case "A":
                case "a":
                    KeyImages[1].color = Color.white;
                    break;
                case "S":
                case "s":
                    KeyImages[2].color = Color.white;
                    break;
                case "D":
                case "d":
                    KeyImages[3].color = Color.white;
                    break;
                case "Q":
                case "q":
                    
                    KeyImages[4].color = Color.white;
                    break;
                case "E":
                case "e":
    
                    KeyImages[5].color = Color.white;
                    break;
                default:
                    break;
            }
        }
    }

	/// <summary>
	/// Player number 0 updates the first player's markers; any other number updates the second.
	/// </summary>
	public void SetPlayerReady(int playerNum) {
		if (playerNum == 0) {
			p1NotReady.SetActive (false);
			p1Ready.SetActive (true);
		} else {
			p2NotReady.SetActive (false);
			p2Ready.SetActive (true);
		}
	}
}
