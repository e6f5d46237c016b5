/*
 * Keeps static pools of attack effects: one grenade per bomber, keyed by asset name, and fire
 * sprites paired by index with top-view icons. init resets both pools, and AddFire fills the fire
 * pool with hidden pairs. DisplayFire and DisplayPoisonGas place pairs on the tiles in range and
 * hand them to each tile, and RemoveFire destroys them. AddGrenade must run for a bomber before
 * throwGrenade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnitAttackAnimationManager{
	/// <summary>
	/// Adding a second grenade under an asset name already present throws ArgumentException from
	/// Dictionary.Add.
	/// </summary>
	public static Dictionary<string, GameObject> grenadeObjects;
	public static List<GameObject> fires;
	public static List<GameObject> firesTopViewIcon;
	/// <summary>
	/// Next fire slot to hand out, wrapped back to 0 at fires.Count.
	/// </summary>
	public static int fireIndex;

	public static void init(){
		grenadeObjects = new Dictionary<string, GameObject>();

		// Old fire objects are destroyed before the lists are replaced, so repeated init leaves
		// none behind in the scene.
		if (fires != null) {
			foreach (GameObject fire in fires) {
				UnityEngine.Object.Destroy (fire);
			}
			fires = null;
		}
		fires = new List<GameObject> (38);
		
		
		if (firesTopViewIcon != null) {
			foreach (GameObject fire in firesTopViewIcon) {
				UnityEngine.Object.Destroy (fire);
			}
			firesTopViewIcon = null;
		}
		firesTopViewIcon = new List<GameObject> (38);
		fireIndex = 0;
	}

	public static void AddGrenade(Unit bomber){
		string bomberName = bomber.getAssetName ();
		grenadeObjects.Add (bomberName, UnityEngine.Object.Instantiate (Resources.Load ("UI/Grenade")) as GameObject);

		Color color;
		string HaloType;

		// The first matching substring wins; a name matching none gets white with the CC_Halo
		// prefab.
		if (bomberName.Contains ("Consumer")) {
			color = Color.yellow;
			HaloType = "CC_Halo";
		} else if (bomberName.Contains ("Influence")) {
			color = Color.red;
			HaloType = "IS_Halo";
		} else if (bomberName.Contains ("Cabal")) {
			color = Color.green;
			HaloType = "KC_Halo";
		} else if (bomberName.Contains ("Manufactory")) {
			color = Color.blue;
			HaloType = "MF_Halo";
		} else {
			color = Color.white;
			HaloType = "CC_Halo";
		}

		grenadeObjects [bomberName].GetComponent<SpriteRenderer> ().color = color;
		GameObject Halo = UnityEngine.Object.Instantiate (Resources.Load ("UI/Halos/" + HaloType)) as GameObject;

		grenadeObjects [bomberName].GetComponent<ParabolicBehaviour> ().Init (bomber, Halo);
	}

	public static void AddFire(bool poison){
		if (fires == null) {
			fires = new List<GameObject> (38);
		}

		if (firesTopViewIcon == null) {
			firesTopViewIcon = new List<GameObject> (38);
		}

		// Each call appends 38 hidden pairs; poison tints the world fire green and uses the poison
		// icon prefab.
		for (int i = 0; i < 38; i++) {
			GameObject fire = UnityEngine.Object.Instantiate (Resources.Load ("UI/Fire")) as GameObject;
			if (poison) {
				fire.GetComponent<SpriteRenderer> ().material.color = Color.green;
			}
			fire.GetComponent<SpriteRenderer> ().enabled = false;
			fire.GetComponent<Animator> ().Stop ();
			fire.SetActive (false);
			fires.Add (fire);
			GameObject firepivot;

			if (poison) {
				firepivot = UnityEngine.Object.Instantiate (Resources.Load ("UI/TopViewIcons/PoisonGasTopViewIcon")) as GameObject;
			} else {
				firepivot = UnityEngine.Object.Instantiate (Resources.Load ("UI/TopViewIcons/FireTopViewIcon")) as GameObject;
			}

			// The icon hangs under the world transform at y = 5, above the world sprites that are
			// later placed at y = 0.
			firepivot.transform.SetParent (GameWorld.worldTransform);
			Vector3 firePosition = fire.transform.position;
			firePosition.y = 5.0f;
			firepivot.transform.position = firePosition;
			firepivot.transform.localScale = new Vector3 (3.0f, 3.0f, 1.0f);
			firepivot.SetActive (false);
			firesTopViewIcon.Add (firepivot);
		}
	}

	public static void RemoveFire(){
		if (fires != null) {
			// Both lists end up null, so AddFire or init must run before fires are displayed or
			// toggled again.
			for (int i = 0; i < 38; i++) {
				MonoBehaviour.Destroy (fires [i]);
			}
			fires = null;
		}

		if (firesTopViewIcon != null) {
			for (int i = 0; i < 38; i++) {
				MonoBehaviour.Destroy (firesTopViewIcon [i]);
			}
			firesTopViewIcon = null;
		}
	}

	public static void RemoveGrenade(String key){
		// Absent keys are ignored; explosions are removed before the grenade is destroyed and its
		// key freed for a new AddGrenade.
		if (grenadeObjects.ContainsKey (key)) {
			grenadeObjects [key].GetComponent<ParabolicBehaviour> ().RemoveExplosions ();
			MonoBehaviour.Destroy (grenadeObjects [key]);
			grenadeObjects.Remove (key);
		}
	}

	public static void throwGrenade( Vector3 srcTilePos, Tile destTile, Unit bomber){
		// Throws KeyNotFoundException if AddGrenade has not run for this bomber's asset name.
		grenadeObjects [bomber.getAssetName()].GetComponent<ParabolicBehaviour> ().OnThrow (srcTilePos, destTile);
	}

	/// <summary>
	/// Each tile in range takes the next pooled fire after the last one used, so a second field does
	/// not take the first one's sprites while the pool has room for both.
	/// </summary>
	public static void DisplayFire( Tile destTile, int range, int playerId){
		List<Tile> tiles = TileMap.GetTilesInRange(destTile, range, true);

		// i starts at fireIndex and both advance together modulo fires.Count; with 38 slots,
		// fireIndex 36 and four tiles in range, slots 36, 37, 0 and 1 are used and fireIndex ends
		// at 2.
		int i = fireIndex;
		foreach (Tile tile in tiles) {
			Vector3 pos = tile.getWorldPos ();
			tile.addDamage(2, 1, fires[i], firesTopViewIcon[i], playerId);

			fires[i].SetActive (true);

			pos.y = 0.0f;
			fires[i].transform.position = pos;
			fires[i].GetComponent<Animator>().Play("Fire");

			firesTopViewIcon[i].SetActive (true);

			pos.y = 5.0f;
			firesTopViewIcon[i].transform.position = pos;

			//enable the correct fire head object depending on the camera mode
			bool topViewMode = MainCameraController.isTopViewMode();
			// Only one sprite of the pair renders, chosen by the camera mode at this moment; later
			// mode switches go through ToggleTopView.
			fires[i].GetComponent<SpriteRenderer> ().enabled = !topViewMode;
			firesTopViewIcon[i].GetComponent<SpriteRenderer> ().enabled = topViewMode;

			i = (i + 1) % fires.Count;

			//If index of bomb meet array size, count it over start at 0
			fireIndex++;
			if(fireIndex >= fires.Count)
			{
				fireIndex = 0;
			}
		}
	}

	/// <summary>
	/// Same placement and slot cycling as DisplayFire; only the numbers passed to addDamage differ,
	/// and the green tint comes from an earlier AddFire(true).
	/// </summary>
	public static void DisplayPoisonGas( Tile destTile, int range, int playerId){
		List<Tile> tiles = TileMap.GetTilesInRange(destTile, range, true);
		
		int i = fireIndex;
		foreach (Tile tile in tiles) {
			Vector3 pos = tile.getWorldPos ();
			tile.addDamage(1, 3, fires[i], firesTopViewIcon[i], playerId);
			
			fires[i].SetActive (true);
			
			pos.y = 0.0f;
			fires[i].transform.position = pos;
			fires[i].GetComponent<Animator>().Play("Fire");
			
			firesTopViewIcon[i].SetActive (true);
			
			pos.y = 5.0f;
			firesTopViewIcon[i].transform.position = pos;
			
			//enable the correct fire head object depending on the camera mode
			bool topViewMode = MainCameraController.isTopViewMode();
			fires[i].GetComponent<SpriteRenderer> ().enabled = !topViewMode;
			firesTopViewIcon[i].GetComponent<SpriteRenderer> ().enabled = topViewMode;
			
			i = (i + 1) % fires.Count;
			
			//If index of bomb meet array size, count it over start at 0
			fireIndex++;
			if(fireIndex >= fires.Count)
			{
				fireIndex = 0;
			}
		}
	}

	public static void ToggleTopView(bool mode){
		// Both lists must be non-null; true shows the icons and hides the world sprites.
		foreach (GameObject fire in fires) {
			fire.GetComponent<SpriteRenderer> ().enabled = !mode;
		}
		
		foreach (GameObject firepivot in firesTopViewIcon) {
			firepivot.GetComponent<SpriteRenderer> ().enabled = mode;
		}
	}
}
