/*
 * Plays the tutorial end to end through scripted input and checks what the scene, the units and
 * the game state show after each step. Each scene test builds a Commands sequence with Tutorial()
 * or CombatLesson(), then alternates input with Line(), which waits for the dialog line that marks
 * the next lesson state. The small helpers look objects up by name through GameObject.Find and
 * GameLogic, so they read whatever the running scene holds at that moment. The last two tests skip
 * the scene and drive a TutorialModule built by Rules() from the RulesLesson JSON, calling next()
 * to step through its three states.
 */
using System;
using System.IO;
using System.Linq;
using GamePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial from the main menu through the game scene's two lessons (deployment and relics, then combat against
/// the scripted opponent), and the rules its objectives and input limits follow.
/// </summary>
public class TutorialTests
{
	// Units placed during the first lesson are named by faction, player, type and slot.
	const string Hitter = "ConsumerCollectivePlayer0Hitter(2.0, 0.0)";
	const string Gunner = "ConsumerCollectivePlayer0Gunner(3.0, 0.0)";

	/// <summary>
	/// Starts at the main menu and clicks into the tutorial, so every caller begins on the first
	/// lesson's loading panel, which waits for a key, as the first test checks.
	/// </summary>
	static Commands Tutorial()
	{
		Commands play = Commands.Start("Main Menu");
		play.Frames(1);
		play.Execute("click TutorialButton");
		play.Frames(1);
		return play;
	}

	/// <summary>Waits for a whole dialog line and the frames after it in which the box reports it finished.</summary>
	static void Line(Commands play, string line)
	{
		// Callers often pass only the end of a line, such as "press Spawn.", and the command waits
		// for that text with 300 as its bound; the two extra frames let the box report the line as
		// finished.
		play.Execute("until " + line + " 300");
		play.Frames(2);
	}

	/// <summary>
	/// Throws if no object has that name, so use Shown() where the panel may be hidden.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	static bool Shown(string name) { return GameObject.Find(name) != null; }

	/// <summary>
	/// Returns null when no unit has that name; the tests rely on this after a lesson change or a
	/// retry.
	/// </summary>
	static Unit UnitNamed(string name) { return GameLogic.getUnitByName(name); }

	static Vector2 Position(string unit) { return UnitNamed(unit).getStandingTile().getMapPos(); }

	/// <summary>
	/// Counts only the direct children carrying a UnitStatsSection, so other children of the panel
	/// are not counted.
	/// </summary>
	static int Cards(string statsPanel)
	{
		return GameObject.Find(statsPanel).transform.Cast<Transform>().Count(t => t.GetComponent<UnitStatsSection>() != null);
	}

	/// <summary>Skips every state of the first lesson with "]" and opens the second one from the end panel.</summary>
	static Commands CombatLesson()
	{
		Commands play = Tutorial();
		play.Execute("key Space");
		// Eight presses reach the first lesson's end panel, as the last scene test also checks
		// before it leaves to the menu.
		for (int i = 0; i < 8; i++) play.Execute("key RightBracket");
		play.Execute("click NextTutorialButton");
		play.Frames(1);
		play.Execute("key Space");
		return play;
	}

	[Fact]
	public void TheMenuOpensTheFirstLessonAKeyStartsItAndItsDialogTypesOutUntilSkipped()
	{
		Commands play = Tutorial();
		Assert.Equal(Scenes.GameSceneName(), Engine.CurrentScene);
		Assert.Equal("Tutorial: Deployment and Relics", Text("TutorialNameLabel"));
		Assert.Equal("Click to continue", Text("TutorialLoadingLabel"));

		play.Execute("key Space");
		Assert.False(Shown("TutorialLoadingPanel"));
		play.Frames(3);
		Assert.NotEmpty(Text("DialogText"));
		// StartsWith takes the expected prefix first, so this checks that the shown text is a
		// prefix of the full line; together with the NotEqual below, it shows the line is still
		// being typed out.
		Assert.StartsWith(Text("DialogText"), "Welcome, Player 1!");
		Assert.NotEqual("Welcome, Player 1!", Text("DialogText"));
		Line(play, "Welcome, Player 1!");
		play.Execute("click DialogBox");
		play.Frames(3);
		Assert.NotEmpty(Text("DialogText"));
		Assert.StartsWith(Text("DialogText"), "Before a match, each side places its squad.");

		// "]" shows the rest of the line and ends the state: the next one's dialog starts.
		play.Execute("key RightBracket");
		Line(play, "Click the glowing slot, pick the Hitter and press Spawn.");
		Assert.False(play.Failed);
	}

