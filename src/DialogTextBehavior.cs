using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's dialog box. displayDialog types the text out letter by letter (or shows it at
/// once); the Update after the whole text is shown calls TutorialScene.DialogBoxFinished, once per
/// text. interuptDialog shows the rest without that call, since its caller moves on by itself.
/// </summary>
public class DialogTextBehavior : MonoBehaviour {
	public Text dialogText;

	// Seconds between two letters.
	private const float LETTER_DELAY = 0.02f;

	private string dialog = "";
	private int shownLetters;
	private float elapsedTime;
	// True from displayDialog until the finished call is made (or skipped by interuptDialog).
	private bool displaying = false;
	private bool paused = false;

	void Update() {
		if (!displaying || paused) {
			return;
		}

		if (shownLetters < dialog.Length) {
			elapsedTime += Time.deltaTime;
			shownLetters = System.Math.Min(dialog.Length, (int)(elapsedTime / LETTER_DELAY));
			dialogText.text = dialog.Substring(0, shownLetters);
		} else {
			// The call is made from here rather than from displayDialog, because TutorialScene sets
			// its dialog state only after displayDialog returns.
			displaying = false;
			GameObject.Find("Tutorial").GetComponent<TutorialScene>().DialogBoxFinished();
		}
	}

	public void setDialog(string text) {
		dialog = text;
	}

	public void displayDialog(bool typeOut) {
		elapsedTime = 0.0f;
		shownLetters = typeOut ? 0 : dialog.Length;
		dialogText.text = dialog.Substring(0, shownLetters);
		displaying = true;
	}

	/// <summary>
	/// Returns true when the text was still being displayed: the rest is shown at once and no
	/// finished call follows. Returns false when there was nothing left to show.
	/// </summary>
	public bool interuptDialog() {
		if (!displaying) {
			return false;
		}

		displaying = false;
		shownLetters = dialog.Length;
		dialogText.text = dialog;
		return true;
	}

	public void clearDialogBox() {
		displaying = false;
		dialog = "";
		shownLetters = 0;
		dialogText.text = "";
	}

	/// <summary>
	/// Typing stops while the tutorial is paused and goes on from the same letter on resume.
	/// </summary>
	public void pause() {
		paused = true;
	}

	public void resume() {
		paused = false;
	}

	/// <summary>
	/// Back to the state of a new box: empty and not paused.
	/// </summary>
	public void reset() {
		clearDialogBox();
		paused = false;
	}
}
