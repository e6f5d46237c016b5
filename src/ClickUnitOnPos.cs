/*
 * Objective met when the clicked position equals the stored map position; it never waits till end,
 * and checkPos overwrites done on every call.
 */
using UnityEngine;

public class ClickUnitOnPos : Objective
{
    private Vector2 mapPos;

    public ClickUnitOnPos(Vector2 mapPos)
    {
        this.mapPos = mapPos;
        waitTillEnd = false;
        done = false;
    }

    public bool checkPos (Vector2 pos) {
        if(mapPos == pos) {
            done = true;
        } else {
            done = false;
        }

        return done;
    }
}
