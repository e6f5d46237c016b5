using UnityEngine;

/// <summary>
/// The tutorial's focus arrow: bounces up and down above the point given to Init, never going
/// below it.
/// </summary>
public class BouncyBehavior : MonoBehaviour {
	// Highest point of a bounce above the base position.
	private const float BOUNCE_HEIGHT = 0.5f;
	// Bounces per second.
	private const float BOUNCE_SPEED = 2.0f;

	private Vector3 basePosition;
	private float elapsedTime;
	private bool bouncing = false;

	void Update() {
		if (bouncing) {
			elapsedTime += Time.deltaTime;
			Vector3 position = basePosition;
			position.y += BOUNCE_HEIGHT * Mathf.Abs(Mathf.Sin(elapsedTime * BOUNCE_SPEED * Mathf.PI));
			transform.position = position;
		}
	}

	public void Init(Vector3 pos) {
		basePosition = pos;
		transform.position = pos;
		elapsedTime = 0.0f;
		bouncing = true;
	}

	public void Stop() {
		bouncing = false;
		transform.gameObject.SetActive(false);
	}
}
