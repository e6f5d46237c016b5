using UnityEngine;
using UnityEngine.UI;
using static GamePlayer.Ui;

namespace GamePlayer
{
	public static partial class Scenes
	{
		static readonly string[] TutorialKeys = { "W", "A", "S", "D", "Q", "E" };

		/// <summary>
		/// The tutorial's part of the game scene: the fields TutorialScene reads. Its panels sit on a canvas under the
		/// "Tutorial" object, so they go away with it outside tutorial mode; the lessons' buttons are the game's own
		/// (EndTurnButton, ConfirmSpawnButton, SpawnUnitButton, the spawn menu's icons).
		/// </summary>
		static void TutorialUi(TutorialScene t, GameWorld w, GameObject hud)
		{
			GameObject canvas = Panel("TutorialCanvas", t.gameObject);
			MainMenuNavigation nav = Add<MainMenuNavigation>(t.gameObject);
			t.UnitDetailPanel = w.UnitDetailPanel;
			t.TurnEndButton = w.endTurnButton;

			t.dialogBox = Panel("DialogBox", canvas);
			Add<DialogTextBehavior>(t.dialogBox).dialogText = Label("DialogText", t.dialogBox);

			// Shown by the lessons' UIObject settings while the camera keys are taught: each key's image is tinted
			// while it is held, and its background turns green once the key's objective is met.
			t.TutorialKeyInputPanel = Panel("TutorialKeyInputPanel", canvas);
			t.TutorialKeyInputLabel = Label("TutorialKeyInputLabel", canvas, "W A S D: move the camera   Q E: turn it").gameObject;
			t.KeyImages = new Image[TutorialKeys.Length];
			t.keyImageBgs = new Image[TutorialKeys.Length];
			for (int i = 0; i < TutorialKeys.Length; i++)
			{
				t.keyImageBgs[i] = Img("Key" + TutorialKeys[i] + "Bg", t.TutorialKeyInputPanel);
				t.KeyImages[i] = Img("Key" + TutorialKeys[i], t.keyImageBgs[i].gameObject);
				Label("Key" + TutorialKeys[i] + "Caption", t.KeyImages[i].gameObject, TutorialKeys[i]);
			}

			t.loadingPanel = Panel("TutorialLoadingPanel", canvas);
			t.tutorialImage = Img("TutorialImage", t.loadingPanel);
			t.tutorialNameLabel = Label("TutorialNameLabel", t.loadingPanel);
			t.loadingLabel = Label("TutorialLoadingLabel", t.loadingPanel, "Loading...");
			// The ready marks of a networked tutorial: shown after loading, until both players pressed a key.
			t.p1Label = Label("TutorialP1Label", t.loadingPanel, "Player 1").gameObject;
			t.p2Label = Label("TutorialP2Label", t.loadingPanel, "Player 2").gameObject;
			t.p1Ready = Label("TutorialP1Ready", t.loadingPanel, "Ready").gameObject;
			t.p2Ready = Label("TutorialP2Ready", t.loadingPanel, "Ready").gameObject;
			t.p1NotReady = Label("TutorialP1NotReady", t.loadingPanel, "Not ready").gameObject;
			t.p2NotReady = Label("TutorialP2NotReady", t.loadingPanel, "Not ready").gameObject;
			foreach (GameObject mark in new[] { t.p1Label, t.p2Label, t.p1Ready, t.p2Ready, t.p1NotReady, t.p2NotReady })
				mark.SetActive(false);

			t.pausePanel = Panel("TutorialPausePanel", canvas);
			Label("TutorialPausedLabel", t.pausePanel, "Paused");
			Btn("TutorialResumeButton", t.pausePanel, t.OnReturnToGame);
			Btn("TutorialRetryButton", t.pausePanel, t.OnRetryTutorial);
			Btn("TutorialPauseMenuButton", t.pausePanel, nav.OnBackToMenuClick);
			t.pausePanel.SetActive(false);

			t.tutorialEndPanel = Panel("TutorialEndPanel", canvas);
			Label("TutorialEndTitle", t.tutorialEndPanel, "Lesson complete");
			t.tutorialEndNameLabel = Label("TutorialEndNameLabel", t.tutorialEndPanel);
			t.nextTutorialNameObject = Btn("NextTutorialButton", t.tutorialEndPanel, t.OnNextTutorial).gameObject;
			Label("NextTutorialCaption", t.nextTutorialNameObject, "Next lesson");
			Btn("TutorialReplayButton", t.tutorialEndPanel, t.Replay);
			t.tutorialToMenuButton = Btn("TutorialToMenuButton", t.tutorialEndPanel, nav.OnBackToMenuClick).gameObject;
			t.tutorialToGameButton = Btn("TutorialToGameButton", t.tutorialEndPanel, t.continueToGame).gameObject;
			t.waitingOnHostLabel = Label("WaitingOnHostLabel", t.tutorialEndPanel, "Waiting on the host...").gameObject;
			t.tutorialEndPanel.SetActive(false);
		}
	}
}
