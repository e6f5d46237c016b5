using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LobbyMouseOverBehavior : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler {

	public GameObject[] mouseOverObject; // mouse over HUD GameObject arrray to navigate how many units the player should use
	public int index;	// index 0~3 representing number of units on HUD

	// Use this for initialization
	void Start () {
		// Assumes exactly four HUD entries; a shorter array throws.
		for (int i = 0; i < 4; ++i) {	// four images mouse over HUD to display
			mouseOverObject [i].SetActive (false);
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {
		// Only the entry matching this index is shown, every other entry is hidden.
		for (int i = 0; i < 4; ++i) {
			if (index == i) {
				mouseOverObject [i].SetActive (true);
			} else {
				mouseOverObject [i].SetActive (false);
			}
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		for (int i = 0; i < 4; ++i) {
			mouseOverObject [i].SetActive (false);
		}
	}
}