	[Fact]
	public void TheDeploymentLessonPlacesBothSquadsMovesOntoARelicTradesItAndChainsToCombat()
	{
		Commands play = Tutorial();
		play.Execute("key Space");
		Line(play, "Welcome, Player 1!");
		play.Execute("click DialogBox");
		Line(play, "each side places its squad.");
		play.Execute("click DialogBox");
		Line(play, "press Spawn.");

		// Only the marked slot opens the spawn menu.
		Transform menu = GameObject.Find("UnitSelectMenu(Clone)").transform;
		// A click on an unmarked slot leaves the menu at y 500; clicking the marked slot moves it
		// to that tile's world position.
		play.Execute("click (3,0)");
		Assert.Equal(500f, menu.position.y);
		play.Execute("click (2,0)");
		Assert.Equal(TileMap.GetTileAt(2, 0).getWorldPos(), menu.position);
		play.Execute("click HitterSelection");
		play.Execute("click SpawnUnitButton");
		Assert.Equal(new Vector2(2, 0), Position(Hitter));

		Line(play, "Now put a Gunner on the slot beside it.");
		play.Execute("click (3,0)");
		play.Execute("click GunnerSelection");
		play.Execute("click SpawnUnitButton");
		Line(play, "Place one more unit, then press Confirm.");
		play.Execute("click (4,0)");
		play.Execute("click BomberSelection");
		play.Execute("click SpawnUnitButton");
		play.Execute("click ConfirmSpawnButton");
		Line(play, "Now place the squad of Player 2 and confirm.");
		// Unit names use Player0 for the first player, so id 1 means Player 2 is now placing
		// units.
		Assert.Equal(1, GameWorld.currentSpawningPlayerId);
		foreach (string slot in new[] { "(2,5) Hitter", "(3,5) Gunner", "(4,5) Hero" })
		{
			// For example, "(2,5) Hitter" splits into the tile "(2,5)" and the button name
			// "HitterSelection".
			string[] s = slot.Split(' ');
			play.Execute("click " + s[0]);
			play.Execute("click " + s[1] + "Selection");
			play.Execute("click SpawnUnitButton");
		}
		play.Execute("click ConfirmSpawnButton");
		Assert.Equal(GameLogic.GAME_STATE.IDLE, GameLogic.currentState);
		Assert.True(Shown("EndTurnButton"));
		// The End Turn button is shown during this lesson but cannot be pressed.
		Assert.False(GameObject.Find("EndTurnButton").GetComponent<Button>().interactable);

		Line(play, "Relics win games. Click your Hitter, then the relic.");
		play.Execute("click " + Hitter);
		// After the 20 frames the move has finished and the Hitter stands on (3,1) holding one
		// relic.
		play.Execute("click (3,1)");
		play.Frames(20);
		Assert.Equal(new Vector2(3, 1), Position(Hitter));
		Assert.Equal(1, UnitNamed(Hitter).getRelicCount());

		// A double click opens the trade; a tile without a trade mark is refused and the trade stays open.
		Line(play, "then click the Gunner to hand it the relic.");
		play.Execute("dclick " + Hitter);
		Assert.Equal(GameLogic.GAME_STATE.TRADE_ACTION_SELECTED, GameLogic.currentState);
		play.Execute("click (0,0)");
		Assert.Equal(GameLogic.GAME_STATE.TRADE_ACTION_SELECTED, GameLogic.currentState);
		play.Execute("click " + Gunner);
		Assert.Equal(0, UnitNamed(Hitter).getRelicCount());
		Assert.Equal(1, UnitNamed(Gunner).getRelicCount());

		Line(play, "The Gunner holds the relic now. Next: combat.");
		play.Execute("click DialogBox");
		play.Frames(1);
		// The end panel quotes the lesson name. Next can be pressed after the first lesson but not
		// after the second, which is checked further down.
		Assert.Equal("\"Deployment and Relics\"", Text("TutorialEndNameLabel"));
		Assert.True(GameObject.Find("NextTutorialButton").GetComponent<Button>().interactable);
		Assert.True(Shown("TutorialReplayButton"));
		Assert.True(Shown("TutorialToMenuButton"));
		Assert.False(Shown("TutorialToGameButton"));

		play.Execute("click NextTutorialButton");
		play.Frames(1);
		Assert.Equal("Tutorial: Combat", Text("TutorialNameLabel"));
		// The first lesson's units are gone, and the combat lesson's units carry short names such
		// as "ConsumerHitter".
		Assert.Null(UnitNamed(Hitter));
		Assert.Equal(new Vector2(2, 1), Position("ConsumerHitter"));
		play.Execute("key Space");
		Line(play, "Welcome back, Player 1.");
		// The stats panels hold the new units' cards only.
		Assert.Equal(2, Cards("PlayerOneStatsPanel"));
		Assert.Equal(2, Cards("PlayerTwoStatsPanel"));
		Assert.False(play.Failed);
	}

