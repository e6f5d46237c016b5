/*
 * Objective met when a click lands on one stored map position; each checkClick call sets done from
 * that click alone.
 */
using UnityEngine;

public class ClickTileOnPos : Objective
{
    private Vector2 pos;

    public ClickTileOnPos(Vector2 pos)
    {
        this.pos = pos;
        
        done = false;
    }

    public bool checkClick(Vector2 pos)
    {
        if(this.pos == pos) {
            done = true;
        } else {
            done = false;
        }

        return done;
    }
}
