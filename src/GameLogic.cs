/*
 * Holds the whole match state of a turn-based hex-grid tactics game in static fields, and drives
 * it. Setup methods build the players, squads, map and mode rules, and Update reads keyboard and
 * mouse each frame once gameStarted is set. A click selects a unit and a highlight method marks
 * the tiles it can reach or attack, which moves currentState from IDLE into a move, attack or
 * trade state. Hovering then puts the selected highlight on one of those tiles, and clicking that
 * tile runs the action. Actions go through public do...Logic methods keyed by map positions:
 * offline they are called directly, and when isNetworked is set a UnitActionMessage with the same
 * two positions goes to the server instead. currentTurn is cast to int and used as the index into
 * playerSlots throughout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public static class GameLogic {

	/// <summary>
	/// Cast to and from int everywhere: the value is the playerSlots index and is compared with
	/// Player.getID(), so the order must match the slot numbering.
	/// </summary>
	public enum GAME_TURN {
		PLAYER_ONE_TURN = 0,
		PLAYER_TWO_TURN = 1
	};
	
	/// <summary>
	/// Setup leaves the game in UNIT_PLACING or IDLE. The selection methods enter the MOVE, ATTACK
	/// and TRADE action states, and clearAction or backToIdle return to IDLE.
	/// </summary>
	public enum GAME_STATE {
		UNIT_PLACING = 0,
		IDLE,
		OPENING_MENU,
		UNIT_SELECTED,
		MOVE_ACTION_SELECTED,
		ATTACK_ACTION_SELECTED,
		TRADE_ACTION_SELECTED,
		WAITING_FOR_CONFIRM,
		OVER,
		PAUSED
	};

	/// <summary>
	/// Mouse button indices for Input.GetMouseButtonDown, where Unity uses 0 for left, 1 for right
	/// and 2 for middle.
	/// </summary>
	const int LEFT = 0;
	const int RIGHT = 1;
	const int MIDDLE = 2;
	
	/// <summary>
	/// Whose turn it is. It is set by the init methods, endTurn and checkTurnStatus, and is read as
	/// a player index by the action code.
	/// </summary>
	public static GAME_TURN currentTurn;
	public static GAME_STATE currentState;
	public static NetManager netMan;
	public static bool isNetworked = false;
	/// <summary>
	/// The unit whose action is being chosen. It is taken from currentTile by the
	/// selectUnitAndDisplay methods and by doMoveLogic/doAttackLogic. It is reset to null by
	/// clearAction, backToIdle and OnEndTurnButtonClick.
	/// </summary>
	private static Unit selectingUnit = null;
	/// <summary>
	/// Copied from selectingUnit every frame before click handling, so it holds the selection as it
	/// stood before this frame's click.
	/// </summary>
	public static Unit previousUnit;
	/// <summary>
	/// Shared target tile. Clicks, the attack hover, BeginGiveRelicInterface, updateCurrentTile and
	/// the AI methods write it, and the selection and action methods read it, so a caller must set
	/// it before calling them.
	/// </summary>
	private static Tile currentTile;
	/// <summary>
	/// Tile that last got a path preview in the move state. updateMouseInput declares a local with
	/// the same name, so there the field is only reached as GameLogic.hoveringTile.
	/// </summary>
	private static Tile hoveringTile;
	/// <summary>
	/// Unit whose standing tile glows under the mouse in IDLE. It is dimmed and cleared when a unit
	/// gets selected.
	/// </summary>
	private static Unit hoveringUnit = null;
	
	//DoubleClick

	static bool clicked = false;
	/// <summary>
	/// clicked marks a first left click still waiting for its second one. clickTime is the
	/// Time.time of the last counted click; both are used only by the double-click checks.
	/// </summary>
	static float clickTime = 0.0f;
	
	public static bool tutorialMode = false;
	public static bool gameStarted = false;
	public static Player[] playerSlots;
	public static int totalPlayerNumber;
	public static int relicCheckTurns = 2;
	public static string playerOneFactionName;
	public static string playerTwoFactionName;
	/// <summary>
	/// Shared random source. SeedRNG replaces it, so a given seed yields the same sequence of
	/// draws.
	/// </summary>
	public static System.Random rand = new System.Random();

	public static string mapName;
	public static string modeName;
	/// <summary>
	/// These three defaults of 1 are overwritten from the mode file by initGameMode.
	/// </summary>
	public static int totalSquadSize = 1;
	public static int unitControlPerTurn = 1;
	public static int totalRelicToWin = 1;

        /// <summary>
        /// Zeroed by initGameMode at the start of every 1v1 setup.
        /// </summary>
        public static int totalRelicsOnMap = 0;
	public static bool randomDamage = false;
	
	//////////////////////////////////////////////////
	///////////////////Initializers //////////////////
	//////////////////////////////////////////////////
	
	public static void resetPlayers() {
		// Null-safe teardown: every player's squad is deleted before the array is dropped.
		// deletePlayers does the same deletion but needs a non-null array and keeps it.
		if (playerSlots != null) {
			foreach (Player player in playerSlots) {
				player.deleteSquad();
			}
			playerSlots = null;
		}
	}
	
	public static void initPlayers(int totalPlayerNum) {
		// Slots start empty. The initUser and initEnemies methods fill them by id afterwards, so
		// each id must be below totalPlayerNum.
		playerSlots = new Player[totalPlayerNum];
		totalPlayerNumber = totalPlayerNum;
	}
	
	public static void initUserWithUnit(int id, List<string> playerUnitNames, string playerFaction, 
	                                    int totalPlayerUnits, int playerSquadSize, ref SimpleDataTree data, string rootKey) {
		
		playerSlots[id] = new Player(id, totalPlayerUnits, playerSquadSize);
		// Spaces are stripped from the faction name here and in every spawn call, so "Some
		// Faction" is stored as "SomeFaction".
		playerSlots[id].factionName = playerFaction.Replace(" ", string.Empty);
		// Unit keys are built as rootKey + ".playerUnits." + unit name + field. For rootKey "lvl"
		// and unit "A", the type is read from "lvl.playerUnits.A.type".
		string playerRootdKey = rootKey + ".playerUnits.";
		
		foreach (string unitName in playerUnitNames) {
			string unitType = data.getString(playerRootdKey + unitName + ".type");
			
			Vector2 unitPos = new Vector2();
			unitPos.x = data.getInt(playerRootdKey + unitName + ".pos.x");
			// The stored z coordinate becomes the map position's y.
			unitPos.y = data.getInt(playerRootdKey + unitName + ".pos.z");
			
			playerSlots[id].spawnUnit(unitName, unitName, unitType, playerFaction.Replace(" ", string.Empty), unitPos);
		}
	}

	
	public static void initUserWithoutUnit(int id, string playerFaction, int controlPerTurn, int squadSize) {
		
		// Same as initUserWithUnit but with no squad spawned. The second constructor argument here
		// is the per-turn control count.
		playerSlots[id] = new Player(id, controlPerTurn, squadSize);
		playerSlots[id].factionName = playerFaction.Replace(" ", string.Empty);

	}
	
	public static void initEnemiesWithUnit(int id, List<string> enemyUnitNames, string enemyFaction, 
	                                       int totalEnemyUnits, int enemySquadSize, ref SimpleDataTree data, string rootKey) {
		
		playerSlots[id] = new Player(id, totalEnemyUnits, enemySquadSize);
		playerSlots[id].factionName = enemyFaction.Replace(" ", string.Empty);
		string enemyRootKey = rootKey + ".enemyUnits.";
		
		foreach (string unitName in enemyUnitNames) {
			string unitType = data.getString(enemyRootKey + unitName + ".type");
			
			Vector2 unitPos = new Vector2();
			unitPos.x = data.getInt(enemyRootKey + unitName + ".pos.x");
			unitPos.y = data.getInt(enemyRootKey + unitName + ".pos.z");
			
			// An enemy entry with a ".mod" key spawns through spawnModifiedUnit. If ".mod" exists
			// but ".mod.hp" does not, newHp is passed as 0.
			if (data.hasKey(enemyRootKey + unitName + ".mod")) {
				int newHp = 0;
				if (data.hasKey(enemyRootKey + unitName + ".mod.hp")) {
					newHp = data.getInt(enemyRootKey + unitName + ".mod.hp");
				}
				playerSlots[id].spawnModifiedUnit(unitName, unitName, unitType, enemyFaction.Replace(" ", string.Empty), unitPos, newHp);
			} else {
				playerSlots[id].spawnUnit(unitName, unitName, unitType, enemyFaction.Replace(" ", string.Empty), unitPos);
			}
		}
	}
	
	public static void initFirstTurn(int turn) {
		// The first turn starts in UNIT_PLACING and, unlike initTurn, enables or disables no
		// player.
		currentState = GAME_STATE.UNIT_PLACING;
		currentTurn = (GAME_TURN)turn;
	}
	
	public static void initTurn(int turn) {
		currentState = GAME_STATE.IDLE;
		currentTurn = (GAME_TURN)turn;
		
		// Only the player whose ID equals the turn index is enabled and every other is disabled,
		// so player IDs must run 0..n-1 in step with GAME_TURN.
		foreach(Player player in playerSlots) {
			if (player.getID() == (int)currentTurn) {
				player.enableTurn();
			} else {
				player.disableTurn();
			}
		}
		
	}

	public static void enableTutorialMode() {

		// isNetworked becomes true only when a "NetworkManager" object exists, carries a
		// NetManager component and reports a connected client. The tutorial then always starts on
		// player one's turn.
		isNetworked = false;
		GameObject nMan = GameObject.Find("NetworkManager");

		if(nMan != null)
		{
			netMan = GameObject.Find("NetworkManager").GetComponent<NetManager>();
			if(netMan != null) {
				if(netMan.IsClientConnected())
				{
					isNetworked = true;
				}
			}
		}
		else
			isNetworked = false;

		tutorialMode = true;
		currentTurn = GAME_TURN.PLAYER_ONE_TURN;
	}
	
	public static void initMap(string mapName, bool tutorialMode) {
		TileMap.loadMap(mapName,tutorialMode);
		
	}
	
	public static void initMap() {
		// Uses the mapName stored by init1V1Setting, with tutorial loading off.
		TileMap.loadMap(mapName, false);
	}

	public static void initCombatTexts() {
		CombatTextManager.init();
	}
	
	public static void initAttackUIs() {
		UnitAttackAnimationManager.init();
	}
	
	public static void init1v1PlayerSetting() {
		// Builds every slot from the mode values that initGameMode loaded, so it must run after
		// init1V1Setting. Slot 0 gets playerOneFactionName and every later slot gets
		// playerTwoFactionName, with spaces removed.
		playerSlots = new Player[totalPlayerNumber];
		
		for (int i = 0; i < totalPlayerNumber; i++) {
			Player player = new Player(i, unitControlPerTurn, totalSquadSize);
			player.factionName = (i == 0) ? playerOneFactionName.Replace(" ", string.Empty) : playerTwoFactionName.Replace(" ", string.Empty);
			player.SetFactionColor();
			playerSlots[i] = player;
		}
	}
	
	public static void setPlayerUI(GameObject playerOneLabel, GameObject playerTwoLabel, 
	                               GameObject playerOneLabelBg, GameObject playerTwoLabelBg,
	                               GameObject playerOneRelics, GameObject playerTwoRelics,
	                               GameObject playerOneStats, GameObject playerTwoStats) {
	
		foreach (Player player in playerSlots) {
			// Players with IDs other than 0 and 1 get no UI objects.
			switch (player.getID()) {
			case 0:
				player.PlayerLabel = playerOneLabel;
                                player.PlayerLabelBg = playerOneLabelBg;
				player.RelicsHolderObject = playerOneRelics;
				player.statsObject = playerOneStats;
				break;
			case 1:
				player.PlayerLabel = playerTwoLabel;
				player.PlayerLabelBg = playerTwoLabelBg;
				player.RelicsHolderObject = playerTwoRelics;
				player.statsObject = playerTwoStats;
				break;
			}
		}
	}
	
	public static void init1V1Setting(int totalPlayerNum, int tossResult, string playerOneFaction, string playerTwoFaction, string mapName, string modeName) {
		GameLogic.mapName = mapName;
		GameLogic.modeName = modeName;
		// gameStarted is cleared so that Update reads no input until startGameLogic runs.
		gameStarted = false;
		totalPlayerNumber = totalPlayerNum;
		currentTurn = (GAME_TURN)tossResult;
		playerOneFactionName = playerOneFaction;
		playerTwoFactionName = playerTwoFaction;
		relicCheckTurns = 2;
		hoveringUnit = null;
		isNetworked = false;
		
		// Initializing SoundManager
		GameObject soundMan = GameObject.Find("SoundManager");
		if (soundMan == null) {
			soundMan = GameObject.Instantiate(Resources.Load<Transform>("Sound/SoundManagerPrefab")).gameObject;
			// DontDestroyOnLoad keeps the manager across scene loads. The name lets the Find above
			// locate it on the next setup instead of creating a duplicate.
			GameObject.DontDestroyOnLoad(soundMan);
			soundMan.name = "SoundManager";
		}
		
		GameObject nMan = GameObject.Find("NetworkManager");
		if(nMan != null) {
			netMan = GameObject.Find("NetworkManager").GetComponent<NetManager>();
			if(netMan != null) {
				if(netMan.IsClientConnected()) {
					isNetworked = true;
				}
			}
		} else {
			isNetworked = false;
		}

		currentState = GAME_STATE.UNIT_PLACING;
		
		// initGameMode reads the modeName stored at the top of this method, so that assignment
		// must come first.
		initGameMode ();

		currentState = GAME_STATE.UNIT_PLACING;
	
		
	}
	
	public static void initGameMode() {
		//Load Mode file. Get From Mode
		SimpleDataTree modeData = null;
		// The mode file is keyed by modeName. With modeName "Duel", the squad size is read from
		// "Duel.numUnitsPerTeam".
		AssetManager.loadMode(modeName, ref modeData);


		
		totalSquadSize = modeData.getInt(modeName + ".numUnitsPerTeam");
		unitControlPerTurn = modeData.getInt(modeName + ".numUnitsPerTurn");
		totalRelicToWin = modeData.getInt(modeName + ".numRelics");

		totalRelicsOnMap = 0;
	}
	
	public static void clear() {
		// Clears selection, tiles and the started and tutorial flags only. currentTurn, players,
		// hoveringUnit and the network link are left as they are.
		selectingUnit = null;
		currentTile = null;
		hoveringTile = null;
		gameStarted = false;
		tutorialMode = false;
		currentState = GAME_STATE.UNIT_PLACING;
	}
	
	public static void endTurn() {
		// Wraps around the player count. With 2 players, turn 1 becomes 2, which is at least 2, so
		// it goes back to 0.
		int nextTurn = (int)currentTurn;
		nextTurn++;
		
		if (nextTurn >= totalPlayerNumber) {
			nextTurn = 0;
		}
		currentTurn = (GAME_TURN)nextTurn;
	}
	
	//////////////////////////////////////////////
	/////////////////Update //////////////////////
	//////////////////////////////////////////////
	
	public static void Update() {	
		// No input is read until startGameLogic sets gameStarted, and clear() turns it off again.
		if (gameStarted) {
			updateKeyInput();
			updateMouseInput();
		}
	}
	
	public static void Render() {
		// Calls Update on every player, so playerSlots must already be filled.
		updateUnitAnimation();
		TileMap.updateRelicAnimation();
	}
	
	public static void updateUnitAnimation() {
		foreach(Player player in playerSlots) {
			player.Update();
		}
	}
	
	/////////////////////////////////////
	/////////Input Detection/////////////
	/////////////////////////////////////
	
	private static void updateKeyInput() {
		// Escape leaves the move, attack and trade states. In the tutorial, a move is cancelled
		// only when the tutorial module reports the Escape objective as cleared or not applicable.
		if (Input.GetKeyDown(KeyCode.Escape) && canUseThisKey(KeyCode.Escape)) {
			if (currentState == GAME_STATE.IDLE || currentState == GAME_STATE.UNIT_SELECTED) {
				
				
			} else if (currentState == GAME_STATE.MOVE_ACTION_SELECTED) {
				if(tutorialMode) {
					Objective.OBJECTIVE_RESULT objResult = TutorialScene.tutorialModule.updateKeyboardInput(KeyCode.Escape);
					if(objResult == Objective.OBJECTIVE_RESULT.CLEARED || objResult == Objective.OBJECTIVE_RESULT.NOT_APPLICABLE)
						backToIdle();
				} else {
					backToIdle();					
				}
			} else if (currentState == GAME_STATE.ATTACK_ACTION_SELECTED) {
				backToIdle();				
			} else if (currentState == GAME_STATE.TRADE_ACTION_SELECTED) {
				backToIdle();				
			}
		}
	}
	
	private static void updateMouseInput() {
		
		#region Update Hover
		// This local shadows the static hoveringTile field; the field is written below as
		// GameLogic.hoveringTile.
		Tile hoveringTile = TileMap.checkTileClick(Input.mousePosition);
		// The hover glow is tracked only in IDLE outside the tutorial. The old unit's tile is
		// dimmed before the new one is lit, so at most one tile glows from hovering.
		if (currentState == GAME_STATE.IDLE && !tutorialMode) {
			if (hoveringTile != null) {
				if(hoveringTile.isUnitStanding()){
					Unit tileUnit = hoveringTile.getUnit();
					if(hoveringUnit == null) {
						if(tileUnit != null) {
							hoveringUnit = tileUnit;
							hoveringUnit.getStandingTile().toggleGlow(true);
						}
					} else {
						if(tileUnit != hoveringUnit){
							hoveringUnit.getStandingTile().toggleGlow(false);
							hoveringUnit = tileUnit;
							hoveringUnit.getStandingTile().toggleGlow(true);
						}
						//Do nothing
					}
				} else {
					if (hoveringUnit != null) {
						hoveringUnit.getStandingTile().toggleGlow(false);
					}
					hoveringUnit = null;
				}
			} else {
				if (hoveringUnit != null) {
					hoveringUnit.getStandingTile().toggleGlow(false);
				}
				hoveringUnit = null;
			}
		}
		
		
		// Each frame in the move state previews the hovered tile. Over nothing, with no selection
		// or over the unit's own tile, the selected highlight and path line are cleared.
		if (currentState == GAME_STATE.MOVE_ACTION_SELECTED) {
			if (hoveringTile == null) {
				TileMap.clearSelectedHighLight();
				GameLogic.hoveringTile = null;
				TileMap.toggleLinePath(false);
			} else if (selectingUnit == null) {
				GameLogic.hoveringTile = null;
				TileMap.toggleLinePath(false);
				TileMap.clearSelectedHighLight();
			} else {
				if (hoveringTile == selectingUnit.getStandingTile()) {
					GameLogic.hoveringTile = null;
					TileMap.clearSelectedHighLight();
					TileMap.toggleLinePath(false);
				} else {
					// Only tiles that highlightMovableTile marked as movable get a preview.
					// highlightPath gives the hovered destination the selected highlight that a
					// later click checks.
					if (hoveringTile.movableHighlight.activeSelf) {
						GameLogic.hoveringTile = hoveringTile;
						playButtonClickSFX();
						TileMap.clearSelectedHighLight();
						// A destination with cover or a unit keeps the click sound and the cleared
						// highlight but gets no path line.
						if (GameLogic.hoveringTile.hasCover() || GameLogic.hoveringTile.isUnitStanding()) {
							return;
						}
						List<Vector2> path = new List<Vector2>();
						// The search is limited to the unit's remaining movement range. An empty
						// result means no route within it, and the preview is cleared.
						AStarPathFinder.findPath(selectingUnit.getStandingTile().getMapPos(), 
						                         GameLogic.hoveringTile.getMapPos(), ref path, selectingUnit.getAvailableMovementRange());
						
						if (path.Count > 0) {
							// The start tile is put in front so that the drawn line begins at the
							// unit.
							path.Insert(0, selectingUnit.getStandingTile().getMapPos());
							TileMap.toggleLinePath(true);
							TileMap.highlightPath(path);
							
						}else{
							TileMap.clearSelectedHighLight();
							TileMap.toggleLinePath(false);
						}
					} else if (!hoveringTile.selectedHighlight.activeSelf) {
						GameLogic.hoveringTile = null;
						TileMap.clearSelectedHighLight();
						TileMap.toggleLinePath(false);
					}
				}
			}
		} else if (currentState == GAME_STATE.ATTACK_ACTION_SELECTED) {
			if (hoveringTile == null) {
				TileMap.clearSelectedHighLight();
			} else if (hoveringTile != currentTile) {
				if (hoveringTile.attackHighlight.activeSelf) {
					currentTile = hoveringTile;
					List<Tile> targetTile = new List<Tile>();
					
					playButtonClickSFX();
					TileMap.clearSelectedHighLight();
					// A unit with a splash range has the whole splash area around the hovered tile
					// highlighted. Otherwise only the hovered tile gets the selected highlight.
					if (selectingUnit.getSplashRange() > 0) {
						getAttackableBySphere(selectingUnit.getSplashRange());
					} else {  
						targetTile.Add(currentTile);
						TileMap.highlightPath(targetTile);
					}
				} else {
					currentTile = null;
					TileMap.clearSelectedHighLight();
				}
			}
		}
		#endregion
		#region Update Clicked
		// Double-click handling. A second left click within 0.15 s counts as a double click and
		// opens the relic trade (Mouse2 path) for the clicked unit in IDLE, or when the first
		// click selected that unit, holding a relic, for moving. A gap over 0.2 s resets the
		// pending click.
		GameLogic.previousUnit = selectingUnit;
		// Runs every frame, click or not, so a pending first click expires after 0.2 s even while
		// the mouse stays still.
		doubleClickResetCheck();
		if (leftClickCheck()) {
			if (doubleClickCheck()) {
				if (currentTile.isUnitStanding() && (GameLogic.currentState == GAME_STATE.IDLE
				    || selectingUnit == currentTile.getUnit() && selectingUnit.CanGiveRelic())) {
					onSelectingUnit(KeyCode.Mouse2);
				}
				return;
			} else {
				// In IDLE, a single left click on a unit selects it for moving. A click on an
				// empty tile does nothing.
				if (GameLogic.currentState == GAME_STATE.IDLE) {
					if (currentTile.isUnitStanding()) {
						onSelectingUnit(KeyCode.Mouse0);
					} else {
						
					}
				} else if (GameLogic.currentState == GAME_STATE.MOVE_ACTION_SELECTED) {
					// While moving, clicking another unit switches the selection to it. A click on
					// the hover-selected destination moves, and any other tile cancels.
					if (currentTile.isUnitStanding() && selectingUnit != currentTile.getUnit()) {
						onSelectingUnit(KeyCode.Mouse0);
					} else if (currentTile != null) {
						if (currentTile.selectedHighlight.activeSelf) {
							onTileClickToMove();
						} else {
							moveCancelLogic();
						}
					}
				} else if (GameLogic.currentState == GAME_STATE.ATTACK_ACTION_SELECTED) {
					if (currentTile != null) {
						// The selected highlight comes from the attack hover above, so only a
						// previewed target can be attacked; any other click cancels.
						if (currentTile.selectedHighlight.activeSelf) {
							onTileClickToAttack();
						} else {
							
							attackCancelLogic();
						}
					}
				} else if (GameLogic.currentState == GAME_STATE.TRADE_ACTION_SELECTED) {
					// In the trade state, a tile with the trade highlight receives the relic and
					// any other click cancels.
					if (currentTile.tradeHighlight.activeSelf) {
						onTileClickToTrade();
					} else {
						
						tradeCancelLogic();
					}
				}
			}
		} else if (rightClickCheck()) {
			// In IDLE, a right click on a unit selects it for attacking. In the action states, a
			// right click cancels.
			if (GameLogic.currentState == GAME_STATE.IDLE) {
				if (currentTile.isUnitStanding()) {
					onSelectingUnit(KeyCode.Mouse1);
				}
			} else if (GameLogic.currentState == GAME_STATE.ATTACK_ACTION_SELECTED) {
				attackCancelLogic();
			} else if (GameLogic.currentState == GAME_STATE.MOVE_ACTION_SELECTED) {
				moveCancelLogic();
			} else if (GameLogic.currentState == GAME_STATE.TRADE_ACTION_SELECTED) {
				tradeCancelLogic();
			}
		}
		#endregion
	}
	
	private static bool leftClickCheck() {
		// Returns true only when the left button went down this frame, the tutorial allows Mouse0
		// and the click lands on a tile. Only then is currentTile overwritten, so a click off the
		// map leaves the previous target.
		if (Input.GetMouseButtonDown(LEFT) && canUseThisKey(KeyCode.Mouse0)) {
			
			Tile tile = TileMap.checkTileClick(Input.mousePosition);
			if (tile == null) {
				return false;
			}
			currentTile = tile;
			return true;
		}
		return false;
	}
	
	private static bool rightClickCheck() {
		if (Input.GetMouseButtonDown(RIGHT) && canUseThisKey(KeyCode.Mouse1)) {
			
			Tile tile = TileMap.checkTileClick(Input.mousePosition);
			if (tile == null) {
				return false;
			}
			currentTile = tile;
			return true;
		}
		return false;
	}
	
	private static void doubleClickResetCheck() {
		float resetTime = 0.2f;
		// Example: with the last click at 10.00, a frame at 10.25 is 0.25 > 0.2 past it, so the
		// waiting first click is dropped.
		if (Time.time - clickTime > resetTime) {
			clicked = false;
		}
	}
	
	private static bool doubleClickCheck() {
		
		float clickRange = 0.15f;
		// Example: a first click at 10.00 sets clicked and returns false, so the single-click
		// branch runs. A second at 10.10 is within 0.15 and returns true. A second at 10.18 fails
		// and becomes a new first click.
		if (clicked) {
			if (Mathf.Abs(Time.time - clickTime) < clickRange) {
				clicked = false;
				clickTime = Time.time;
				return true;
			}
		}
		clicked = true;
		clickTime = Time.time;
		return false;
	}
	
	private static void highlightSelectedUnit() {
		TileMap.highlightSelectEffect(selectingUnit);
	}
	
	private static bool unitMoveAction() {
		
		// The current player must be able to act with this unit. Otherwise the selection ends in
		// IDLE.
		if (playerSlots[(int)currentTurn].canPerformAction(selectingUnit)) {
			if (selectingUnit.getAvailableMovementRange() > 0) {
				// The state is set before highlighting because highlightMovableTile drops back to
				// IDLE when no tile qualifies.
				currentState = GAME_STATE.MOVE_ACTION_SELECTED;
				return highlightMovableTile();
			} else {
				// With no movement left, only a hero with the speed-rider passive still enters the
				// move state, where highlightMovableTile can add its bonus tile.
				if (selectingUnit.isHero()) {
					if (selectingUnit.getHeroPassive() == Unit.HERO_PASSIVE.P_GUNNER_SPEED_RIDER) {
						currentState = GAME_STATE.MOVE_ACTION_SELECTED;
						return highlightMovableTile();
					} else {
						currentState = GAME_STATE.IDLE;
						return false;
					}
				} else {
					currentState = GAME_STATE.IDLE;
					return false;
				}
			}
		} else {
			currentState = GAME_STATE.IDLE;
			return false;
		}
	}
	private static bool selectUnitAndDisplayMovableTile() {
		TileMap.clearHighlight();
		TileMap.clearUnitSelectHighlight();
		// currentTile must hold a unit here. selectingUnit keeps the clicked unit even when the
		// move setup fails and false is returned.
		selectingUnit = currentTile.getUnit();
		
		if(unitMoveAction()) {		
			highlightSelectedUnit();
			return true;
		}
		return false;
	}
	
	
	
	private static bool unitAttackAction() {
		if (currentTile.isUnitStanding()) {
			
			// Only units of the player whose turn it is can be picked. Another player's unit
			// returns false without changing the state.
			if (currentTile.getUnit().getPlayerID() == (int)GameLogic.currentTurn) {
				// A unit that has already attacked, or that the player cannot act with, ends in
				// IDLE.
				if (playerSlots[(int)currentTurn].canPerformAction(selectingUnit) && !selectingUnit.hasAttacked()) {
					currentState = GAME_STATE.ATTACK_ACTION_SELECTED;
					playButtonClickSFX();
					return highlightAttackableTile();
				} else {
					currentState = GAME_STATE.IDLE;
					return false;
				}
			} else {
				return false;
			}
		} else {
			//Do nothing;
			return false;
		}
	}
	
	private static bool selectUnitAndDisplayAttackableTile() {
		
		TileMap.clearHighlight();
		TileMap.clearUnitSelectHighlight();
		
		selectingUnit = currentTile.getUnit();
		if(unitAttackAction()) {
			highlightSelectedUnit();
			return true;
		}
		return false;
	}

	
	private static bool unitRelicTradeAction() {
		// Needs a current-player unit on currentTile and a selectingUnit that can give a relic. If
		// the player cannot act with it or it has attacked, the state becomes IDLE. If only
		// CanTradeRelic fails, false is returned with the state unchanged.
		if (currentTile.isUnitStanding() && currentTile.getUnit().getPlayerID() == (int)GameLogic.currentTurn && selectingUnit.CanGiveRelic()) {
			if (playerSlots[(int)currentTurn].canPerformAction(selectingUnit) && !selectingUnit.hasAttacked()) {
				if (selectingUnit.CanGiveRelic() && selectingUnit.CanTradeRelic()) {
					currentState = GAME_STATE.TRADE_ACTION_SELECTED;
					highlightTradableTile();
					return true;
				} 
			} else {
				currentState = GAME_STATE.IDLE;
				return false;
			}
		}
		return false;
	}

	private static void DetectRelicSwap() {
		if (currentTile.isUnitStanding() && currentTile.getUnit().isUnitActivated()) {
			if(tutorialMode) {
				bool clickReceived = TutorialScene.tutorialModule.updateDoubleClickOnTarget(currentTile.getUnit().getAssetName());
				
				if(clickReceived) {
					currentState = GAME_STATE.TRADE_ACTION_SELECTED;
				} else {
					clicked = false;
				}
				
			} else {
				currentState = GAME_STATE.TRADE_ACTION_SELECTED;
			}
		}
		clicked = false;
	}
	
	
	
	private static bool selectUnitAndDisplayTradableTile() {
		TileMap.clearHighlight();
		TileMap.clearUnitSelectHighlight();
		
		selectingUnit = currentTile.getUnit();
		if (unitRelicTradeAction()) {
			highlightTradableTile();
			return true;
		}
		return false;
	}
	
	
	public static void BeginGiveRelicInterface(Unit unit) {
		// Entry point from outside input handling: the unit's own tile becomes the target, then
		// the trade selection runs as for a double click.
		currentTile = unit.getStandingTile();
		selectUnitAndDisplayTradableTile();
	}
	
	public static bool highlightMovableTile() {
		Tile standingTile = selectingUnit.getStandingTile();
		int movRange = selectingUnit.getAvailableMovementRange();
		Vector3 standingTilePos = standingTile.getWorldPos();
		
		// Candidates are tiles within the remaining movement range that have no cover and no unit.
		// Each is kept only if a path exists and its length is at most movRange steps.
		List<Tile> movableTilesInRange = TileMap.GetTilesInRange(standingTile, movRange, false);
		HashSet<Vector2> tilesToHighlight = new HashSet<Vector2>();
		
		foreach (Tile tile in movableTilesInRange) {
			if (!tile.hasCover() && !tile.isUnitStanding()) {
				List<Vector2> path = new List<Vector2>();
				Vector2 pathTileMapPos = tile.getMapPos();
				AStarPathFinder.findPath(standingTile.getMapPos(), pathTileMapPos, ref path, movRange);
				
				if (path.Count == 0) {
					continue;
				}
				
				if (path.Count <= movRange) {
					tilesToHighlight.Add(pathTileMapPos);
				}
			}
		}
		
		//Bonus effect for the 'Stronger On The Move' status of the Gunner Hero
		if (selectingUnit.isHero() && selectingUnit.getUnitType() == "Gunner" 
		    && selectingUnit.getHeroPassive() == Unit.HERO_PASSIVE.P_GUNNER_SPEED_RIDER
		    && selectingUnit is HeroGunner) {
			HeroGunner gunner = selectingUnit as HeroGunner;
			// The speed-rider bonus applies only after a previous move of at least 2 tiles. It
			// extends the movement area one tile beyond its edge along movedDir.
			if (gunner.prevMovedTileLength >= 2 && gunner.getAvailableMovementRange() >= 0) {
				int dirToMoveAssumption = gunner.movedDir;
				Vector2 gunnerCurMapPos = selectingUnit.getStandingTile().getMapPos();
				int xMapPos;
				int yMapPos;
				Vector2 furtherTile = gunnerCurMapPos;
				// Steps from the gunner along movedDir through tiles already in the set, and adds
				// the first position outside it. Example: at (3,2) with direction 1 and (4,2),
				// (5,2) in the set, (6,2) is added.
				while (true) {
					xMapPos = (int) furtherTile.x;
					yMapPos = (int) furtherTile.y;
					switch (dirToMoveAssumption) {
					// Rows are offset, so the diagonal steps depend on row parity. Direction 0
					// from (3,2), an even row, goes to (4,3); from (4,3), an odd row, it goes to
					// (4,4). Directions 1 and 4 move along x only.
					case 0:
						if (yMapPos % 2 == 0) {
							xMapPos ++;
							yMapPos ++;
						} else {
							yMapPos ++;
						}
						break;
						
					case 1:
						xMapPos ++;
						break;
						
					case 2:
						if (yMapPos % 2 == 0) {
							xMapPos ++;
							yMapPos --;
						} else {
							yMapPos --;
						}
						break;
						
					case 3:
						if (yMapPos % 2 == 0) {
							yMapPos --;
						} else {
							xMapPos --;
							yMapPos --;
						}
						break;
						
					case 4:
						xMapPos --;
						break;
						
					case 5:
						if (yMapPos % 2 == 0) {
							yMapPos ++;
						} else {
							xMapPos --;
							yMapPos ++;
						}
						break;
						
					}
					if (tilesToHighlight.Contains(new Vector2(xMapPos, yMapPos))) {
						furtherTile = new Vector2(xMapPos, yMapPos);
					} else {
						tilesToHighlight.Add(new Vector2(xMapPos, yMapPos));
						break;
					}
				}
				
			}
		}
		
		// With nothing to highlight, the unit cannot move and the selection ends in IDLE.
		if (tilesToHighlight.Count == 0) {
			currentState = GAME_STATE.IDLE;
			return false;
		}
		TileMap.highlightMovementRange(tilesToHighlight, selectingUnit.getStandingTile().getMapPos());
		return true;
	}
	
	public static bool highlightAttackableTile() {
		
		// The attack shape is chosen by unit type: Hitter and Bomber use a range area, Gunner uses
		// straight lines. Any other type returns false with the state unchanged.
		if (selectingUnit.getUnitType() == "Hitter" || selectingUnit.getUnitType() == "Bomber") {
			return getRangeBySphere();
		} else if (selectingUnit.getUnitType() == "Gunner") {
			return getRangeByLine();
		}
		return false;
	}
	
	public static void highlightTradableTile() {
		// Candidate tiles come from GetTilesInRange with the unit's relic give range, and tiles
		// with cover are left out. The set is drawn with highlightTradeRange.
		if (selectingUnit == null) {
			return;
		}
		Tile standingTile = selectingUnit.getStandingTile();
		Vector3 standingTilePos = standingTile.getWorldPos();
		HashSet<Vector2> tilesToHighlight = new HashSet<Vector2>();
		
		List<Tile> tiles = TileMap.GetTilesInRange(standingTile, selectingUnit.getRelicGiveTradeRange(), false);
		foreach (var tile in tiles) {
			Vector2 tileMapPos = tile.getMapPos();
			List<Vector2> path = new List<Vector2>();
			AStarPathFinder.findPath(selectingUnit.getStandingTile().getMapPos(), 
			                         currentTile.getMapPos(), ref path, selectingUnit.getAvailableMovementRange());
			if (path.Count <= 1 && !tile.hasCover()) {
				tilesToHighlight.Add(tileMapPos);
			}
		}
		TileMap.highlightTradeRange(tilesToHighlight, selectingUnit.getStandingTile().getMapPos());
	}
	
	private static void SingleTargetAttack(Tile attackingTile) {
		// Units are hit only when their tile has no cover. A tile with cover and no unit is
		// handled by the breakable branch below.
		if (attackingTile.isUnitStanding() && !attackingTile.hasCover()) {
			Unit receiver = attackingTile.getUnit();
			
			// Members of the current player's squad are never damaged by a single-target attack.
			if (!playerSlots[(int)GameLogic.currentTurn].isThisYourSquadMember(receiver)) {
				
				int protection = 0;
				int penetration = 0 ;
				
				int prevMovedDirectionalDamage = 0;	 //This tag is for getting hero gunner's directional boost
				int prevMovedDirectionalArmorPen = 0;
				
				int directionalProtectionReduction = 0;
				
				//gunner directional system
				if (selectingUnit.getUnitType() == "Gunner") {
					Vector2 unitPos = selectingUnit.getStandingTile().getMapPos();
					Vector2 receiverPos = receiver.getStandingTile().getMapPos();
					// Each component is reduced to its sign. Example: attacker (3,3) and receiver
					// (4,2) give (1,-1).
					Vector2 unitReceiverDirection = receiverPos - unitPos;
					if (unitReceiverDirection.x < 0) {
						unitReceiverDirection.x = -1;
					} else if (unitReceiverDirection.x > 0) {
						unitReceiverDirection.x = 1;
					} else {
						unitReceiverDirection.x = 0;
					}
					if (unitReceiverDirection.y < 0) {
						unitReceiverDirection.y = -1;
					} else if (unitReceiverDirection.y > 0) {
						unitReceiverDirection.y = 1;
					} else {
						unitReceiverDirection.y = 0;
					}
					
					// On the receiver's row parity, diagonal x steps are zeroed to match the
					// offset layout. For receiver (4,2), an even row, (1,-1) becomes (0,-1). Odd
					// rows zero a -1 x instead.
					int rowindex = (int)receiverPos.y;
					if (rowindex % 2 == 0) {
						
						if (unitReceiverDirection.x == 1 && unitReceiverDirection.y == -1) {
							unitReceiverDirection.x = 0;
						} else if (unitReceiverDirection.x == 1 && unitReceiverDirection.y == 1) {
							unitReceiverDirection.x = 0;
						}	
						
					} else {
						if (unitReceiverDirection.x == -1 && unitReceiverDirection.y == -1) {
							unitReceiverDirection.x = 0;
						} else if (unitReceiverDirection.x == -1 && unitReceiverDirection.y == 1) {
							unitReceiverDirection.x = 0;
						}
					}
					
					//Hero gunner speed shooter passive skill
					
					if (selectingUnit.isHero()) {
						if (selectingUnit.getHeroPassive() == Unit.HERO_PASSIVE.P_GUNNER_SPEED_SHOOTER_1 ||
						    selectingUnit.getHeroPassive() == Unit.HERO_PASSIVE.P_GUNNER_SPEED_SHOOTER_2) {
							// direction stays -1 unless the forced path from attacker to receiver
							// runs in one straight line. Only then can it match the gunner's last
							// move direction and grant the directional damage and armour pen.
							int direction = -1;
							List<Vector2> prevPath = new List<Vector2>();
							AStarPathFinder.forceFindPath(selectingUnit.getStandingTile().getMapPos(), receiver.getStandingTile().getMapPos(), ref prevPath);
							
							if (prevPath.Count != 0) {
								Vector2 receiverPrevTile = prevPath [0];
								Vector2 standingTile = selectingUnit.getStandingTile().getMapPos();
								int receiverPrevDirection = selectingUnit.getDirectionBtwAdjTiles(standingTile, prevPath [0]);
								int pathLength = prevPath.Count;
								
								if (pathLength == 1) { //a single direct line
									direction = receiverPrevDirection;
								} else {
									bool pathing = true;
									for (int i = 1; i < pathLength; i++) {
										int tileToTileDirecion = selectingUnit.getDirectionBtwAdjTiles(prevPath [i - 1], prevPath [i]);
										if (tileToTileDirecion != receiverPrevDirection) {
											pathing = false;
											break;
										}
									}
									if (pathing) {
										direction = receiverPrevDirection;
									}
								}
								if (selectingUnit is HeroGunner) {
									HeroGunner dummyGunner = selectingUnit as HeroGunner;
									if (direction == dummyGunner.movedDir) {
										Debug.Log("Hero moved prev on dir = " + dummyGunner.movedDir);
										prevMovedDirectionalDamage = dummyGunner.getDirectionDamage();
										prevMovedDirectionalArmorPen = dummyGunner.getDirectionalArmorPen();
										// Armour pen is subtracted here so that it lowers the
										// cover reduction added below; the result is clamped at 0.
										directionalProtectionReduction -= prevMovedDirectionalArmorPen;
									}
								}    
							}
						}
					}
					// The tile checked for cover is one step from the receiver back toward the
					// attacker. In the example above that is (4,3).
					Vector2 coverCheckPositionVector = receiverPos - unitReceiverDirection;
					
					Tile dummyTile = TileMap.GetTileAt((int)coverCheckPositionVector.x, (int)coverCheckPositionVector.y);
					
					
					// Only Low cover reduces damage. Example: protection 2 and penetration 1 give
					// a reduction of 1, so attack 4 deals 3. Penetration 3 would give -1, which is
					// clamped to 0.
					if (dummyTile.hasCover() && dummyTile.getCover().getCovertype() == "Low") {
						protection = dummyTile.getCover().getProtection();
						penetration = selectingUnit.getArmorPenetration();
						directionalProtectionReduction += protection - penetration;
						if(directionalProtectionReduction < 0){
							directionalProtectionReduction = 0;
						}
						CombatTextManager.displayNextProtTag(dummyTile.getWorldPos (),directionalProtectionReduction);
					}
					// With no such cover, armour pen has no protection to lower: it adds no damage.
					if(directionalProtectionReduction < 0){
						directionalProtectionReduction = 0;
					}
				}	
				
				// Woundedness is read before the hit, so the blood-boil bonus depends on the
				// receiver's state before this attack.
				bool isWounded = receiver.isWounded();
				int bloodBoilAttack = TheBearBloodBoilSkillCheck(isWounded);
				
				int unitAttack = selectingUnit.getAttackStrength() + bloodBoilAttack + prevMovedDirectionalDamage;
				// Directional reduction applies only to Gunners. For other types it stays 0, and
				// the full attack plus bonuses is passed to takeDamage.
				int postReductionDamage = receiver.takeDamage (unitAttack - directionalProtectionReduction);
				//Play damage amount
				CombatTextManager.displayNextDamageTag(receiver.getWorldPos (),unitAttack - directionalProtectionReduction);
				
				string gender = null;
				// Gunner receivers use the female sound set and every other type the male one.
				// doMoveLogic uses the same rule for walking sounds.
				if (receiver.getUnitType() == "Gunner") {
					gender = "Female";
				} else {
					gender = "Male";
				}
				// A takeDamage result of zero or less is treated as death.
				if (postReductionDamage <= 0) {
					// Death
					SoundManager.playRandomGenderSFX("Death", gender);
					// The adrenaline check runs before killUnit, and the victory-rush check for
					// the attacker runs after it.
					TheBearAdrenalineSkillCheck(receiver);
					receiver.killUnit();
					TheBearVictoryRushSkillCheck();
				} else {
					// Hurt
					SoundManager.playRandomGenderSFX("Hurt", gender);
				}
				// Handle sfx attack here of selecting unit
				string unitType = selectingUnit.getUnitType();

				SoundManager.playRandomAttackSFX(unitType);
				
				selectingUnit.setAttacked(true);
			}
		} else if (!attackingTile.isUnitStanding() && attackingTile.hasCover()) {
			// Breakable cover takes the plain attack strength, with no directional bonus or
			// reduction. The cover is removed once takeDamage reports it destroyed.
			if (attackingTile.getCover().getCovertype() == "Breakable") {
				int unitAttack = selectingUnit.getAttackStrength();
				bool isDead = ((BreakableCover)attackingTile.getCover()).takeDamage(unitAttack);
				CombatTextManager.displayNextDamageTag(attackingTile.getWorldPos (),unitAttack);
				if (isDead) {
					attackingTile.removeCover();
					// Play enviornmental sfx
					SoundManager.playRandomEnviornmentSFX();
				}
				
				selectingUnit.setAttacked(true);
				
				// Handle sfx attack here of selecting unit
				string unitType = selectingUnit.getUnitType();
				SoundManager.playRandomAttackSFX(unitType);
			}
		} else {
			//Do nothing
		}
	}

	public static void MultiTargetAttack(Tile mainTarget, List<Tile> splashTiles ,Unit bomber) {
		// Splash tiles are resolved before the main target. Allies of the bomber are skipped
		// unless it canAttackAlly. Units take getSplashDamage and breakable cover takes
		// getCoverSplashDamage, with no cover reduction either way.
		foreach (Tile splashTile in splashTiles) {
			if (splashTile.isUnitStanding()) {
				
				if (splashTile.getUnit().isAllyWith(bomber) && !bomber.canAttackAlly()) {
					continue;
				}
				int splashDamage = bomber.getSplashDamage();
				int postReductionDamage = splashTile.getUnit().takeDamage(splashDamage);
				CombatTextManager.displayNextDamageTag(splashTile.getUnit().getWorldPos(), splashDamage);
				
				string gender = null;
				if (splashTile.getUnit().getUnitType() == "Gunner") {
					gender = "Female";
				} else {
					gender = "Male";
				}
				
				if (postReductionDamage <= 0) {
					// Splash damage death sfx
					SoundManager.playRandomGenderSFX("Death", gender);
					TheBearAdrenalineSkillCheck(splashTile.getUnit());
					splashTile.getUnit().killUnit();
				} else {
					// Play Hurt sfx here
					SoundManager.playRandomGenderSFX("Hurt", gender);
				}
			} else if (splashTile.hasCover()) {
				if (splashTile.getCover().getCovertype() == "Breakable") {
					int splashDamage = bomber.getCoverSplashDamage();
					bool isDead = ((BreakableCover)splashTile.getCover()).takeDamage(splashDamage);
					CombatTextManager.displayNextDamageTag(splashTile.getWorldPos(), splashDamage);
					if (isDead) {
						splashTile.removeCover();
						SoundManager.playRandomEnviornmentSFX();
					}
				}
			}
		}
		
		// The main target takes getAttackStrength as a unit, or getCoverAttackStrength as
		// breakable cover. The same ally rule applies, and the attack highlight is cleared at the
		// end either way.
		if (mainTarget.isUnitStanding()) {
			
			bool isAttackingAllyAllowed = false;
			if (mainTarget.getUnit().isAllyWith(bomber)) {
				if (!bomber.canAttackAlly()) {
					isAttackingAllyAllowed = false;
				} else {
					isAttackingAllyAllowed = true;
				}
			} else {
				isAttackingAllyAllowed = true;
			}
			if (isAttackingAllyAllowed) {
				int mainAttack = bomber.getAttackStrength();
				int postReductionDamage = mainTarget.getUnit().takeDamage(mainAttack);
				CombatTextManager.displayNextDamageTag(mainTarget.getUnit().getWorldPos(), mainAttack);
				
				string gender = null;
				if (mainTarget.getUnit().getUnitType() == "Gunner") {
					gender = "Female";
				} else {
					gender = "Male";
				}
				
				if (postReductionDamage <= 0) {
					// Death
					SoundManager.playRandomGenderSFX("Death", gender);
					TheBearAdrenalineSkillCheck(mainTarget.getUnit());
					mainTarget.getUnit().killUnit();
				} else {
					// Hurt
					SoundManager.playRandomGenderSFX("Hurt", gender);
				}
			}
		} else if (mainTarget.hasCover()) {
			if (mainTarget.getCover().getCovertype() == "Breakable") {
				int mainAttack = bomber.getCoverAttackStrength();
				bool isDead = ((BreakableCover)mainTarget.getCover()).takeDamage(mainAttack);
				CombatTextManager.displayNextDamageTag(mainTarget.getWorldPos(), mainAttack);
				
				if (isDead) {
					mainTarget.removeCover();
					SoundManager.playRandomEnviornmentSFX();
				}
			}
		}
		
		TileMap.clearAttackHighlight();
	}
	
	private static bool getRangeBySphere() {
		Tile standingTile = selectingUnit.getStandingTile();
		int attackRange = selectingUnit.getAttackRange();
		List<Tile> tilesInRange = TileMap.GetTilesInRange(standingTile, attackRange, false);
		HashSet<Vector2> tilesToHighlight = new HashSet<Vector2>();
		
		foreach (Tile tile in tilesInRange) {
			Vector2 tileMapPos = tile.getMapPos();
			List<Vector2> path = new List<Vector2>();

			AStarPathFinder.findPath(selectingUnit.getStandingTile().getMapPos(), 
			                         currentTile.getMapPos(), ref path, selectingUnit.getAvailableMovementRange());
			if (path.Count <= attackRange) {
				// A tile with cover is offered only when the cover is Breakable or the attacker is
				// a Bomber. Tiles without cover are offered as they are.
				if (tile.hasCover()) {
					if (tile.getCover().getCovertype() == "Breakable" || selectingUnit.getUnitType() == "Bomber") {
						tilesToHighlight.Add(tileMapPos);
					}
				} else {
					tilesToHighlight.Add(tileMapPos);
				}
			}
		}
		
		
		// An empty set means nothing to attack, and the selection ends in IDLE.
		if (tilesToHighlight.Count == 0) {
			currentState = GAME_STATE.IDLE;
			return false;
		}
		TileMap.highlightAttackRange(tilesToHighlight, selectingUnit.getStandingTile().getMapPos(), selectingUnit);
		return true;
	}

	private static void getAttackableBySphere(int splashRange) {
		HashSet<Vector2> tilesToHighlight = new HashSet<Vector2>();
		
		// Highlights every tile that GetTilesInRange returns around currentTile. Callers must have
		// set currentTile to the aimed tile first.
		List<Tile> tilesInRange = TileMap.GetTilesInRange(currentTile, splashRange, true);
		foreach (Tile tile in tilesInRange) {
			tilesToHighlight.Add(tile.getMapPos());
		}
		
		TileMap.highlightSelectRange(tilesToHighlight);
	}
	
	private static bool getRangeByLine() {
		Tile standingTile = selectingUnit.getStandingTile();
		float tileScale = standingTile.getTileSize();
		int attackRange = selectingUnit.getAttackRange();
		Vector3 standingTilePos = standingTile.getWorldPos();
		HashSet<Vector2> tilesToHighlight = new HashSet<Vector2>(); 
		RaycastHit[] cast;
		// Casts six rays from the unit's tile, each attackRange tiles long. Example: tile size 2
		// and range 3 give rays of 6 world units.
		Ray ray = new Ray(standingTilePos, Vector3.right);
		for (int i = 0; i < 6 ;i++) {
			cast = Physics.RaycastAll (ray, tileScale * attackRange);
			// RaycastAll returns the hits in no set order: they are handled nearest first. The
			// first unit or breakable cover on a ray is highlighted and ends that ray; a high cover
			// ends it without being highlighted; empty tiles and low cover are highlighted and let
			// the ray carry on.
			System.Array.Sort(cast, (a, b) => a.distance.CompareTo(b.distance));
			foreach (RaycastHit hit in cast) {
				// The unit's own tile is skipped. Hit tiles are identified by their GameObject
				// name through tileObjectNameToMapPos.
				if (hit.transform.gameObject != standingTile.tileAsset) {
					Vector2 tileMapPos = TileMap.tileObjectNameToMapPos(hit.transform.gameObject.name);
					Tile curTile = TileMap.GetTileAt((int)tileMapPos.x, (int)tileMapPos.y);
					if ((curTile.hasCover() && curTile.getCover().getCovertype() == "Breakable") ||
					    curTile.isUnitStanding()) {
						tilesToHighlight.Add(tileMapPos);
						break;
					} else if (curTile.hasCover() && curTile.getCover().getCovertype() == "High") {
						break;
					} else {
						tilesToHighlight.Add(tileMapPos);	
					}
				}
			}
			// Turning the ray 60 degrees about the vertical axis after each cast gives the six hex
			// directions.
			ray.direction = Quaternion.Euler(0,60,0) * ray.direction;
		}		
		
		if (tilesToHighlight.Count == 0) {
			currentState = GAME_STATE.IDLE;
			return false;
		}
		TileMap.highlightAttackRange(tilesToHighlight, selectingUnit.getStandingTile().getMapPos(), selectingUnit);
		return true;
	}
	
	
	
	public static void deletePlayers() {
		foreach(Player player in playerSlots) {
			player.deleteSquad();
		}
	}
	
	public static bool getUnitWorldPosFromName(string name, ref Vector3 pos) {
		// Players are searched in slot order and the first match wins. On a miss, pos is left
		// unchanged and false is returned.
		foreach(Player player in playerSlots) {
			Unit resultUnit = player.getUnitByName(name);
			if(resultUnit != null) {
				pos = resultUnit.getStandingTile().getWorldPos();
				return true;
			}
		}
		
		return false;
	}
	
	
	public static bool getUnitMapPosFromName(string name, ref Vector2 pos) {
		foreach(Player player in playerSlots) {
			Unit resultUnit = player.getUnitByName(name);
			if(resultUnit != null) {
				pos = resultUnit.getStandingTile().getMapPos();
				return true;
			}
		}
		return false;
	}
	
	//start the gameplay logic
	public static void startGameLogic(bool needUnitSpawn) {
		// A game with unit placing starts in UNIT_PLACING and one without starts in IDLE. Either
		// way input reading begins here.
		if (needUnitSpawn) {
			currentState = GAME_STATE.UNIT_PLACING;
		} else {
			currentState = GAME_STATE.IDLE;
		}
		gameStarted = true;
	}
	
	private static bool canUseThisKey(KeyCode key) {
		// In the tutorial, the tutorial scene decides which keys and mouse buttons are accepted.
		// Outside it, every key is allowed.
		if (tutorialMode) {
			return TutorialScene.canUseThisKey(key);
		}
		return true;
	}
	
	public static void updateCurrentTile(Tile directedTile) {
		// Lets outside code aim the next action by setting the shared target tile directly.
		currentTile = directedTile;
	}

	
	// on selecting a unit with flag MOUSE0 MOUSE1 MOUSE2 the event will follow the case of each button flag
	public static void onSelectingUnit(KeyCode mouse) {
		
		// currentTile must hold a unit. In the tutorial, a unit the tutorial does not allow is
		// ignored entirely.
		string clickedUnitName = currentTile.getUnit().getAssetName();
		
		if(tutorialMode) {
			if(TutorialScene.tutorialModule.isThisUnitInteractable(clickedUnitName)){
				bool hasBeenSelected = false;
				if(mouse == KeyCode.Mouse0) {
					hasBeenSelected = selectUnitAndDisplayMovableTile();
				} else if (mouse == KeyCode.Mouse1) {
					hasBeenSelected = selectUnitAndDisplayAttackableTile();
				} else if (mouse == KeyCode.Mouse2) {
					// A tutorial double click is handled on its own: after a successful trade
					// selection, the tutorial module must accept the double click or the action is
					// cleared.
					bool hasOutline = selectUnitAndDisplayTradableTile();
					if (hasOutline) {
						bool clickReceived = TutorialScene.tutorialModule.updateDoubleClickOnTarget(selectingUnit.getAssetName());
						
						if(hoveringUnit != null) {
							hoveringUnit.getStandingTile().toggleGlow(false);
							hoveringUnit = null;
						}
						
						if(!clickReceived) {
							clearAction();
						}
					}
				}
				
				// After a move or attack selection, the tutorial module must accept the click on
				// that unit, otherwise the selection is cleared again.
				if(hasBeenSelected) {
					bool clickReceived = TutorialScene.tutorialModule.updateClickOnTarget(selectingUnit.getAssetName());
					
					if(hoveringUnit != null) {
						hoveringUnit.getStandingTile().toggleGlow(false);
						hoveringUnit = null;
					}
					
					if(!clickReceived) {
						clearAction();
					}
				}
			} else {
				return;
			}
		} else {
			bool hasBeenSelected = false;
			if(mouse == KeyCode.Mouse0) {
				hasBeenSelected = selectUnitAndDisplayMovableTile();
			} else if (mouse == KeyCode.Mouse1) {
				hasBeenSelected = selectUnitAndDisplayAttackableTile();
			} else if (mouse == KeyCode.Mouse2) {
				hasBeenSelected = selectUnitAndDisplayTradableTile();
			}
			
			// Outside the tutorial, a successful selection drops the hover glow so that only the
			// selection highlight stays.
			if(hasBeenSelected && hoveringUnit != null) {
				hoveringUnit.getStandingTile().toggleGlow(false);
				hoveringUnit = null;
			}
		}
	}
	
	private static void onTileClickToMove() {
		
		if(tutorialMode) {
			// In the tutorial, the tile must be allowed and the move accepted by the tutorial
			// module before moveLogic runs.
			if(TutorialScene.tutorialModule.isThisTileInteractable(currentTile))
			{
				bool clickReceived = TutorialScene.tutorialModule.updateMoveUnit(currentTile.getMapPos());
				if(clickReceived) {
					moveLogic();
				}
			}
		} else {
			moveLogic();
		}
	}
	
	private static void onTileClickToAttack() {
		
		if(tutorialMode) {
			if(TutorialScene.tutorialModule.isThisTileInteractable(currentTile))
			{
				// In the tutorial, an attack on a unit or on breakable cover runs only when the
				// tutorial module accepts it, and is followed by clearAction. Other tiles do
				// nothing.
				if(currentTile.isUnitStanding()) {
					bool clickReceived = TutorialScene.tutorialModule.updateAttackUnit(selectingUnit.getAssetName(), currentTile.getUnit().getAssetName());
					if(clickReceived) {
						attackLogic();
						clearAction();
					}
					
				} else if(currentTile.hasCover() && 
				          currentTile.getCover().getCovertype() == "Breakable") {
					bool hitWall = TutorialScene.tutorialModule.updateAttackWall(selectingUnit.getAssetName(), currentTile.getMapPos());
					if(hitWall) {
						attackLogic();
						clearAction();
						
					}
				}
			}

		} else {
			attackLogic();
		}
	}
	
	private static void onTileClickToTrade() {
		// The receiving unit is whatever stands on currentTile. tradeRelic ignores the call when
		// either side is null.
		tradeRelic(selectingUnit, currentTile.getUnit());
	}
	
	//bypass all restriction
	
	private static void onAITileClickToMove() {
		// Used by the AI entry points: no tutorial or highlight checks.
		moveLogic();
	}
	
	private static void onAITileClickToAttack() {
		attackLogic ();
	}
	
	//Both Directed and Natural Logic works inside
	private static void moveLogic() {
		// The destination must be free of units, cover and inbound units. When networked, only the
		// two map positions are sent to the server and nothing changes locally here.
		if (selectingUnit != null && !currentTile.isUnitStanding() && !currentTile.hasCover() && !currentTile.isUnitInbound()) {
			if (!GameLogic.isNetworked) {
				doMoveLogic(selectingUnit.getStandingTile().getMapPos(), currentTile.getMapPos());
			} else {
				Debug.Log("Sending move logic message~~~~~~~~~~~~~~~~~~~~");
				UnitActionMessage msg = new UnitActionMessage();
				msg.unitPos = selectingUnit.getStandingTile().getMapPos();
				msg.tilePos = currentTile.getMapPos();
				netMan.MessageServer(msg, MessageTypes.ServerMsgType.UnitMove);
			}
		}
	}
	
	public static void doMoveLogic(Vector2 unitTilePos, Vector2 toTilePos){
		Debug.Log("Doing Move Logic``````````````````````");
		// Works from map positions alone: the moving unit is found on unitTilePos and the path is
		// searched again from its tile. With no unit there, it returns before clearAction.
		Tile unitTile = TileMap.GetTileAt(unitTilePos);
		if(!unitTile.isUnitStanding())
			return;
		
		selectingUnit = unitTile.getUnit();
		Tile toTile = TileMap.GetTileAt(toTilePos);
		if (selectingUnit != null && !toTile.isUnitStanding() && !toTile.hasCover() && !toTile.isUnitInbound()) {
			List<Vector2> path = new List<Vector2>();
			AStarPathFinder.findPath (selectingUnit.getStandingTile ().getMapPos (), toTile.getMapPos (), ref path, selectingUnit.getAvailableMovementRange ());
			// The move goes through the current turn's player, so it is expected to run during the
			// mover's own turn.
			playerSlots [(int)GameLogic.currentTurn].moveUnitTo (selectingUnit, path);
			if (selectingUnit.getUnitType () == "Gunner") {
				selectingUnit.playWalkingSFX (SoundManager.getRandomWalkingSFX ("Female"));
			} else {
				selectingUnit.playWalkingSFX (SoundManager.getRandomWalkingSFX ("Male"));
			}
			playButtonClickSFX ();
		}
		// Runs even when the destination checks fail, so the selection always ends in IDLE once a
		// unit was found.
		clearAction();
	}

	private static void attackLogic() {
		// Only a tile with the selected highlight, set by the attack hover or
		// highlightAttackingDestination, can be attacked.
		if (selectingUnit != null && currentTile.selectedHighlight.activeSelf) {
			if (!GameLogic.isNetworked) {
				doAttackLogic(selectingUnit.getStandingTile().getMapPos(), currentTile.getMapPos());
			}else {
				UnitActionMessage msg = new UnitActionMessage();
				msg.unitPos = selectingUnit.getStandingTile().getMapPos();
				msg.tilePos = currentTile.getMapPos();
				netMan.MessageServer(msg, MessageTypes.ServerMsgType.UnitAttack);
			}
		}
	}
	
	public static void doAttackLogic(Vector2 unitTilePos, Vector2 toTilePos){
		Tile unitTile = TileMap.GetTileAt(unitTilePos);
		if(!unitTile.isUnitStanding())
			return;
		
		selectingUnit = unitTile.getUnit();
		currentTile = TileMap.GetTileAt(toTilePos);
		// A zero splash range resolves the hit at once and plays the attack animation. Otherwise
		// the attack is handed to throwGrenade with the attacker's position and the target tile.
		if (selectingUnit.getSplashRange() == 0) {
			SingleTargetAttack(currentTile);
			selectingUnit.playAttackAnimation(selectingUnit.getStandingTile(), currentTile);
		} else {
			UnitAttackAnimationManager.throwGrenade(selectingUnit.getStandingTile().getWorldPos(), currentTile, selectingUnit);
		}
		playButtonClickSFX();
		// selectingUnit and currentTile were overwritten from the positions above. clearAction
		// then drops the selection either way.
		clearAction();
	}
	
	private static void tradeRelic(Unit from, Unit to) {
		if (from == null || to == null) {
			return;
		}
		// In the tutorial, the tutorial module must accept the trade in both offline and networked
		// play. It receives the receiving unit first, then the giver.
		if (!GameLogic.isNetworked) {
			if (tutorialMode) {
				bool clickReceived = TutorialScene.tutorialModule.updateRelicTrade(to.getAssetName(), from.getAssetName());
				if (clickReceived) {
					doTradeRelic(from.getStandingTile().getMapPos (), to.getStandingTile().getMapPos ());
				}
			} else {
				doTradeRelic(from.getStandingTile().getMapPos (), to.getStandingTile().getMapPos ());
			}
		} else {
			if (tutorialMode) {
				bool clickReceived = TutorialScene.tutorialModule.updateRelicTrade(to.getAssetName(), from.getAssetName());
				if (clickReceived) {
					UnitActionMessage msg = new UnitActionMessage();
					msg.unitPos = from.getStandingTile().getMapPos();
					msg.tilePos = to.getStandingTile().getMapPos();
					netMan.MessageServer(msg, MessageTypes.ServerMsgType.UnitRelic);
				}
			} else {
				UnitActionMessage msg = new UnitActionMessage();
				msg.unitPos = from.getStandingTile().getMapPos();
				msg.tilePos = to.getStandingTile().getMapPos();
				netMan.MessageServer(msg, MessageTypes.ServerMsgType.UnitRelic);
			}
		}
		
	}
	
	public static void doTradeRelic(Vector2 fromPos, Vector2 toPos) {
		Unit fromUnit = null;
		Unit toUnit = null;
		
		// Both ends are looked up by position. A missing unit at either end ends the trade with no
		// change and without clearAction.
		if (TileMap.GetTileAt (fromPos).isUnitStanding ()) {
			fromUnit = TileMap.GetTileAt (fromPos).getUnit ();
		}
		
		if (TileMap.GetTileAt (toPos).isUnitStanding ()) {
			toUnit = TileMap.GetTileAt (toPos).getUnit ();
		}

		if (fromUnit == null || toUnit == null) {
			return;
		}
		
		// A giver needs at least one relic, and a receiver already holding its maximum
		// takes no more.
		if (fromUnit.getRelicCount() <= 0 || toUnit.getRelicCount() >= toUnit.getMaxRelicCount())
			return;
		
		// The relic moves together with one level: the giver loses a level and the receiver gains
		// one, and the receiver's player holds it on the board again, as on a pick-up. The giver is
		// then marked as having traded and acted, and is deactivated.
		Relic relic = fromUnit.removeRelic();
		toUnit.addRelic(relic);
		fromUnit.levelDown(1);
		toUnit.levelUp(1);
		GameWorld.UpdateRelicScoreboard(playerSlots[toUnit.getPlayerID()], 1);
		fromUnit.markAsRelicTraded();
		fromUnit.markAsActionPerformed();
		fromUnit.deactivateUnit();
		clearAction();
	}
	
	
	private static void moveCancelLogic() {
		// The three cancel methods behave the same: in the tutorial, the tutorial module must
		// accept the tile click before the action is cleared.
		if(tutorialMode) {
			bool clickReceived = TutorialScene.tutorialModule.updateClickTile(currentTile);
			
			if(clickReceived) {
				clearAction();
			}
		} else {
			clearAction();
		}
	}
	
	private static void attackCancelLogic() {
		if(tutorialMode) {
			bool clickReceived = TutorialScene.tutorialModule.updateClickTile(currentTile);
			
			if(clickReceived) {
				clearAction();
			}
		} else {
			clearAction();
		}
	}
	
	private static void tradeCancelLogic() {
		if(tutorialMode) {
			bool clickReceived = TutorialScene.tutorialModule.updateClickTile(currentTile);
			
			if(clickReceived) {
				clearAction();
			}
		} else {
			clearAction();
		}
	}
	
	public static void clearAction() {
		// Same effect as backToIdle: state IDLE, both highlight sets cleared and no unit selected.
		currentState = GAME_STATE.IDLE;
		TileMap.clearUnitSelectHighlight();
		TileMap.clearHighlight();
		selectingUnit = null;
	}
	
	////////////////////////////////////////
	///////////// AI Controls //////////////
	////////////////////////////////////////

	public static void selectEnemyMoveAction(string unitName, Vector2 dest) {
		// AI units are looked up in slot 1 and their targets in slot 0.
		currentTile = playerSlots[1].getUnitByName(unitName).getStandingTile();
		selectUnitAndDisplayMovableTile();
		// The destination gets the selected highlight just as a player's hover would give it.
		highlightMovingDestination(TileMap.GetTileAt((int)dest.x, (int)dest.y));
	}

	public static void selectEnemyAttackAction(string unitName, string destTargetName) {
		currentTile = playerSlots[1].getUnitByName(unitName).getStandingTile();
		selectUnitAndDisplayAttackableTile();
		// An empty target name means the unit is selected for attack with no target marked.
		if (destTargetName != string.Empty) {
			Unit target = playerSlots[0].getUnitByName(destTargetName);
			if (target != null) {
				Vector2 targetPos = target.getStandingTile().getMapPos();
				highlightAttackingDestination(TileMap.GetTileAt((int)targetPos.x, (int)targetPos.y));
			}
		}
	}

	public static void moveEnemyToPos(Vector2 mapPos) {
		currentTile = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y);
		// The target is stored both as currentTile and in the hover field before moving.
		hoveringTile = currentTile;
		onAITileClickToMove();
	}

	public static void attackUnitWithEnemy(string receiverName) {
		Vector2 targetPos = playerSlots[0].getUnitByName(receiverName).getStandingTile().getMapPos();
		currentTile = TileMap.GetTileAt((int)targetPos.x, (int)targetPos.y);
		// Marked again: the hover of the frames since selectEnemyAttackAction has cleared it.
		highlightAttackingDestination(currentTile);
		onAITileClickToAttack();
	}
	
	private static void highlightMovingDestination(Tile targetTile) {
		targetTile.selectedHighlight.SetActive(true);
		targetTile.movableHighlight.SetActive(false);
		targetTile.attackHighlight.SetActive(false);
		targetTile.tradeHighlight.SetActive(false);
	}

	private static void highlightAttackingDestination(Tile targetTile) {
		// For a Bomber, currentTile becomes the target and its splash area is highlighted. Other
		// types get the selected highlight on the target alone. The tile's other highlights are
		// switched off either way.
		if (selectingUnit.getUnitType() == "Bomber") {
			GameLogic.currentTile = targetTile;
			getAttackableBySphere(selectingUnit.getSplashRange());
		} else {
			targetTile.selectedHighlight.SetActive(true);
		}

		targetTile.movableHighlight.SetActive(false);
		targetTile.attackHighlight.SetActive(false);
		targetTile.tradeHighlight.SetActive(false);
	}
	
	/////////////////////////////////////////////
	///////////// Player Turn Ends //////////////
	/////////////////////////////////////////////
	public static Unit getUnitByName(string targetName) {
		// Players are searched in slot order, and null is returned when no squad has a unit with
		// that name.
		foreach (Player player in GameLogic.playerSlots) {
			Unit unit = player.getUnitByName(targetName);
			if (unit != null) {
				return unit;
			}
		}
		return null;
	}
	
	public static void OnEndTurnButtonClick() {
		// Disables the current player and clears the selection but leaves currentTurn as it is.
		selectingUnit = null;
		playerSlots[(int)GameLogic.currentTurn].disableTurn();
		TileMap.clearHighlight();
		TileMap.clearUnitSelectHighlight();
		currentState = GAME_STATE.IDLE;
	}
	
	public static void checkTurnStatus() {
		int turn = (int)GameLogic.currentTurn;
		// Advances only when the current player is done. Example with 2 players: turn 1 is
		// disabled, turn becomes 2, wraps to 0, and player 0 is enabled.
		if (playerSlots[turn].isPlayerDone()) {
			playerSlots[turn].disableTurn();
			turn++;
			if (turn >= GameLogic.totalPlayerNumber) {
				GameLogic.currentTurn = GAME_TURN.PLAYER_ONE_TURN;
				turn = 0;
			}
			playerSlots[turn].enableTurn();
			GameLogic.currentTurn = (GAME_TURN)turn;
		}
	}
	
	public static void TheBearAdrenalineSkillCheck(Unit deadUnit) {
		// Every enemy of the dead unit within 2 tiles that is a ConsumerCollective Hitter hero
		// with the adrenaline passive gets one damage point.
		List<Tile> tilesInRange = TileMap.GetTilesInRange(deadUnit.getStandingTile(), 2, false);
		foreach (Tile tile in tilesInRange) {
			if (tile.isUnitStanding()) {
				Unit focusedUnit = tile.getUnit();
				if (focusedUnit.isHero() && focusedUnit.getUnitType() == "Hitter" &&
				    focusedUnit.getFaction() == "ConsumerCollective" &&
				    focusedUnit.getHeroPassive() == Unit.HERO_PASSIVE.P_HITTER_ADRENALINE &&
				    !deadUnit.isAllyWith(focusedUnit)) {
					focusedUnit.giveDamagePoint(1, true);
				}
			}
		}
	}
	
	public static void TheBearVictoryRushSkillCheck() {
		// Checks selectingUnit, so it must be called while the killer is still selected, as
		// SingleTargetAttack does. A matching hero gains 2 movement points.
		if (selectingUnit.isHero() && selectingUnit.getUnitType() == "Hitter" &&
		    selectingUnit.getFaction() == "ConsumerCollective" && 
		    selectingUnit.getHeroPassive() == Unit.HERO_PASSIVE.P_HITTER_VICTORY_RUSH) {
			selectingUnit.giveMovementPoint(2, true);
		}
		
	}
	
	public static int TheBearBloodBoilSkillCheck(bool wounded) {
		int attackBonus = 0;
		// Adds 1 attack when the selected ConsumerCollective Hitter hero has blood boil and the
		// target was wounded before the hit, otherwise 0.
		if (selectingUnit.isHero() && selectingUnit.getUnitType() == "Hitter" &&
		    selectingUnit.getFaction() == "ConsumerCollective" && 
		    selectingUnit.getHeroPassive() == Unit.HERO_PASSIVE.P_HITTER_BLOOD_BOIL &&
		    wounded) {
			attackBonus = 1;
		}
		
		return attackBonus;
	}
	
	public static void takeTileDamage() {
		TileMap.takeTileDamage();
	}
	
	public static void updateLowCoverDegrades() {
		TileMap.resetLowCoverProtection();
	}
	
	private static void backToIdle() {
		selectingUnit = null;
		TileMap.clearUnitSelectHighlight();
		TileMap.clearHighlight();
		currentState = GAME_STATE.IDLE;
	}
	
	public static Unit getSelectedUnit() {
		return selectingUnit;
	}

	public static void toggleTopViewMode(bool mode) {
		foreach(Player player in playerSlots) {
			player.toggleTopViewMode(mode);
		}

		TileMap.toggleTopViewMode(mode);
	}

	private static void playButtonClickSFX() {
		SoundManager.playMiscSFX("ButtonClickSFX");
	}

	public static Player getPlayerByID(int id) {
		// Returns null for an id at or past the array length. A negative id still indexes the
		// array and throws.
		if (id < playerSlots.Length) {
			return playerSlots[id];
		}
		return null;
	}

	public static GAME_STATE getCurrentGameState() {
		return currentState;
	}

	public static void SeedRNG(int seed) {
		// Replaces the shared generator, so every later draw follows the new seed.
		rand = new System.Random(seed);
	}
}