	[Fact]
	public void TheCombatLessonTeachesCameraKeysMovesAttacksAndTheOpponentsTurnAndRetryStartsItAgain()
	{
		Commands play = CombatLesson();
		Line(play, "Welcome back, Player 1.");
		play.Execute("click DialogBox");
		Line(play, "across the yard.");
		play.Execute("click DialogBox");

		// Held keys count towards their time only if the state allows them: A is refused, W and D fill up.
		Line(play, "Hold W and D to move the camera.");
		// Each hold lasts 12 frames. Index 0 turns green after W is held, while holding A leaves
		// index 1 unlit.
		Image[] keyBackgrounds = GameObject.Find("Tutorial").GetComponent<TutorialScene>().keyImageBgs;
		play.Execute("hold A 12");
		Assert.NotEqual(Color.green, keyBackgrounds[1].color);
		play.Execute("hold W 12");
		Assert.Equal(Color.green, keyBackgrounds[0].color);
		play.Execute("hold D 12");
		Line(play, "Press Q or E twice to turn it.");
		// Presses are counted per key: one Q and one E leave the line unchanged, and only the
		// second Q moves the lesson on.
		play.Execute("key Q");
		play.Execute("key E");
		Assert.Equal("Press Q or E twice to turn it.", Text("DialogText"));
		play.Execute("key Q");
		Line(play, "Click your Hitter to select it.");
		Assert.False(Shown("TutorialKeyInputPanel"));

		// Clicking the Gunner selects nothing; only the Hitter is taken in this state.
		play.Execute("click ConsumerGunner");
		Assert.Null(GameLogic.getSelectedUnit());
		play.Execute("click ConsumerHitter");
		Line(play, "Click the glowing tile to move there.");
		// (2,2) is not the marked tile, so the Hitter stays on (2,1) until (2,3) is clicked.
		play.Execute("click (2,2)");
		Assert.Equal(new Vector2(2, 1), Position("ConsumerHitter"));
		play.Execute("click (2,3)");
		Line(play, "then click a tile out of its reach to cancel.");
		Assert.Equal(new Vector2(2, 3), Position("ConsumerHitter"));

		// (3,3) does not move the Hitter, and the click on (6,0), out of its reach, cancels the
		// selection and returns to IDLE.
		play.Execute("click ConsumerHitter");
		play.Execute("click (3,3)");
		Assert.Equal(new Vector2(2, 3), Position("ConsumerHitter"));
		play.Execute("click (6,0)");
		Assert.Equal(GameLogic.GAME_STATE.IDLE, GameLogic.currentState);

		// In order: the click out of reach is not this state's objective, so the move stays selected until Escape.
		Line(play, "Select it once more and press Escape to cancel.");
		play.Execute("click ConsumerHitter");
		play.Execute("click (6,0)");
		Assert.Equal(GameLogic.GAME_STATE.MOVE_ACTION_SELECTED, GameLogic.currentState);
		play.Execute("key Escape");
		Assert.Equal(GameLogic.GAME_STATE.IDLE, GameLogic.currentState);
		// Escape cancels the selected move here and does not open the pause panel.
		Assert.False(Shown("TutorialPausePanel"));

		Line(play, "Right-click the Hitter, then click the enemy beside it.");
		play.Execute("rclick ConsumerHitter");
		play.Execute("click (2,4)");
		// The enemy Hitter is expected to have 10 hp left after the attack.
		Assert.Equal(10, UnitNamed("ManufactoryHitter").getHP());
		// The lesson file gives the crate 3 hp, the Gunner's shot takes 3.
		Line(play, "Right-click the Gunner and shoot the crate.");
		play.Execute("rclick ConsumerGunner");
		play.Execute("click (4,2)");
		Assert.False(TileMap.GetTileAt(4, 2).hasCover());

		Line(play, "Your units are done. Click End Turn.");
		// The turn passes to the scripted opponent, whose Gunner moves to (3,5) and strikes. End
		// Turn stays locked while it acts.
		play.Execute("click EndTurnButton");
		Assert.Equal(GameLogic.GAME_TURN.PLAYER_TWO_TURN, GameLogic.currentTurn);
		Line(play, "picks a Gunner...");
		Assert.False(GameObject.Find("EndTurnButton").GetComponent<Button>().interactable);
		Line(play, "...and strikes!");
		Assert.Equal(new Vector2(3, 5), Position("ManufactoryGunner"));
		// The retry below shows a fresh Hitter at 10 hp, so this strike takes 4 hp.
		Assert.Equal(6, UnitNamed("ConsumerHitter").getHP());
		Line(play, "Click End Turn to take your turn back.");
		play.Execute("click EndTurnButton");
		Assert.Equal(GameLogic.GAME_TURN.PLAYER_ONE_TURN, GameLogic.currentTurn);

		Line(play, "That is the whole tutorial.");
		play.Execute("click DialogBox");
		play.Frames(1);
		Assert.Equal("\"Combat\"", Text("TutorialEndNameLabel"));
		Assert.False(GameObject.Find("NextTutorialButton").GetComponent<Button>().interactable);
		// A retry restores the start of the lesson: the Hitter is back on (2,1) with 10 hp and the
		// destroyed crate's cover has returned.
		play.Execute("click TutorialReplayButton");
		play.Frames(1);
		Assert.Equal("Tutorial: Combat", Text("TutorialNameLabel"));
		Assert.Equal(new Vector2(2, 1), Position("ConsumerHitter"));
		Assert.Equal(10, UnitNamed("ConsumerHitter").getHP());
		Assert.True(TileMap.GetTileAt(4, 2).hasCover());
		play.Execute("key Space");
		Line(play, "Welcome back, Player 1.");
		Assert.False(play.Failed);
	}

