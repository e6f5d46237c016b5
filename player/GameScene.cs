/*
 * Builds the game scene, creating objects in the order their scripts must start and update, then
 * wires the HUD's controls into GameWorld's public fields. The pause screen and the unit detail
 * panel are built by helpers that fill in the same GameWorld. Most panels are switched off only
 * after their children exist, so they appear when the game shows them. Until then, Commands.Find
 * looks only at active objects and cannot reach any control inside them.
 */
using UnityEngine;
using UnityEngine.UI;
using static GamePlayer.Ui;

namespace GamePlayer
{
	public static partial class Scenes
	{
		/// <summary>
		/// The game scene: camera and its target, the tile map, lights, "World" (GameWorld) with its HUD,
		/// and "Tutorial" (TutorialScene, which turns itself off outside tutorial mode).
		/// </summary>
		static void GameScene()
		{
			// The camera comes first, so that its Start (which clears gameStarted) runs before GameWorld's.
			GameObject target = Go("CameraTarget");
			GameObject cameraObject = Go("Main Camera");
			cameraObject.transform.position = new Vector3(0, 15, -15);
			Add<Camera>(cameraObject).orthographicSize = 13f;
			Add<MainCameraController>(cameraObject).cameraTarget = target;
			Add<TileMap>(Go("TileMap"));
			GameObject hud = Canvas("HUDCanvas");
			// In this scene nav serves only the exit alert's Yes button below.
			MainMenuNavigation nav = Add<MainMenuNavigation>(Go("Navigation"));
			// The tutorial updates before the world: an Escape that cancels a move must not also pause the lesson.
			GameObject tutorial = Go("Tutorial");
			TutorialScene t = Add<TutorialScene>(tutorial);

			// World is made after both the camera and Tutorial, and the two ordering comments
			// above rely on it staying here.
			GameWorld w = Add<GameWorld>(Go("World"));
			w.tileLight = Add<Light>(Go("TileLight"));
			w.coverLight = Add<Light>(Go("CoverLight"));

			// Each name label is a child of its label panel, but the matching Bg panel is a
			// sibling under the HUD, so hiding a label panel leaves its background showing.
			w.playerOneLabel = Panel("PlayerOneLabel", hud);
			Label("PlayerOneName", w.playerOneLabel, "Player 1");
			w.playerOneLabelBg = Panel("PlayerOneLabelBg", hud);
			w.playerTwoLabel = Panel("PlayerTwoLabel", hud);
			Label("PlayerTwoName", w.playerTwoLabel, "Player 2");
			w.playerTwoLabelBg = Panel("PlayerTwoLabelBg", hud);
			w.playerOneRelics = Panel("PlayerOneRelics", hud);
			w.playerTwoRelics = Panel("PlayerTwoRelics", hud);
			w.playerOneStatsPanel = StatsPanel("PlayerOneStatsPanel", hud);
			w.playerTwoStatsPanel = StatsPanel("PlayerTwoStatsPanel", hud);

			GameObject scoreboard = Panel("RelicScoreboard", hud);
			// RelicScoreboard gets the inner ScoreboardSpots panel, while GameWorld keeps the
			// outer panel.
			Add<RelicScoreboard>(scoreboard).scoreboard = Panel("ScoreboardSpots", scoreboard);
			w.relicScoreboardObject = scoreboard;

			// GameWorld keeps the end-turn control as a GameObject but the spawn confirm as a
			// Button. Each caption is a child of its control, so it hides with it.
			w.endTurnButton = Btn("EndTurnButton", hud, w.OnEndTurnButtonClick).gameObject;
			Label("EndTurnCaption", w.endTurnButton, "End Turn");
			w.spawnConfirmButton = Btn("ConfirmSpawnButton", hud, w.OnConfirmingUnitSpawn);
			Label("ConfirmSpawnCaption", w.spawnConfirmButton.gameObject, "Confirm");
			// The top view button is not stored on GameWorld; it acts only through its click
			// handler.
			Btn("TopViewButton", hud, w.OnTopViewButtonClick);
			w.HomeButton = Btn("HomeButton", hud, w.OnHomeButtonClick);

			w.winnerPanel = Panel("WinnerPanel", hud);
			w.winnerLabel = Label("WinnerLabel", w.winnerPanel);
			// The winner panel's own home button calls the same handler as the HUD's HomeButton.
			Btn("WinnerHomeButton", w.winnerPanel, w.OnHomeButtonClick);
			w.winnerPanel.SetActive(false);
			w.relicCheckAlert = Panel("RelicCheckAlert", hud);
			Label("RelicCheckText", w.relicCheckAlert, "Relic check: take relics back this turn or lose!");
			w.relicCheckAlert.SetActive(false);

			GameObject exitAlert = Panel("ConfirmExitAlert", hud);
			Label("ConfirmExitText", exitAlert, "Leave the game?");
			Btn("ConfirmExitYes", exitAlert, nav.OnBackToMenuClick);
			// No hides the alert again through the captured exitAlert; Yes leaves through nav.
			Btn("ConfirmExitNo", exitAlert, () => exitAlert.SetActive(false));
			exitAlert.SetActive(false);
			w.ConfirmExitAlert = exitAlert;

			w.PauseScreenObject = PauseScreen(hud, out GameObject unitInfo, out GameObject mechanics);
			// The buttons below close over this local and the two out panels, so reassigning
			// w.PauseScreenObject later would not change what they open.
			GameObject pause = w.PauseScreenObject;
			// PauseScreen leaves both inner panels active and hides only the outer one. These two
			// buttons open the outer panel and choose which inner one shows: unit cards or
			// mechanics.
			w.UnitInfoButton = Btn("UnitInfoButton", hud, () => { pause.SetActive(true); unitInfo.SetActive(true); mechanics.SetActive(false); });
			w.SunTzuButton = Btn("SunTzuButton", hud, () => { pause.SetActive(true); unitInfo.SetActive(false); mechanics.SetActive(true); });

			UnitDetailPanel(w, hud);

			w.tutorialSceneObj = tutorial;
			TutorialUi(t, w, hud);
		}

