using UnityEngine;
using UnityEngine.UI;

public class BreakableCover : Cover {
	// Height of the hp badge above the tile.
	private const float BADGE_HEIGHT = 2.0f;

	private GameObject valueBadge;

	public BreakableCover(Transform parent, string name, string mapSetName, float angle) {
		coverType = "Breakable";
		// Hp comes from the cover data, e.g. "BreakableCrate.hp"; breakable cover gives no
		// protection, it can only be shot down.
		hp = AssetManager.coverData.getInt(name + ".hp");
		protection = 0;

		Transform asset = AssetManager.mapAssetSet[mapSetName][name];
		coverAsset = Object.Instantiate(asset).gameObject;

		coverAsset.transform.parent = parent;
		coverAsset.transform.rotation = Quaternion.identity;
		coverAsset.transform.position = parent.position;
		
		//who cover in angle
		Vector3 tempAngle = coverAsset.transform.eulerAngles;
		float newAngle = tempAngle.y;
		
		newAngle = angle;
		// Only one 360 is taken off, as for high and low cover.
		if (angle > 360)
		{
			newAngle -= 360;
		}
		
		tempAngle.y = newAngle;
		coverAsset.transform.Rotate(tempAngle);

		// The badge is a child of the cover asset, so removing the cover destroys it too.
		valueBadge = Object.Instantiate(Resources.Load<Transform>("UI/CoverHpBadge")).gameObject;
		valueBadge.transform.SetParent(coverAsset.transform);
		valueBadge.transform.position = parent.position + Vector3.up * BADGE_HEIGHT;
		valueBadge.SetActive(false);
	}

	/// <summary>
	/// Returns true once hp reaches 0 or less; the caller then removes the cover from its tile.
	/// </summary>
	public bool takeDamage(int damage) {
		hp -= damage;
		return hp <= 0;
	}

	public void showValueBadge() {
		// Activated first: GetComponentInChildren finds only active objects.
		valueBadge.SetActive(true);
		valueBadge.GetComponentInChildren<Text>().text = hp.ToString();
	}

	/// <summary>
	/// GameWorld may still hold a cover that was destroyed, whose badge went with its asset.
	/// </summary>
	public void hideValueBadge() {
		if (valueBadge != null) {
			valueBadge.SetActive(false);
		}
	}
}
