/*
 * Objective met when the UI element with the stored name is clicked; checkUIClick replaces done
 * with the latest comparison, so a wrong click clears it.
 */
using UnityEngine;

public class ClickUI : Objective
{
    private string uiName;

    public ClickUI(string uiName)
    {
        this.uiName = uiName;

        done = false;
    }

    public bool checkUIClick(string clickedUIName)
    {
        if (uiName == clickedUIName) {
            done = true;
        }
        else {
            done = false;
        }

        return done;
    }
}
