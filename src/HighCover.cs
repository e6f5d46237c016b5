/*
 * High cover with hp -1 and protection 2. The named map-set asset is instantiated at the parent
 * and turned about Y.
 */
using UnityEngine;

public class HighCover : Cover {
	public HighCover(Transform parent, string name, string mapSetName, float angle) {
		coverType = "High";
		hp = -1;
		protection = 2;
		
		Transform asset = AssetManager.mapAssetSet[mapSetName][name];
		coverAsset = Object.Instantiate(asset).gameObject;
		
		coverAsset.transform.parent = parent;
		coverAsset.transform.rotation = Quaternion.identity;
		coverAsset.transform.position = parent.position;
		
		//who cover in angle
		Vector3 tempAngle = coverAsset.transform.eulerAngles;
		float newAngle = tempAngle.y;
		
		// The rotation was reset to identity, so only the Y angle is applied. For example, 450
		// becomes 90.
		newAngle = angle;
		if (angle > 360)
		{
			newAngle -= 360;
		}
		
		tempAngle.y = newAngle;
		coverAsset.transform.Rotate(tempAngle);
	}
}