		/// <summary>
		/// MainPanel is the panel's own Image and ContentPanel a Content child image. The panel
		/// comes back already inactive.
		/// </summary>
		static GameObject StatsPanel(string name, GameObject hud)
		{
			GameObject g = Panel(name, hud);
			PlayerStatsPanel p = Add<PlayerStatsPanel>(g);
			p.MainPanel = g.GetComponent<Image>();
			p.ContentPanel = Img("Content", g);
			g.SetActive(false);
			return g;
		}


		/// <summary>The pause/info screen: unit reference cards (headshots, default stats) and the mechanics panel.</summary>
		static GameObject PauseScreen(GameObject hud, out GameObject unitInfo, out GameObject mechanics)
		{
			// One card per unit type (Bomber, Hitter, Gunner) follows, each an image under
			// UnitInfoPanel holding two player images and six value labels made without text.
			GameObject g = Panel("PauseScreen", hud);
			PauseScreen p = Add<PauseScreen>(g);
			unitInfo = Panel("UnitInfoPanel", g);
			p.UnitInfoPanel = unitInfo.GetComponent<Image>();
			p.BomberPanel = Img("BomberPanel", unitInfo);
			p.Player1Bomber = Img("Player1Bomber", p.BomberPanel.gameObject);
			p.Player2Bomber = Img("Player2Bomber", p.BomberPanel.gameObject);
			p.BomberHitPointVal = Label("BomberHitPointVal", p.BomberPanel.gameObject);
			p.BomberDamageVal = Label("BomberDamageVal", p.BomberPanel.gameObject);
			p.BomberSplashDamageVal = Label("BomberSplashDamageVal", p.BomberPanel.gameObject);
			p.BomberAttackRangeVal = Label("BomberAttackRangeVal", p.BomberPanel.gameObject);
			p.BomberMovementRangeVal = Label("BomberMovementRangeVal", p.BomberPanel.gameObject);
			p.BomberArmorVal = Label("BomberArmorVal", p.BomberPanel.gameObject);
			p.HitterPanel = Img("HitterPanel", unitInfo);
			p.Player1Hitter = Img("Player1Hitter", p.HitterPanel.gameObject);
			p.Player2Hitter = Img("Player2Hitter", p.HitterPanel.gameObject);
			p.HitterHitPointVal = Label("HitterHitPointVal", p.HitterPanel.gameObject);
			p.HitterDamageVal = Label("HitterDamageVal", p.HitterPanel.gameObject);
			p.HitterSplashDamageVal = Label("HitterSplashDamageVal", p.HitterPanel.gameObject);
			p.HitterAttackRangeVal = Label("HitterAttackRangeVal", p.HitterPanel.gameObject);
			p.HitterMovementRangeVal = Label("HitterMovementRangeVal", p.HitterPanel.gameObject);
			p.HitterArmorVal = Label("HitterArmorVal", p.HitterPanel.gameObject);
			p.GunnerPanel = Img("GunnerPanel", unitInfo);
			p.Player1Gunner = Img("Player1Gunner", p.GunnerPanel.gameObject);
			p.Player2Gunner = Img("Player2Gunner", p.GunnerPanel.gameObject);
			p.GunnerHitPointVal = Label("GunnerHitPointVal", p.GunnerPanel.gameObject);
			p.GunnerDamageVal = Label("GunnerDamageVal", p.GunnerPanel.gameObject);
			p.GunnerSplashDamageVal = Label("GunnerSplashDamageVal", p.GunnerPanel.gameObject);
			p.GunnerAttackRangeVal = Label("GunnerAttackRangeVal", p.GunnerPanel.gameObject);
			p.GunnerMovementRangeVal = Label("GunnerMovementRangeVal", p.GunnerPanel.gameObject);
			p.GunnerArmorVal = Label("GunnerArmorVal", p.GunnerPanel.gameObject);
			mechanics = Panel("MechanicPanel", g);
			p.MechanicPanel = mechanics.GetComponent<Image>();
			Label("MechanicText", mechanics, "Hold the most relics to win, or defeat every enemy unit.");
			// Close hides the whole screen g, not just the inner panel showing; the next open
			// through the HUD buttons picks the inner panel again.
			Btn("ClosePauseScreenButton", g, () => g.SetActive(false));
			g.SetActive(false);
			return g;
		}

