/*
 * Camera steps that a tutorial state runs on start, in the order they were added. Each subclass
 * passes its stored destination, zoom level or angle to MainCameraController, always with the
 * second argument set to true.
 */
using UnityEngine;

public abstract class CameraAction{
    
    public abstract void run();
}

public class CameraMoveTo : CameraAction
{
    public Vector2 destination;

    public CameraMoveTo(Vector2 dest)
    {
        destination = dest;
    }

    public override void run()
    {
        MainCameraController.moveCameraTo(destination, true);
    }
}

public class CameraMoveToOnTarget : CameraMoveTo
{
    public string targetName;

    public CameraMoveToOnTarget(string targetName, Vector2 dest)
        : base(dest)
    {
        this.targetName = targetName;
 

        this.destination = dest;
    }

    /// <summary>
    /// The destination is worked out when the action runs, not when it is built: the named unit's
    /// standing tile gives the world position, and its x and z become the Vector2, replacing the
    /// constructor's dest.
    /// </summary>
    public override void run()
    {
        Vector3 worldPos = GameLogic.getUnitByName(targetName).getStandingTile().getWorldPos();
        destination = new Vector2(worldPos.x, worldPos.z);
        MainCameraController.moveCameraTo(destination, true);
   }
}



public class CameraZoomTo : CameraAction
{
    public float zoomLevel;

    public CameraZoomTo(float level)
    {
        zoomLevel = level;
    }

    public override void run()
    {
        MainCameraController.zoomCameraTo(zoomLevel, true);
    }
}

public class CameraRotateTo : CameraAction
{
    public float angle;

    public CameraRotateTo(float angle)
    {
        this.angle = angle;
    }

    public override void run()
    {
        MainCameraController.rotateCameraTo(angle, true);
    }
}
