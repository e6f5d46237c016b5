/*
 * Floating notice shown when a unit picks up relics. It states how many were gained, lists the
 * bonuses for that count and unit type, then drifts upward and hides itself. DisplayRelicPickUp
 * positions the tag, resets the timer and builds the text from AssetManager.unitData. Update,
 * which Unity runs each frame while the object is active, moves RootPanel and deactivates the
 * object once duration has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelicDetailTag : MonoBehaviour
{
    public Text RelicCountText;
    public Text RelicDetailText;
    public GameObject RootPanel;

    /// <summary>
    /// Set by DisplayRelicPickUp and cleared by Update when the timer runs out. Update does nothing
    /// while it is false.
    /// </summary>
    bool displaying;
    public float speed;

    float totalElapsedTime;
    public float duration;




    // Update is called once per frame
    void Update()
    {
        if (this.displaying)
        {
            totalElapsedTime += Time.deltaTime;


            float delta = Time.deltaTime;
            Vector3 pos = RootPanel.transform.position;
            // Rises by speed world units per second. For example, speed 2 over a duration of 1.5
            // lifts the panel about 3 units.
            pos.y += delta * speed;
            RootPanel.transform.position = pos;

            // The comparison is strict, so the tag lasts slightly longer than duration.
            // Deactivating the GameObject also stops further Update calls.
            if (this.totalElapsedTime > this.duration)
            {
                displaying = false;
                this.gameObject.SetActive(false);
            }
        }


    }

    public void DisplayRelicPickUp(Vector3 worldPos, int relicCount, string unitType)
    {
        // A relicCount of 1 gives "+ 1 Relic"; any other value, including 0, uses the plural.
        string relicCountText = "+ " + relicCount.ToString();
        if (relicCount == 1)
        {
            relicCountText += " Relic";
        }
        else
        {
            relicCountText += " Relics";
        }

        this.RelicCountText.text = relicCountText;



        // The tag keeps the given x and z but takes a fixed height of -1. Its RootPanel is then
        // shifted 7 units along x from there.
        worldPos.y = -1;
        this.transform.position = worldPos;

        Vector3 pos = this.transform.position;
        pos.x += 7;
        RootPanel.transform.position = pos;

        // The timer resets on every call, so a new pickup restarts the full display time even
        // while a notice is already showing.
        this.displaying = true;
        this.gameObject.SetActive(true);
        this.totalElapsedTime = 0;

        // Counts other than 2 or 3, such as 0 or 4, use the "one" bonus set, while the headline
        // still shows the real number.
        string wordRelicCount = "one";
        if (relicCount == 1)
        {
            wordRelicCount = "one";
        }
        else if (relicCount == 2)
        {
            wordRelicCount = "two";
        }
        else if (relicCount == 3)
        {
            wordRelicCount = "three";
        }

        // Unlike the hover tooltip, this method does not capitalize unitType, so callers must pass
        // the exact key prefix, such as "Hitter".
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

        // Bonus lines follow the same fixed order and colors as the hover tooltip. With no
        // matching keys, the detail text is empty.
        this.RelicDetailText.text = detailText;
    }
}
