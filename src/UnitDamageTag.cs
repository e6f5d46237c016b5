/*
 * Floating text tag: each Display method sets the text and position, activates the object and
 * restarts the timer. Update then moves it up at speed units per second until the elapsed time
 * exceeds duration, and then the tag deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitDamageTag : MonoBehaviour {
	public Text DamageText;
	private bool displaying;
	public float speed;
	private float totalElapsedTime;
	public float duration;

	// Update is called once per frame
	void Update () {
		if (displaying) {
			totalElapsedTime += Time.deltaTime;
			float delta = Time.deltaTime;

			Vector3 position = transform.position;
			position.y += delta * speed;
			transform.position = position;


			if (totalElapsedTime > duration) {
				displaying = false;
				transform.gameObject.SetActive (false);
			}
		}
	}

	public void DisplayDamage(Vector3 worldPos, int dmg){
		DamageText.text = "-" + dmg.ToString();

		transform.position = worldPos;

		displaying = true;
		transform.gameObject.SetActive (true);
		totalElapsedTime = 0.0f;
	}

	public void DisplayProtection(Vector3 worldPos, int protection){
		DamageText.text = protection.ToString();
		
		transform.position = worldPos;
		
		displaying = true;
		transform.gameObject.SetActive (true);
		totalElapsedTime = 0.0f;
	}

	/// <summary>
	/// Leaves DamageText unchanged, so the tag shows whatever text was last set.
	/// </summary>
	public void DisplayProtectionDown(Vector3 worldPos){
		transform.position = worldPos;
		displaying = true;
		transform.gameObject.SetActive (true);
		totalElapsedTime = 0.0f;
	}

	public void DisplayRelicPickUp(Vector3 worldPos, int relicCount, string unitType) {
		// For example, 1 gives "+ 1 Relic" and 3 gives "+ 3 Relics"; 0 also takes the plural.
		string tag = "+ " + relicCount.ToString ();

		if (relicCount == 1) {
			tag += " Relic";
		} else {
			tag += " Relics";
		}

		DamageText.text = tag;
		transform.position = worldPos;
		displaying = true;
		transform.gameObject.SetActive (true);
		totalElapsedTime = 0.0f;
	}
}
