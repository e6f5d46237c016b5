/*
 * Rejects every raycast, so pointer events pass through this graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreRayCast : MonoBehaviour, ICanvasRaycastFilter {
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
		return false;
	}
}
