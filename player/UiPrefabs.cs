/*
 * Registers the UI and unit prefabs that runtime code loads from Resources paths, each built by a
 * lambda through Prefab. Runtime code relies on each prefab's child layout: CoverHpBadge and
 * RoomButton carry a single Text child, which BreakableCover and RoomViewController find with
 * GetComponentInChildren. Both unit stats sections come from StatsSection, which fills the fields
 * UnitStatsSection reads and wires its clicks and hover.
 */
using UnityEngine;
using UnityEngine.UI;
using static GamePlayer.Ui;

namespace GamePlayer
{
	public static partial class Prefabs
	{

		static void UiPrefabs()
		{
			Prefab("Sound/SoundManagerPrefab", () =>
			{
				GameObject g = Go("SoundManagerPrefab");
				SoundManager sound = Add<SoundManager>(g);
				// Music and effects get one AudioSource each, on their own child objects.
				sound.bgmSource = Add<AudioSource>(Go("BGM", g));
				sound.sfxSource = Add<AudioSource>(Go("SFX", g));
				return g;
			});
			Prefab("UI/UnitDamageTag", () =>
			{
				GameObject g = Panel("UnitDamageTag");
				UnitDamageTag tag = Add<UnitDamageTag>(g);
				tag.DamageText = Label("DamageText", g);
				tag.speed = 1f;
				tag.duration = 1f;
				return g;
			});
			Prefab("UI/CoverHpBadge", () => { GameObject g = Panel("CoverHpBadge"); Label("CoverHp", g); return g; });
			Prefab("UI/RoomButton", () => { GameObject g = Btn("RoomButton", null).gameObject; Label("RoomText", g); return g; });
			Prefab("UI/FocusArrowPrefab", () => { GameObject g = Go("FocusArrowPrefab"); Add<BouncyBehavior>(g); return g; });
			Prefab("UI/FocusTargetPrefab", () => { GameObject g = Go("FocusTargetPrefab"); Add<ScaleBehavior>(g); return g; });
			Prefab("UI/UnitSelectMenu", () =>
			{
				GameObject g = Panel("UnitSelectMenu");
				// Five buttons, one per unit type plus Remove. Each button's script gets the menu
				// object as its parent field, and its caption shows the choice.
				foreach (string choice in new[] { "Hitter", "Gunner", "Bomber", "Hero", "Remove" })
				{
					Button b = Btn(choice + "Selection", g);
					Add<UnitSelectButtonBehavior>(b.gameObject).parent = g;
					Label(choice + "Caption", b.gameObject, choice);
				}
				return g;
			});
			Prefab("Unit/RelicSwapPanel", () =>
			{
				GameObject g = Panel("RelicSwapPanel");
				RelicSwapPanel panel = Add<RelicSwapPanel>(g);
				// No click handler is set here: RelicSwapPanel.Initialize adds it and hides the
				// button.
				panel.giveRelicButton = Btn("GiveRelicButton", g);
				Label("GiveRelicCaption", panel.giveRelicButton.gameObject, "Give relic");
				return g;
			});
			Prefab("Unit/UnitStatsSection_Left", () => StatsSection("UnitStatsSection_Left"));
			Prefab("Unit/UnitStatsSection_Right", () => StatsSection("UnitStatsSection_Right"));
			Prefab("Unit/HealthSegment", () => Btn("HealthSegment", null).gameObject);
			Prefab("Relics/relicPrefab", () => Panel("relicPrefab"));
			Prefab("Unit/RelicInfoText", () => Label("RelicInfoText", null).gameObject);
			Prefab("Unit/SleepingSymbol", () => Label("SleepingSymbol", null, "zzz").gameObject);
			Prefab("Relics/RelicSpot", () =>
			{
				GameObject g = Panel("RelicSpot");
				Add<RelicSpot>(g).relicSpotBg = Panel("RelicSpotBg", g);
				return g;
			});
			Prefab("UI/Lobby/MainImagePanel", () => { GameObject g = Panel("MainImagePanel"); Panel("MapImage", g); return g; });
		}

		static GameObject StatsSection(string name)
		{
			GameObject g = Panel(name);
			UnitStatsSection s = Add<UnitStatsSection>(g);
			// The section's main panel is the panel's own Image, which Panel added.
			s.MainPanel = g.GetComponent<Image>();
			s.UnitHeadshot = Btn("UnitHeadshot", g, s.OnPortraitClick).image;
			// PointerTrigger forwards pointer enter and exit on the section to its hover handlers.
			// The section gets a RectTransform from Panel, so it receives those events.
			PointerTrigger hover = Add<PointerTrigger>(g);
			hover.enter.AddListener(s.OnHover);
			hover.exit.AddListener(s.OnExitHover);
			s.HealthPanel = Img("HealthPanel", g);
			s.HealthValueBackground = Img("HealthValueBackground", g);
			s.HealthLabel = Label("HealthLabel", g);
			s.RelicsPanel = Img("RelicsPanel", g);
			s.RelicInfoButton = Btn("RelicInfoButton", g, s.OnClickRelicInfo);
			s.RelicInfo = Img("RelicInfo", g);
			s.ActivityPanel = Img("ActivityPanel", g);
			s.MovesCounter = Label("MovesCounter", g);
			s.AttacksCounter = Label("AttacksCounter", g);
			return g;
		}
	}
}
