/*
 * Objective met when a double-clicked unit's name equals the target name; each checkTarget call
 * overwrites done, and the objective never waits till end.
 */
using UnityEngine;

public class DoubleClickOnTarget : Objective
{
    private string targetName;

    public DoubleClickOnTarget(string targetName)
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