	[Fact]
	public void EscapePausesTheLessonRetryLoadsItAgainAndTheMenuButtonsLeave()
	{
		Commands play = Tutorial();
		play.Execute("key Space");
		play.Frames(3);
		// The text is read right after Escape and again 10 frames later; equal values show that
		// the typing stops while the game is paused.
		play.Execute("key Escape");
		string typed = Text("DialogText");
		play.Frames(10);
		Assert.True(Shown("TutorialPausePanel"));
		Assert.Equal(typed, Text("DialogText"));
		play.Execute("click TutorialResumeButton");
		Line(play, "Welcome, Player 1!");

		// Retry after a unit is placed: the lesson starts over with empty slots.
		play.Execute("key RightBracket");
		Line(play, "press Spawn.");
		play.Execute("click (2,0)");
		play.Execute("click HitterSelection");
		play.Execute("click SpawnUnitButton");
		Assert.NotNull(UnitNamed(Hitter));
		play.Execute("key Escape");
		// The retry reloads the lesson, so the Hitter placed before it is gone.
		play.Execute("click TutorialRetryButton");
		play.Frames(1);
		Assert.Equal("Tutorial: Deployment and Relics", Text("TutorialNameLabel"));
		Assert.Null(UnitNamed(Hitter));
		play.Execute("key Space");
		play.Execute("key RightBracket");
		Line(play, "press Spawn.");
		play.Execute("click (2,0)");
		play.Execute("click HitterSelection");
		play.Execute("click SpawnUnitButton");
		Assert.NotNull(UnitNamed(Hitter));

		play.Execute("key Escape");
		play.Execute("click TutorialPauseMenuButton");
		play.Frames(1);
		Assert.Equal("Main Menu", Engine.CurrentScene);

		// Going back to the menu ends the old sequence, so a new one is started for the last
		// check.
		play = Tutorial();
		play.Execute("key Space");
		for (int i = 0; i < 8; i++) play.Execute("key RightBracket");
		Assert.True(Shown("TutorialEndPanel"));
		play.Execute("click TutorialToMenuButton");
		play.Frames(1);
		Assert.Equal("Main Menu", Engine.CurrentScene);
		Assert.False(play.Failed);
	}

