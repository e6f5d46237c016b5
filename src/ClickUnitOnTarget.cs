/*
 * Objective met when the clicked unit's name equals the target name; checkTarget sets done only
 * from the latest click, and waitTillEnd stays false.
 */
using UnityEngine;

public class ClickUnitOnTarget : Objective
{
    private string targetName;

    public ClickUnitOnTarget(string targetName)
    {
        this.targetName = targetName;
        waitTillEnd = false;
        done = false;
    }

    public bool checkTarget(string name)
    {
        if(targetName == name) {
            done = true;
        } else {
            done = false;
        }

        return done;
    }
}
