using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnitSelectButtonBehavior : MonoBehaviour,  IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler {
	/// <summary>
	/// Static, so the cyan highlight is shared across every select button in the scene.
	/// </summary>
	public static Transform prevClicked; //this is so only one button can be red at a time.
	public GameObject parent;
	public bool clickable;

	// Use this for initialization
	void Start () {
		// Every button's Start clears the shared selection, so creating a new button drops the
		// current highlight.
		prevClicked = null;
		clickable = true;
	}

	public void OnPointerEnter(PointerEventData eventData){
		// While the tutorial dialog is not waiting for input, hover and click are ignored.
		if (GameLogic.tutorialMode && TutorialScene.getDialogState() != TutorialScene.DIALOG_BOX_STATE.WAITING_FOR_INPUT) {
			return;
		}
		GameWorld.OnPointerEnterOnSpawnIcon (this.gameObject);
		SoundManager.playMiscSFX ("ButtonClickSFX");
		
	}

	//This method is used to determine when the mouse is not hovering over the a button
	public void OnPointerExit(PointerEventData eventData){
	}

	public void OnPointerClick(PointerEventData eventData){
		if (GameLogic.tutorialMode && TutorialScene.getDialogState () != TutorialScene.DIALOG_BOX_STATE.WAITING_FOR_INPUT) {
			return;
		}

		if (clickable) {
			if (prevClicked == null) {
				ChangeColor (this.transform, Color.cyan);
				prevClicked = this.transform;
			} else {
				ChangeColor (prevClicked, Color.white);
				prevClicked = this.transform;
				ChangeColor (this.transform, Color.cyan);
			}

			// Buttons whose name contains "Remove" never stay highlighted; the selection is
			// cleared right after the click.
			if (!transform.name.Contains ("Remove")) {
			} else {
				ChangeColor (this.transform, Color.white);
				prevClicked = null;
			}
		} else {
			// A non-clickable button swallows one click and becomes clickable again.
			clickable = true;
		}
	}

	private void ChangeColor(Transform button, Color color){
		ColorBlock cb = button.GetComponent<Button>().colors;
		cb.normalColor = color;
		button.GetComponent<Button>().colors = cb;
	}
}
