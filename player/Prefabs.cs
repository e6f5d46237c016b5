/*
 * Registers, under resource paths, a factory for each prefab whose parts the game uses: tiles,
 * covers, relics and borders per map set; unit and hero bodies per faction; top-view icons,
 * highlights and effects. Each factory builds a fresh GameObject carrying just the components and
 * field values that scripts read. Paths are built from the name arrays, so renaming an entry
 * changes the path it registers under.
 */
using UnityEngine;
using UnityEngine.UI;
using static GamePlayer.Ui;

namespace GamePlayer
{
	/// <summary>
	/// Registers the prefabs that carry scripts or components the game gets from them. Everything else the
	/// game loads is the engine stand-in's blank placeholder. Art stays blank: sizes only.
	/// </summary>
	public static partial class Prefabs
	{
		public static readonly string[] Factions = { "ConsumerCollective", "Manufactory", "InfluenceSyndicate", "KnowledgeCabal" };
		static readonly string[] FactionTags = { "CC", "MF", "IS", "KC" };
		static readonly string[] UnitTypes = { "Gunner", "Hitter", "Bomber" };
		/// <summary>
		/// Heroes[i] is paired with Factions[i] by position: TheChemist, at index 1, registers as
		/// Unit/Manufactory/Hero/TheChemistPrefab. Heroes must not be longer than Factions.
		/// </summary>
		static readonly string[] Heroes = { "TheBear", "TheChemist", "Rollerblades", "FieldResearcher" };
		static readonly string[] MapSets = { "NightClub", "Office" };

		/// <summary>
		/// Set by the first RegisterAll, so later calls return at once.
		/// </summary>
		static bool registered;

		public static void RegisterAll()
		{
			if (registered) return;
			registered = true;
			MapSetPrefabs();
			UnitPrefabs();
			HighlightPrefabs();
			EffectPrefabs();
			UiPrefabs();
		}

		static GameObject Sprite(string name)
		{
			GameObject g = Go(name);
			Add<SpriteRenderer>(g);
			return g;
		}

		static void MapSetPrefabs()
		{
			// Each set registers 11 paths, such as MapSet/NightClub/Tile/Prefab/FloorPrefab. A
			// foreach variable is fresh on each pass, so each factory keeps its own set and name.
			foreach (string set in MapSets)
			{
				// Hex tiles: the empty border's bounds give the tile's width (2) and length (2); the tile's
				// collider is smaller than the row spacing so that a click hits one tile.
				foreach (string tile in new[] { "Floor", "Block" })
					Prefab("MapSet/" + set + "/Tile/Prefab/" + tile + "Prefab", () =>
					{
						// A tile has a box collider for clicks and a Glow child with its own
						// MeshRenderer, which TileHighlighter is given as its child.
						GameObject g = Go(tile + "Prefab");
						g.transform.localScale = new Vector3(1.6f, 0.2f, 1.2f);
						Add<MeshRenderer>(g);
						Add<BoxCollider>(g);
						GameObject glow = Go("Glow", g);
						Add<MeshRenderer>(glow);
						TileHighlighter highlighter = Add<TileHighlighter>(g);
						highlighter.child = glow;
						highlighter.duration = 1f;
						highlighter.speed = 1f;
						highlighter.waitTime = 0.5f;
						return g;
					});
				foreach (string cover in new[] { "HighCrate", "LowCrate", "BreakableCrate" })
					Prefab("MapSet/" + set + "/Cover/Prefab/" + cover + "Prefab", () => { GameObject g = Go(cover + "Prefab"); Add<MeshRenderer>(g); return g; });
				Prefab("MapSet/" + set + "/Relic/Prefab/RelicPrefab", () =>
				{
					GameObject g = Go("RelicPrefab");
					// The relic's mesh sits on a RelicMesh child, not on the root.
					Add<MeshRenderer>(Go("RelicMesh", g));
					return g;
				});
				foreach (string border in new[] { "EmptyTileBorder", "RelicTileBorder", "HighCoverTileBorder", "LowCoverTileBorder", "BreakableCoverTileBorder" })
					Prefab("MapSet/" + set + "/TileBorder/Prefab/" + border + "Prefab", () =>
					{
						GameObject g = Go(border + "Prefab");
						g.transform.localScale = new Vector3(2f, 0.1f, 2f);
						Add<MeshRenderer>(g);
						return g;
					});
			}
		}

		/// <summary>
		/// Every unit body, plain or hero, is a sprite with an Animator, an AudioSource and a Halo
		/// that starts disabled.
		/// </summary>
		static GameObject UnitBody(string name)
		{
			GameObject g = Sprite(name);
			Add<Animator>(g);
			Add<AudioSource>(g);
			Add<Halo>(g).enabled = false;
			return g;
		}

		static void UnitPrefabs()
		{
			foreach (string faction in Factions)
				foreach (string type in UnitTypes)
					Prefab("Unit/" + faction + "/" + type + "/" + type + "Prefab", () => UnitBody(type + "Prefab"));
			for (int i = 0; i < Heroes.Length; i++)
			{
				// hero is copied out of the array so the lambda does not capture i. A for loop has
				// one i shared by every pass, and it is 4 once the loop ends.
				string hero = Heroes[i];
				Prefab("Unit/" + Factions[i] + "/Hero/" + hero + "Prefab", () => UnitBody(hero + "Prefab"));
			}
			// Each tag gets a hero icon plus one icon per unit type, such as MF_GunnerTopView,
			// making four sprites a tag.
			foreach (string tag in FactionTags)
			{
				Prefab("UI/TopViewIcons/" + tag + "_HeroTopView", () => Sprite(tag + "_HeroTopView"));
				foreach (string type in UnitTypes)
					Prefab("UI/TopViewIcons/" + tag + "_" + type + "TopView", () => Sprite(tag + "_" + type + "TopView"));
			}
			foreach (string icon in new[] { "RelicTopViewIcon", "PoisonGasTopViewIcon", "FireTopViewIcon" })
				Prefab("UI/TopViewIcons/" + icon, () => Sprite(icon));
		}

		static void HighlightPrefabs()
		{
			foreach (string faction in Factions)
			{
				Prefab("Highlight/" + faction + "SlotPrefab", () => Sprite(faction + "SlotPrefab"));
				Prefab("Highlight/" + faction + "SlotSelectPrefab", () => Sprite(faction + "SlotSelectPrefab"));
			}
			foreach (string highlight in new[] { "OutOfMovementRangeHightlightPrefab", "MovementRangeHighlightPrefab", "unitSelectHighlightPrefab" })
				Prefab("Tile/" + highlight, () => Sprite(highlight));
		}

		static void EffectPrefabs()
		{
			Prefab("UI/Grenade", () =>
			{
				// The grenade sprite also carries a TrailRenderer and a ParabolicBehaviour with
				// fixed settings.
				GameObject g = Sprite("Grenade");
				Add<TrailRenderer>(g);
				ParabolicBehaviour p = Add<ParabolicBehaviour>(g);
				p.rotationSpeed = 360f;
				p.height = 3f;
				p.fuseTime = 0.5f;
				p.waitTime = 0.5f;
				p.multiplier = 3f;
				return g;
			});
			Prefab("UI/Fire", () => { GameObject g = Sprite("Fire"); Add<Animator>(g); return g; });
			Prefab("UI/MainBombExplosion", () => { GameObject g = Sprite("MainBombExplosion"); Add<Animator>(g); return g; });
			Prefab("UI/SideBombExplosion", () => { GameObject g = Sprite("SideBombExplosion"); Add<Animator>(g); return g; });
		}
	}
}
