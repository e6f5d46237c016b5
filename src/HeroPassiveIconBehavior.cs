using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class HeroPassiveIconBehavior : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler {
	public int buttonId; // RANGE 0~3
	public static string viewingFactionName; // it is the faction header of current unit detail panel
	public static string viewingUnitType = null;
	public static int selectedButtonId; // we don't want two border displayed at the same time

	public Text passiveDescription;
	public Text passiveName;
	public GameObject passiveDetailPanel;

	public GameObject borderLine; // call by member only at start(), for reference
	public static Dictionary<int, GameObject> borderSiblings; // borderline of sibling buttons, GameObject + active + GetComponent()

	private void Start()
	{
		// Every icon's Start resets the shared selection, so no border starts highlighted.
		selectedButtonId = -1;
		
		if (borderSiblings == null)
		{
			borderSiblings = new Dictionary<int, GameObject>();
		}
		
		// All icons share one static map keyed by buttonId; a repeated id keeps the first
		// registered border.
		if (!borderSiblings.ContainsKey(buttonId))
		{
			borderSiblings.Add(buttonId, borderLine);
		}
	}

	void OnDestroy()
	{
		// Destroying any one icon drops the whole shared map, so the surviving siblings are no
		// longer reachable by id until Start runs again.
		if (borderSiblings != null)
		{
			borderSiblings = null;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		string name = transform.name;

		// The passive keys are looked up by position, so buttonId must be below the number of
		// passives this unit type lists, or the index throws.
		List<string> passiveList = AssetManager.factionData.getKeySet(viewingFactionName + "." + viewingUnitType + ".passives");
		string passiveKey = passiveList[buttonId];

		string passiveDesc = AssetManager.factionData.getString(viewingFactionName + "." + viewingUnitType + ".passives." + passiveKey + ".description");

		passiveDetailPanel.SetActive(true);
		passiveDescription.text = passiveDesc;
		// Underscores in the key are shown as spaces, e.g. "Double_Tap" shows as "[Double Tap]".
		passiveName.text = "[" + (passiveKey.Replace("_", " ")) + "]";
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// set sibling's border line gray if there is one already shown
		if (selectedButtonId != -1)
		{
			// Only one border is highlighted at a time; the previous selection is greyed before
			// this one takes over.
			borderSiblings[selectedButtonId].GetComponent<Image>().color = Color.gray;
		}
		
		// set border whiteish pink if actually clicked
		selectedButtonId = buttonId;
		borderLine.GetComponent<Image>().color = new Color(0.9607843f, 0, 0.47843137f);
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		passiveDetailPanel.SetActive(false);
		passiveName.text = string.Empty;
		passiveDescription.text = string.Empty;
	}

	public static void OnUnitDetailPanelOpen(string unitType, string factionName)
	{
		viewingUnitType = unitType;
		viewingFactionName = factionName;
		
		// Opening the panel clears the selection and paints every registered border white.
		selectedButtonId = -1;
		if (borderSiblings != null)
		{
			foreach (GameObject border in borderSiblings.Values)
			{
				border.GetComponent<Image>().color = Color.white;
			}
		}
	}

	public static void OnUnitDetailPanelClose()
	{
		viewingUnitType = string.Empty;
		viewingFactionName = string.Empty;
	}
}
