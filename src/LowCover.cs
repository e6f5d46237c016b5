/*
 * Sets up low cover as HighCover does but with the type "Low". It has hp -1 and protection 2, and
 * its asset is instantiated at the parent.
 */
using UnityEngine;

public class LowCover : Cover {
	public LowCover(Transform parent, string name, string mapSetName, float angle) {
		coverType = "Low";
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
		
		// The rotation was reset to identity, so only Y is applied. For example, 400 becomes 40.
		newAngle = angle;
		if (angle > 360)
		{
			newAngle -= 360;
		}
		
		tempAngle.y = newAngle;
		coverAsset.transform.Rotate(tempAngle);
	}
}
