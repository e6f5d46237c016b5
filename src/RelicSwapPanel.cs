using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script of the Unit/RelicSwapPanel prefab, one per unit, made when the unit's player confirms the
/// spawn. It rides above the unit and its button starts the give-relic choice, the same as a
/// double click on the unit. The button is shown only while that unit could give a relic: on its
/// player's turn, holding a relic and not having traded one yet.
/// </summary>
public class RelicSwapPanel : MonoBehaviour {
	public Button giveRelicButton;

	// Height of the panel above the unit.
	private const float PANEL_HEIGHT = 3.0f;

	private Unit unit;

	/// <summary>
	/// The panel is a child of the unit's asset, so it follows the unit and goes away with it.
	/// </summary>
	public void Initialize(Unit unit) {
		this.unit = unit;
		transform.SetParent(unit.getAsset().transform, false);
		transform.localPosition = new Vector3(0, PANEL_HEIGHT, 0);
		giveRelicButton.onClick.AddListener(OnGiveRelicClick);
		giveRelicButton.gameObject.SetActive(false);
	}

	void Update() {
		bool canGive = GameLogic.gameStarted
			&& unit.getPlayerID() == (int)GameLogic.currentTurn
			&& unit.CanGiveRelic()
			&& unit.CanTradeRelic();
		giveRelicButton.gameObject.SetActive(canGive);
	}

	/// <summary>
	/// GameLogic checks the rest (the unit may still act and has not attacked) before highlighting
	/// the tiles a relic can be given to.
	/// </summary>
	void OnGiveRelicClick() {
		GameLogic.BeginGiveRelicInterface(unit);
	}
}
