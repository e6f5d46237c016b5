/*
 * Shows a tooltip panel while the pointer is over a relic-count element. The tooltip lists the
 * stat bonuses that this relic count gives the unit type shown in another label. On enter, it
 * takes the count from the element's own GameObject name, looks up optional bonus keys in
 * AssetManager.unitData and writes a color-tagged, multi-line string. On exit, it only hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RelicDetailMouseOverBehavior : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject detailPanel;
    public Text relicCountLabel;
    public Text relicDetailLabel;
    public Text unitDetailUnitType;

    public void OnPointerEnter(PointerEventData eventData)
    {
        detailPanel.SetActive(true);

        // The count is the sixth character of this GameObject's name, so the element's name needs
        // a digit at that position. Only one character is read.
        string relicCount = base.transform.name[5].ToString();

        if (relicCount == "1")
        {
            relicCountLabel.text = relicCount + " Relic";
        }
        else
        {
            relicCountLabel.text = relicCount + " Relics";
        }

        // Any count other than "2" or "3" falls back to the "one" bonus set, although the headline
        // above keeps the raw character.
        string wordRelicCount = "one";
        if (relicCount == "1")
        {
            wordRelicCount = "one";
        }
        else if (relicCount == "2")
        {
            wordRelicCount = "two";
        }
        else if (relicCount == "3")
        {
            wordRelicCount = "three";
        }

        string unitType = unitDetailUnitType.text.ToLower();
        // Normalizes the displayed type to a capital first letter to match the key prefix; for
        // example, "GUNNER" becomes "Gunner". An empty label would throw on the index.
        unitType = unitType[0].ToString().ToUpper() + unitType.Substring(1);


        // Keys look like "Gunner.relicBonus.two.hp". Each bonus is added only when its key exists,
        // in a fixed order, so a count with no matching keys gives an empty label.
        string dataPath = unitType + ".relicBonus." + wordRelicCount + ".";
        string detailText = string.Empty;

        if (AssetManager.unitData.hasKey(dataPath + "hp"))
        {
            int value = AssetManager.unitData.getInt(dataPath + "hp");
            detailText = detailText + "HP: <color=green>+ " + value.ToString() + "</color>\n";
        }

        if (AssetManager.unitData.hasKey(dataPath + "movementRange"))
        {
            int value = AssetManager.unitData.getInt(dataPath + "movementRange");
            detailText = detailText + "Movement: <color=green>+ " + value.ToString() + "</color>\n";
        }

        if (AssetManager.unitData.hasKey(dataPath + "damage"))
        {
            int value = AssetManager.unitData.getInt(dataPath + "damage");
            detailText = detailText + "DMG: <color=red>+ " + value.ToString() + "</color>\n";
        }

        if (AssetManager.unitData.hasKey(dataPath + "splashDamage"))
        {
            int value = AssetManager.unitData.getInt(dataPath + "splashDamage");
            detailText = detailText + "Splash DMG: <color=red>+ " + value.ToString() + "</color>\n";
        }

        // Boolean bonuses print ENABLED in red or DISABLED in green. Numeric bonuses always print
        // with a "+" sign.
        if (AssetManager.unitData.hasKey(dataPath + "friendlyFire"))
        {
            bool value = AssetManager.unitData.getBoolean(dataPath + "friendlyFire");
            if (value)
            {
                detailText += "Friendly Fire: <color=red> ENABLED</color>\n";
            }
            else
            {
                detailText += "Friendly Fire: <color=green> DISABLED</color>\n";
            }
        }

        if (AssetManager.unitData.hasKey(dataPath + "actionPoint"))
        {
            int value = AssetManager.unitData.getInt(dataPath + "actionPoint");
            detailText = detailText + "Action Point: <color=green>+ " + value.ToString() + "</color>\n";
        }

        if (AssetManager.unitData.hasKey(dataPath + "armorPenetration"))
        {
            int value = AssetManager.unitData.getInt(dataPath + "armorPenetration");
            detailText = detailText + "Armor Pen: <color=red>+ " + value.ToString() + "</color>\n";
        }

        if (AssetManager.unitData.hasKey(dataPath + "attackRange"))
        {
            int value = AssetManager.unitData.getInt(dataPath + "attackRange");
            detailText = detailText + "Attack Range: <color=red>+ " + value.ToString() + "</color>\n";
        }

        if (AssetManager.unitData.hasKey(dataPath + "canAttackOverCover"))
        {
            bool value = AssetManager.unitData.getBoolean(dataPath + "canAttackOverCover");
            if (value)
            {
                detailText += "Attck Over Cover: <color=red> ENABLED</color>\n";
            }
            else
            {
                detailText += "Attck Over Cover: <color=green> DISABLED</color>\n";
            }
        }


        this.relicDetailLabel.text = detailText;
    }



    /// <summary>
    /// The label text is left in place, and the next pointer enter rebuilds it.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        detailPanel.SetActive(false);
    }
}
