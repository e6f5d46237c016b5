using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script of the load screen's "Coin". The side is drawn when the coin is created, before any
/// click, because a networked host sends it to both players before anyone flips; a networked client
/// overwrites it with the received value. OnCoinToss spins the coin, lands it on that side, shows
/// who goes first and hands the result to GameLoad.
/// </summary>
public class CoinFlipBehavior : MonoBehaviour {
	// 0 or 1: the player id that picks a faction, spawns and moves first.
	public static int tossResult;

	public Text resultLabel;

	private const float FLIP_DURATION = 0.6f;
	// Degrees per second around the coin's x axis.
	private const float FLIP_SPEED = 1080.0f;

	private static System.Random rng = new System.Random();

	private bool flipping = false;
	private float elapsedTime;
	private Vector3 startAngles;

	void Awake() {
		tossResult = rng.Next(0, 2);
	}

	void Update() {
		if (flipping) {
			elapsedTime += Time.deltaTime;
			transform.Rotate(new Vector3(FLIP_SPEED * Time.deltaTime, 0, 0));

			if (elapsedTime >= FLIP_DURATION) {
				flipping = false;
				// Lands on its starting face for 0 and turned over for 1.
				transform.rotation = Quaternion.Euler(startAngles.x + tossResult * 180.0f, startAngles.y, startAngles.z);
				resultLabel.text = "Player " + (tossResult + 1) + " goes first!\nPress any key to continue";
				GameLoad.OnCoinToss(tossResult);
			}
		}
	}

	public void OnCoinToss() {
		startAngles = transform.eulerAngles;
		elapsedTime = 0.0f;
		flipping = true;
	}
}
