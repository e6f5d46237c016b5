/*
 * Drives one unit's panel in the stats HUD. InitializeStats loads the headshot and creates one
 * health segment per HP and one relic icon per relic slot, each named from the caller's name
 * prefix. It also builds one relic bonus text per relic level from the unit data tree. AddHealth,
 * ReduceHealth, AddRelic and RemoveRelic later find those objects by name with GameObject.Find, so
 * the same prefix must be passed and must be unique in the scene. Panel clicks select the unit
 * through GameLogic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text.RegularExpressions;

public class UnitStatsSection : MonoBehaviour, IEventSystemHandler, IPointerClickHandler {
	public Unit myUnit;
	public Image MainPanel;
	public Image UnitHeadshot;
	public Image HealthPanel;
	public Image HealthValueBackground;
	public Text HealthLabel;
	public Image RelicsPanel;
	public Button RelicInfoButton;
	public Image RelicInfo;
	public Image ActivityPanel;
	public Text MovesCounter;
	public Text AttacksCounter;
	
	public Color currentColor;

	/// <summary>
	/// Update hides the relic info once the pointer's y drifts more than 30 pixels from this stored
	/// y, then stores the new y; with 100 stored and the pointer at 135, the info hides and 135 is
	/// stored.
	/// </summary>
	public Vector3 lastMouseCoordinate = Vector3.zero;

	private String state;

	/// <summary>
	/// One text per relic level, in level order, so index 0 holds the level-one bonus.
	/// </summary>
	private List<Text> relicBonuses;
	/// <summary>
	/// Lets OnClickRelicInfo reposition the info box only on its first opening.
	/// </summary>
	private bool relicInfoHasBeenViewed;

	/// <summary>
	/// Headshot color before any dimming, restored by RefreshHeadshot.
	/// </summary>
	private Color normalHeadshotColor;

	private int attacksRemaining;
	private int movesRemaining;
	
	/// <summary>
	/// Bonus lines for relic levels not reached use aqua; levels reached use hot pink.
	/// </summary>
	private Color activeAqua = new Color( (float)(96.0 / 255.0), (float)(241.0 / 255.0), (float)(187.0 / 255.0));
	private Color activeHotPink = new Color( (float)(245.0 / 255.0), 0, (float)(122.0 / 255.0));

	void Start () {
		this.currentColor = this.MainPanel.color;
		state = String.Empty;
	}

	void Update () {
		if (Math.Abs (Input.mousePosition.y - lastMouseCoordinate.y) > 30.0f) {
			RelicInfo.gameObject.SetActive(false);
			lastMouseCoordinate = Input.mousePosition;
		}
	}

	public void SetUnitHeadshot (String path) {
	}

	public void InitializeStats (Unit unit, string name){
		// myUnit is set first because InitializeHealth and InitializeRelicInfo read it, and
		// relicBonuses must exist before InitializeRelicInfo adds to it.
		myUnit = unit;
		string unitType = unit.getUnitType ();
		RelicInfo.gameObject.SetActive (false);
		this.relicBonuses = new List<Text> ();
		this.relicInfoHasBeenViewed = false;

		// The path is "Unit/Headshots/<type>_<faction>" in lower case, with "_hero" appended for
		// hero units.
		string spritePath = "Unit/Headshots/" + unitType.ToLower () + "_" + myUnit.getFaction ().ToLower ();

		if (myUnit.isHero()) {
			spritePath += "_hero";
		}

		Sprite headshotSprite = Resources.Load <Sprite> (spritePath);
		UnitHeadshot.sprite = headshotSprite;
		this.normalHeadshotColor = UnitHeadshot.color;

		// initialize the HP with background
		InitializeHealth (unit.getHP(), name);

		// initialize relic info panel
		InitializeRelicInfo ();
	}

	public void InitializeHealth(int hp, string name){
		// Segments are named prefix + "segment:" + index, so prefix "U1" with hp 3 gives
		// "U1segment:0" to "U1segment:2"; SetParent with false keeps the prefab's local layout
		// under the panel.
		for(int i = 0; i < hp; i++){
			GameObject healthObject = UnityEngine.Object.Instantiate (Resources.Load ("Unit/HealthSegment")) as GameObject;
			Button curHealthSegment = healthObject.GetComponent <Button> ();
			curHealthSegment.name = name + "segment:" + i.ToString ();
			curHealthSegment.gameObject.SetActive (true);
			healthObject.transform.SetParent (HealthPanel.transform, false);
		}

		UpdateHP (myUnit.getHP());

		// initialize relics segments
		for (int i = 0; i < myUnit.getMaxRelicCount (); i ++) {
			GameObject relicObject = UnityEngine.Object.Instantiate (Resources.Load ("Relics/relicPrefab")) as GameObject;
			Image curRelicIcon = relicObject.GetComponent <Image> ();
			curRelicIcon.name = name + "relic:" + i.ToString ();
			curRelicIcon.gameObject.SetActive (true);
			relicObject.transform.SetParent (RelicsPanel.transform, false);
		}
	}

	private void InitializeRelicInfo () {
		GameObject header = UnityEngine.Object.Instantiate (Resources.Load ("Unit/RelicInfoText")) as GameObject;
		header.transform.SetParent (RelicInfo.transform);
		header.GetComponent<Text> ().text = string.Empty;

		for (int i = 1; i <= myUnit.getMaxRelicCount(); i++) {
			GameObject relicText = UnityEngine.Object.Instantiate (Resources.Load ("Unit/RelicInfoText")) as GameObject;
			relicText.transform.SetParent (RelicInfo.transform);

			string unitName = myUnit.getUnitType ();
			string relicText_infoString = string.Empty;
			string stringKeyForRelicLevel = string.Empty;
		
			// Only levels 1 to 3 map to a key word, giving keys such as
			// "<UnitType>.relicBonus.two".
			switch (i) {
			case 1:
				stringKeyForRelicLevel = "one";
				break;
			case 2:
				stringKeyForRelicLevel = "two";
				break;
			case 3:
				stringKeyForRelicLevel = "three";
				break;
			default:
				break;
			}
		
			SimpleDataTree tree = new SimpleDataTree ("unitData", "RawData/UnitData", false);
			string unitKeyString = unitName + ".relicBonus." + stringKeyForRelicLevel;

			List<string> attributeStrings = tree.getKeySet (unitKeyString);
			for (int attributeIndex = 0; attributeIndex < attributeStrings.Count; attributeIndex++) {
				string attributeString = attributeStrings [attributeIndex];

				// Only display HP for hitter level 2 relic bonus
				if (attributeString == "hp" && !(unitName == "Hitter" && i == 2)) continue;

				// cut the stirng by WORD - capitalization
				string word = Regex.Replace(attributeString, @"(\B[A-Z])", " $1");
				// capitalize the beginning character, since the RegEx replace method messed it up
				word = Char.ToUpper(word[0]) + word.Substring(1);

				// The regex puts a space before each capital inside a word, so "attackRange"
				// becomes "Attack Range" and the line reads "Attack Range: <value>" ending in a
				// newline.
				relicText_infoString += word + ": " + tree.getString(unitKeyString + "." + attributeString) + '\n';
			}

			relicText.GetComponent<Text> ().text = relicText_infoString;
			relicBonuses.Add(relicText.GetComponent<Text> ());
		}
	}

	public void OnHover(){
		GameWorld.ShowUnitSpotlight (myUnit);
	}

	public void OnExitHover(){
		GameWorld.HideUnitSpotlight (myUnit);
	}

	private void UpdateHP(int value){
		this.HealthLabel.text = value.ToString();
	}

	/// <summary>
	/// Recolors segments start through end - 1 red and sets the label to end; AddHealth(2, 4,
	/// prefix) fills segments 2 and 3 and shows 4. Names not found are skipped.
	/// </summary>
	public void AddHealth (int start, int end, string name){
		for (int segmentIndex = start; segmentIndex < end; segmentIndex ++) {

			GameObject healthSegment = GameObject.Find (name + "segment:"+segmentIndex.ToString ());
			if(healthSegment != null) {
				Button healthSegmentButton = healthSegment.GetComponent<Button> ();
				if(healthSegmentButton != null) {
					healthSegmentButton.image.color = new Color(1.0f, 0.0f, 0.0f, 255f);
				}
			}
		}

		UpdateHP (end);
	}

	public void ReduceHealth (int start, int end, string name){
		// Counts down and clears segment index - 1 at each step, so ReduceHealth(4, 1, prefix)
		// makes segments 3, 2 and 1 transparent, leaves segment 0 and shows 1.
		for (int segmentIndex = start; segmentIndex > end; segmentIndex--) {
			GameObject healthSegment = GameObject.Find (name + "segment:"+(segmentIndex-1).ToString ());
			if(healthSegment != null) {
				Button healthSegmentButton = healthSegment.GetComponent<Button> ();
				if(healthSegmentButton != null) {
					healthSegmentButton.image.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
				}
			}
		}
		UpdateHP (end);
	}

	public void AddRelic (int start, int end, string name){
		// An end above the relic slot count returns before any icon changes.
		if (end > myUnit.getMaxRelicCount ())
			return;

		for (int relicSegmentIndex = start; relicSegmentIndex < end; relicSegmentIndex ++) {
			GameObject relicSegment = GameObject.Find (name + "relic:"+relicSegmentIndex.ToString ());
			if(relicSegment != null) {
				Image relicSegmentImage = relicSegment.GetComponent<Image> ();
				if(relicSegmentImage != null) {
					// Only alpha changes, so the icon keeps its prefab tint; each icon shown also
					// reveals the relic info button.
					relicSegmentImage.color = new Color(relicSegmentImage.color.r, relicSegmentImage.color.g, relicSegmentImage.color.b, 255.0f);
					DisplayRelicPanel ();
				}
			}
		}

		HighlightRelicBonus (end);
	}

	public void RemoveRelic (int start, int end, string name){
		if (end < 0)
			return;

		// Clears icons end through start - 1 from the top down, then recolors bonus lines from the
		// highest level down to level end + 1; with 3 slots, RemoveRelic(2, 0, prefix) clears
		// icons 1 and 0 and resets all three lines to aqua.
		for (int segmentIndex = start; segmentIndex > end; segmentIndex--) {
			GameObject healthSegment = GameObject.Find (name + "relic:"+(segmentIndex-1).ToString ());
			if(healthSegment != null) {
				Image healthSegmentImage = healthSegment.GetComponent<Image> ();
				if(healthSegmentImage != null) {
					healthSegmentImage.color = new Color(healthSegmentImage.color.r, healthSegmentImage.color.g, healthSegmentImage.color.b, 0.0f);
				}
			}
		}
		
		UnhighlightRelicBonus (end);
	}

	public void DisableSection () {
		// Dead headshots use "Unit/Headshots/<type>_dead", with no faction or hero suffix.
		Sprite headshotSprite = Resources.Load <Sprite> ("Unit/Headshots/" + this.myUnit.getUnitType ().ToLower() + "_dead");
		UnitHeadshot.sprite = headshotSprite;

		HideRelicsPanel ();
		this.HealthValueBackground.gameObject.SetActive (false);
	}

	public void DisplayRelicPanel () {
		this.RelicInfoButton.gameObject.SetActive (true);
	}

	public void HideRelicsPanel () {
		this.RelicInfoButton.gameObject.SetActive (false);
		this.RelicInfoButton.interactable = false;
	}

	public void OnClickRelicInfo () {
		if (!this.relicInfoHasBeenViewed) {
			RepositionRelicInfo();
		}

		this.RelicInfo.gameObject.SetActive (true);
		this.relicInfoHasBeenViewed = true;
	}

	public void ActivateSection(){
		MainPanel.color = new Color(54.0f / 255.0f, 117.0f / 255.0f, 204.0f / 255.0f, 255.0f);
		currentColor = MainPanel.color; // update the current color for highlight and unhighlight purposes
	}
	
	public void DeactivateSection(){
		MainPanel.color = Color.gray;
		currentColor = MainPanel.color; // update the current color for highlight and unhighlight purposes
	}

	/// <summary>
	/// Does not touch currentColor, so SetSectionUnhighlighted returns to the last color set by
	/// Start, ActivateSection or DeactivateSection.
	/// </summary>
	public void SetSectionHighlighted(){
		MainPanel.color = new Color(220.0f / 255.0f, 225.0f /255.0f, 229.0f / 255.0f, 255f);
    }
	
	public void SetSectionUnhighlighted(){
		this.MainPanel.color = currentColor;
	}

	public void UpdateHeadshot(String status) {
		// Each call multiplies the current RGB by 0.6, so the dimming compounds: two calls leave
		// 0.36 of the original. Alpha is set to 1, then halved to 0.5 for "inactive".
		this.UnitHeadshot.color = new Color(this.UnitHeadshot.color.r * 0.6f, this.UnitHeadshot.color.g * 0.6f, this.UnitHeadshot.color.b * 0.6f, 1f);

		if (status == "inactive") {
			this.UnitHeadshot.color = new Color(this.UnitHeadshot.color.r, this.UnitHeadshot.color.g, this.UnitHeadshot.color.b, this.UnitHeadshot.color.a * 0.5f);
		}
	}

	public void RefreshHeadshot () {
		this.UnitHeadshot.color = this.normalHeadshotColor;
	}

	public void RepositionRelicInfo () {
		Vector3 currentPosition = this.RelicInfo.transform.position;
		Rect relicInfoRect = this.RelicInfo.GetComponent<RectTransform>().rect;

		// If the box's lower edge falls below y = 0, the box moves up by the overflow plus 40; at
		// y 100 with height 160 the edge is at -60, and the box moves to y 200.
		float bottomMostY = currentPosition.y - relicInfoRect.height;

		if (bottomMostY < 0) {
			this.RelicInfo.transform.position = new Vector3(
				currentPosition.x,
				currentPosition.y + Math.Abs (bottomMostY) + 40.0f,
				currentPosition.z
				);
		}
	}

	private void HighlightRelicBonus (int totalRelics) {
		if (totalRelics > this.myUnit.getMaxRelicCount ()) {
			return;
		}

		for (int i = 0; i < totalRelics; i++ ) {
			Text bonus = this.relicBonuses[i];
			bonus.color = activeHotPink;
		}
	}

	private void UnhighlightRelicBonus (int totalRelics) {
		if (totalRelics < 0) {
			return;
		}

		// Walks down from the top level, so lines totalRelics through max - 1 turn aqua and lower
		// lines keep their color.
		for (int i = this.myUnit.getMaxRelicCount (); i > totalRelics; i-- ) {
			Text bonus = this.relicBonuses[i-1];
			bonus.color = activeAqua;
		}
	}
	
	private void RefreshMovesCounter() {
		// Moves and attacks both start from getActionPoint, then drop through the Decrement
		// methods.
		this.movesRemaining = this.myUnit.getActionPoint();
		this.MovesCounter.text = this.movesRemaining.ToString();
	}
	
	private void RefreshAttacksCounter() {
		this.attacksRemaining = this.myUnit.getActionPoint();
		this.AttacksCounter.text = this.attacksRemaining.ToString();
	}

	public void DecrementMovesCounter() {
		// No lower bound: each call lowers the count, even below zero.
		this.movesRemaining--;
		this.MovesCounter.text = this.movesRemaining.ToString();
	}

	public void DecrementAttacksCounter() {
		this.attacksRemaining--;
		this.AttacksCounter.text = this.attacksRemaining.ToString();
	}

	public void ShowActivityPanel() {
	}
	
	public void HideActivityPanel() {
		this.ActivityPanel.gameObject.SetActive(false);
	}

	public void OnPortraitClick() {
		Vector3 unitPos = myUnit.getWorldPos();
		MainCameraController.moveCameraTo(unitPos, true);
	}

	public void OnPointerClick(PointerEventData e) {
		// The click is ignored unless the unit is activated and not moving. The current tile is
		// set to the unit's tile before onSelectingUnit gets the key matching the button, and
		// other buttons do nothing.
		if (myUnit.isUnitActivated () && myUnit.currentState != Unit.STATE.MOVING) {
			// left click - select the unit
			if (e.button == PointerEventData.InputButton.Left) {
				GameLogic.updateCurrentTile (myUnit.getStandingTile ());
				GameLogic.onSelectingUnit (KeyCode.Mouse0);
			}
			// right click - select the unit and switch to action mode
			else if (e.button == PointerEventData.InputButton.Right) {
				GameLogic.updateCurrentTile (myUnit.getStandingTile ());
				GameLogic.onSelectingUnit (KeyCode.Mouse1);
			}
		} 
	}
}
