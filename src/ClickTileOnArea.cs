/*
 * Objective for clicking any tile inside an area kind. It holds no matching logic of its own, so
 * TutorialState tests the clicked position against that area's tile set and records the outcome
 * through setDone.
 */
using UnityEngine;

public class ClickTileOnArea : Objective
{
    public enum AREA_TYPE
    {
        MOVABLE_TILES,
        UNMOVABLE_TILES,
        ATTACKABLE_TILES,
        UNATTACKABLE_TILES,
        TRADEABLE_TILES,
        UNTRADABLE_TILES
    }

    private AREA_TYPE areaType;

    public ClickTileOnArea(AREA_TYPE type)
    {
        this.areaType = type;
        waitTillEnd = false;
        done = false;
    }

    public AREA_TYPE getType()
    {
        return areaType;
    }

    public void setDone(bool done)
    {
        this.done = done;
    }
}