		/// <summary>The spawn detail panel: stats of the unit to spawn, its name, hero passives, relic bonus tips, spawn and close.</summary>
		static void UnitDetailPanel(GameWorld w, GameObject hud)
		{
			GameObject panel = Panel("UnitDetailPanel", hud);
			w.UnitDetailPanel = panel;
			w.SpawningUnitHeroName = Label("SpawningUnitHeroName", panel);
			w.SpawningUnitName = Label("SpawningUnitName", panel);
			w.SpawningUnitClass = Label("SpawningUnitClass", panel);
			w.SpawningUnitFaction = Label("SpawningUnitFaction", panel);
			w.SpawningUnitDamage = Label("SpawningUnitDamage", panel);
			w.SpawningUnitSplashDamage = Label("SpawningUnitSplashDamage", panel);
			w.SpawningUnitHp = Label("SpawningUnitHp", panel);
			w.SpawningUnitAttackRange = Label("SpawningUnitAttackRange", panel);
			w.SpawningUnitMovementRange = Label("SpawningUnitMovementRange", panel);
			w.SpawningUnitArmor = Label("SpawningUnitArmor", panel);
			w.SpawningUnitHeroMark = Img("SpawningUnitHeroMark", panel);
			w.SpawningUnitFactionImage = Img("SpawningUnitFactionImage", panel);
			w.UnitPosObject = Go("UnitPosObject", panel);

			// The listener ignores the new text and just calls OnNameChange. Commands' type
			// command sets field.text and invokes onValueChanged itself, so a typed unit name
			// reaches the world through this listener.
			InputField nameField = Add<InputField>(Panel("SpawningUnitNameInputField", panel));
			nameField.onValueChanged.AddListener(_ => w.OnNameChange());
			w.SpawningUnitNameInputField = nameField;
			Btn("ChangeNameButton", panel, w.OnChangeNameButtonClick);
			Btn("ConfirmNameButton", panel, w.OnConfirmNameChange);
			Btn("SpawnUnitButton", panel, w.OnSpawnUnitButtonClick);
			Btn("CloseUnitDetailButton", panel, w.OnCloseUnitDetailPanel);

			GameObject abilities = Panel("UnitSpecialAbilityPanel", panel);
			w.UnitSpecialAbilityPanel = abilities;
			GameObject passiveDetail = Panel("PassiveDetailPanel", abilities);
			Text passiveName = Label("PassiveName", passiveDetail);
			Text passiveDescription = Label("PassiveDescription", passiveDetail);
			passiveDetail.SetActive(false);
			// The three passive buttons get no click handler. Each gets a HeroPassiveIconBehavior
			// with its index (HeroPassive1 has buttonId 0), the shared name and description labels
			// and detail panel, and its own Border child.
			Button[] passives = new Button[3];
			for (int i = 0; i < 3; i++)
			{
				passives[i] = Btn("HeroPassive" + (i + 1), abilities);
				HeroPassiveIconBehavior icon = Add<HeroPassiveIconBehavior>(passives[i].gameObject);
				icon.buttonId = i;
				icon.passiveName = passiveName;
				icon.passiveDescription = passiveDescription;
				icon.passiveDetailPanel = passiveDetail;
				icon.borderLine = Panel("Border", passives[i].gameObject, false);
			}
			w.HeroPassive1 = passives[0];
			w.HeroPassive2 = passives[1];
			w.HeroPassive3 = passives[2];

			// One relic detail panel and its two labels are shared by the three tips Relic1Tip to
			// Relic3Tip. The tips get no index, and all are handed SpawningUnitClass as their unit
			// type label.
			GameObject relicDetail = Panel("RelicDetailPanel", panel);
			Text relicCount = Label("RelicCountLabel", relicDetail);
			Text relicBonus = Label("RelicDetailLabel", relicDetail);
			relicDetail.SetActive(false);
			for (int i = 1; i <= 3; i++)
			{
				RelicDetailMouseOverBehavior tip = Add<RelicDetailMouseOverBehavior>(Panel("Relic" + i + "Tip", panel));
				tip.detailPanel = relicDetail;
				tip.relicCountLabel = relicCount;
				tip.relicDetailLabel = relicBonus;
				tip.unitDetailUnitType = w.SpawningUnitClass;
			}
			// The panel is hidden only now, after every child exists. Until the game activates it,
			// a command such as click SpawnUnitButton fails with no active object.
			panel.SetActive(false);
		}
	}
}
