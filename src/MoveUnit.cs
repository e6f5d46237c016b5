/*
 * Objective met when a unit reaches the stored map position. When waitTillEnd is set,
 * markAsFinished later clears the wait and forces done to true, whatever the position.
 */
using UnityEngine;

public class MoveUnit : Objective
{
    private Vector2 pos;

    public MoveUnit(Vector2 pos, bool waitTillEnd)
    {
        this.pos = pos;
        this.waitTillEnd = waitTillEnd;

        done = false;
    }

    public bool checkPos (Vector2 pos) {
        if(this.pos == pos) {
            done = true;
        } else {
            done = false;
        }

        return done;
    }

    public void markAsFinished()
    {
        waitTillEnd = false;
        done = true;
    }
}