	// A lesson of three states, one a clear type, read by the game's own TutorialModule.
	const string RulesLesson = @"{ ""RulesLesson"": {
		""usingUIButton"": [], ""usingUIObject"": [],
		""state"": {
			""keys"": { ""script"": { ""dialog"": [""Keys""] },
				""allowInput"": { ""keyboard"": { ""w"": true, ""q"": true, ""escape"": true } },
				""objective"": { ""keyInputDuration"": { ""keys"": [""w""], ""duration"": 0.5 }, ""keyInputCount"": { ""keys"": [""q""], ""count"": 2 } } },
			""anyOne"": { ""script"": { ""dialog"": [""Any""] },
				""allowInput"": { ""keyboard"": { ""w"": false } },
				""objective"": { ""type"": ""CLEAR_AT_LEAST_ONE"", ""clickUnit"": { ""onTarget"": ""Unit"" }, ""clickUI"": { ""onTarget"": ""Button"" } } },
			""inOrder"": { ""script"": { ""dialog"": [""Order""] },
				""objective"": { ""type"": ""CLEAR_IN_ORDER"", ""clickUnit"": { ""onTarget"": ""Unit"" }, ""keyboardInput"": { ""key"": ""Escape"" }, ""clickUI"": { ""onTarget"": ""Button"" } } }
		} } }";

	/// <summary>
	/// The JSON is written under a fresh temp folder, and Engine.ResourcesRoot points there only
	/// while the module is built. The return value is computed before the finally block runs, so
	/// the data is read before the root is restored and the folder deleted.
	/// </summary>
	static TutorialModule Rules()
	{
		string root = Path.Combine(Path.GetTempPath(), "tutorial-rules-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "RawData", "Tutorial"));
		File.WriteAllText(Path.Combine(root, "RawData", "Tutorial", "RulesLesson.json"), RulesLesson);
		string resources = Engine.ResourcesRoot;
		Engine.ResourcesRoot = root;
		try
		{
			SimpleDataTree data = new SimpleDataTree("tutorialData", "RawData/Tutorial/RulesLesson", false);
			return new TutorialModule("RulesLesson", ref data);
		}
		finally
		{
			Engine.ResourcesRoot = resources;
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void KeyObjectivesAddUpHeldTimeAndPressesAndOnlyTheKeysTheStatesAllowCount()
	{
		Commands.Start("Main Menu");
		TutorialModule module = Rules();
		// next() returns false while it enters a state and true once it steps past the last one.
		// The first call enters "keys", which allows w, q and escape.
		Assert.False(module.next());
		Assert.True(module.isKeyAllowed(KeyCode.W));
		Assert.False(module.isKeyAllowed(KeyCode.S));
		// S is not named in this state's keyboard list, so the input is refused instead of being
		// checked against an objective.
		Assert.Equal(Objective.OBJECTIVE_RESULT.KEY_NOT_ALLOWED, module.updateKeyboardInput(KeyCode.S));

		// Clear all: half a second of W over separate holds, and two presses of Q.
		Assert.False(module.updateKeyInputDuration("w", 0.25f));
		// Time on a key the objective doesn't name is ignored; the two 0.25 s holds of W add up to
		// the 0.5 s that is required.
		Assert.False(module.updateKeyInputDuration("a", 1f));
		Assert.True(module.updateKeyInputDuration("w", 0.25f));
		// With no clear type, both objectives must be met, and Q has not yet been pressed twice.
		Assert.False(module.canFinishState());
		Assert.False(module.updateKeyInputCount("q"));
		Assert.False(module.updateKeyInputCount("e"));
		Assert.True(module.updateKeyInputCount("q"));
		Assert.True(module.canFinishState());

		// A state changes only the keys it names: W is taken back, Q stays allowed.
		Assert.False(module.next());
		Assert.False(module.isKeyAllowed(KeyCode.W));
		Assert.True(module.isKeyAllowed(KeyCode.Q));
	}

	[Fact]
	public void ClearTypesDecideWhenAStateIsDoneAndInOrderChecksOnlyTheFirstUnfinishedObjective()
	{
		Commands.Start("Main Menu");
		TutorialModule module = Rules();
		// These two calls pass the "keys" state and enter "anyOne", whose objectives are set to
		// CLEAR_AT_LEAST_ONE.
		module.next();
		module.next();

		// At least one: either objective ends the state, and a wrong click undoes it again.
		Assert.False(module.canFinishState());
		Assert.True(module.updateClickUI("Button"));
		Assert.True(module.canFinishState());
		Assert.False(module.updateClickUI("Other"));
		Assert.False(module.canFinishState());
		Assert.True(module.updateClickOnTarget("Unit"));
		Assert.True(module.canFinishState());

		// In order: the click, then Escape, then the button; input for a later objective is not taken.
		Assert.False(module.next());
		// Before the unit click, input for the Button or for Escape is not taken: the click
		// returns false and Escape returns NOT_APPLICABLE.
		Assert.False(module.updateClickUI("Button"));
		Assert.Equal(Objective.OBJECTIVE_RESULT.NOT_APPLICABLE, module.updateKeyboardInput(KeyCode.Escape));
		Assert.True(module.updateClickOnTarget("Unit"));
		Assert.Equal(Objective.OBJECTIVE_RESULT.CLEARED, module.updateKeyboardInput(KeyCode.Escape));
		Assert.False(module.canFinishState());
		Assert.True(module.updateClickUI("Button"));
		Assert.True(module.canFinishState());
		// When every objective is done, Escape reports NOT_CURRENT_OBJECTIVE instead of clearing
		// anything again.
		Assert.Equal(Objective.OBJECTIVE_RESULT.NOT_CURRENT_OBJECTIVE, module.updateKeyboardInput(KeyCode.Escape));

		// "inOrder" is the last of the three states, so this call returns true.
		Assert.True(module.next());
	}
}
