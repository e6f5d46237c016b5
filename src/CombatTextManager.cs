using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating combat text: a fixed pool of UnitDamageTag objects used in turn, so the oldest tag is
/// reused once the pool has gone round. init must run before any display call.
/// </summary>
public static class CombatTextManager {
	// Enough for a bomber splash of range 2: 18 tiles around the main target plus the target.
	private const int POOL_SIZE = 20;

	private static List<UnitDamageTag> damageTags;
	private static int nextTagIndex;

	/// <summary>
	/// Destroys the tags of an earlier init (a reloaded tutorial runs init again in the same scene)
	/// before building a new hidden pool.
	/// </summary>
	public static void init() {
		if (damageTags != null) {
			foreach (UnitDamageTag tag in damageTags) {
				if (tag != null) {
					Object.Destroy(tag.gameObject);
				}
			}
		}

		damageTags = new List<UnitDamageTag>(POOL_SIZE);
		for (int i = 0; i < POOL_SIZE; i++) {
			GameObject tagObject = Object.Instantiate(Resources.Load<Transform>("UI/UnitDamageTag")).gameObject;
			tagObject.SetActive(false);
			damageTags.Add(tagObject.GetComponent<UnitDamageTag>());
		}
		nextTagIndex = 0;
	}

	public static void displayNextDamageTag(Vector3 worldPos, int damage) {
		nextTag().DisplayDamage(worldPos, damage);
	}

	public static void displayNextProtTag(Vector3 worldPos, int protection) {
		nextTag().DisplayProtection(worldPos, protection);
	}

	public static void displayNextProtDownTag(Vector3 worldPos) {
		nextTag().DisplayProtectionDown(worldPos);
	}

	public static void displayNextRelicPickUp(Vector3 worldPos, int relicCount, string unitType) {
		nextTag().DisplayRelicPickUp(worldPos, relicCount, unitType);
	}

	private static UnitDamageTag nextTag() {
		UnitDamageTag tag = damageTags[nextTagIndex];
		nextTagIndex = (nextTagIndex + 1) % POOL_SIZE;
		return tag;
	}
}
