using UnityEngine;

/// <summary>
/// The tutorial's focus target: placed at the point given to Init, it grows and shrinks around the
/// scale it was created with.
/// </summary>
public class ScaleBehavior : MonoBehaviour {
	// The scale swings between 1 - SCALE_RANGE and 1 + SCALE_RANGE times the original.
	private const float SCALE_RANGE = 0.2f;
	// Swings per second.
	private const float SCALE_SPEED = 1.0f;

	private Vector3 baseScale;
	private float elapsedTime;
	private bool scaling = false;

	void Awake() {
		baseScale = transform.localScale;
	}

	void Update() {
		if (scaling) {
			elapsedTime += Time.deltaTime;
			float factor = 1.0f + SCALE_RANGE * Mathf.Sin(elapsedTime * SCALE_SPEED * 2.0f * Mathf.PI);
			transform.localScale = baseScale * factor;
		}
	}

	public void Init(Vector3 pos) {
		transform.position = pos;
		transform.localScale = baseScale;
		elapsedTime = 0.0f;
		scaling = true;
	}

	public void Stop() {
		scaling = false;
		transform.gameObject.SetActive(false);
	}
}
