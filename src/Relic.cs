/*
 * Represents a relic as a 3D model with a point light, plus a flat icon for the top-down camera,
 * and moves it between tiles. The constructor builds all three objects and matches their
 * visibility to MainCameraController's current mode. Afterwards, enable, disable and
 * toggleTopViewMode switch which of the model and icon is active. Movement takes two steps:
 * moveToTile sets the destination and can snap to a source tile, then updateMovement must be
 * called every frame to slide the model and icon until they arrive. A separate shield counter is
 * set by addShield and counted down by countDownShieldPoint.
 */
using UnityEngine;

using Debug = UnityEngine.Debug;

public class Relic
{
    protected GameObject relicAsset;

    private GameObject relicTopViewAsset;

    private GameObject lightObject;
    private Light relicBloomLight;

    private bool shielded;
    private int shieldPoint;

    private bool moving;
    private Tile destTile;
    private float speed;


    public Relic()
    {

    }


    /// <summary>
    /// Relic implements PowerUp mvp while displaying 3D asset and its 2d top view asset
    /// </summary>
    /// <param name="parent">Unit carrying a relic will be its partent</param>
    /// <param name="name">asset file path</param>
    /// <param name="mapSetName">name of the map (temple, green island, etc)</param>
    /// <param name="angle">angle of the object</param>
    public Relic(Transform parent, string name, string mapSetName, float angle)
    {
        this.moving = false;
        this.speed = 7.5f;
        this.destTile = null;
        // A shieldPoint of -1 together with shielded false means the relic has no shield.
        this.shieldPoint = -1;
        this.shielded = false;

        // The prefab is looked up first by map set and then by asset name, so both keys must exist
        // in AssetManager.mapAssetSet.
        var asset = AssetManager.mapAssetSet[mapSetName][name];
        relicAsset = GameObject.Instantiate(asset).gameObject;

        // The model is placed at its parent's position with its rotation reset, so the angle
        // applied below starts from zero.
        relicAsset.transform.parent = parent;
        relicAsset.transform.rotation = Quaternion.identity;
        relicAsset.transform.position = parent.position;


        //when angle of the object is > 360, it causes weird Local to World coordinate transform issues...
        Vector3 coordShift = relicAsset.transform.eulerAngles;
        float newShift = coordShift.y;
        newShift = angle;
        // Only one 360 is subtracted, so 450 becomes 90. The result replaces the y component and
        // is applied as a y-axis rotation.
        if (newShift > 360)
        {
            newShift -= 360;
        }
        coordShift.y = newShift;
        relicAsset.transform.Rotate(coordShift);


        //create a RelicAsset's light
        lightObject = new GameObject();
        lightObject.name = "RelicPointLight";
        lightObject.AddComponent<Light>();
        relicBloomLight = lightObject.GetComponent<Light>();
        relicBloomLight.transform.SetParent(relicAsset.transform);
        Vector3 position = relicAsset.transform.position;
        // The light sits one mesh-height above the relic, measured from the first MeshRenderer
        // found among its children.
        float height = relicAsset.GetComponentInChildren<MeshRenderer>().bounds.size.y;
        position.y += height;
        relicBloomLight.transform.position = position;

        relicBloomLight.color = Color.white;
        relicBloomLight.range = 10;
        relicBloomLight.intensity = 2;
        relicBloomLight.type = LightType.Point;


        //instantiates TopView asset
        var topAsset = Resources.Load<Transform>("UI/TopViewIcons/RelicTopViewIcon");
        // The icon is parented to the world transform rather than to the carrier, so it is
        // positioned by hand here and in the movement methods, always at height 2.
        this.relicTopViewAsset = GameObject.Instantiate(topAsset).gameObject;
        relicTopViewAsset.transform.SetParent(GameWorld.worldTransform);

        Vector3 iconPos = relicAsset.transform.position;
        iconPos.y = 2f;
        relicTopViewAsset.transform.position = iconPos;
        relicTopViewAsset.transform.localScale = new Vector3(3, 3, 1);

        this.toggleTopViewMode(MainCameraController.isTopViewMode());
    }

    /// <summary>
    /// returns relic asset
    /// </summary>
    /// <returns></returns>
    public GameObject getRelicAsset()
    {
        return relicAsset;
    }


    /// <summary>
    /// Moves relic toward its destination tile
    /// </summary>
    public void updateMovement()
    {
        if (moving)
        {
            // Moves toward the destination tile at speed units per second while keeping the
            // relic's current height. For example, at 7.5 and 60 fps each step is 0.125 units.
            Vector3 relicMovePos = destTile.getWorldPos();
            relicMovePos.y = this.relicAsset.transform.position.y;
            Vector3 newPos = Vector3.MoveTowards(relicAsset.transform.position, relicMovePos, Time.deltaTime * speed);
            this.relicAsset.transform.position = newPos;

            newPos.y = 2f;
            this.relicTopViewAsset.transform.position = newPos;

            //path ended OR close enough to the end tile
            if (Mathf.Abs(Vector3.Distance(relicMovePos, relicAsset.transform.position)) < 0.5f)
            {
                // Within 0.5 units the relic snaps onto the tile position and stops. Clearing
                // destTile means moveToTile must be called again before it moves.
                this.moving = false;
                this.relicAsset.transform.position = relicMovePos;
                this.destTile = null;
            }
        }
    }


    public void moveToTile(Tile srcTile, Tile destTile)
    {
        this.moving = true;
        this.destTile = destTile;


        // A null source tile skips the snap, so movement starts from wherever the relic already
        // is.
        if (srcTile != null)
        {
            Vector3 srcPos = srcTile.getWorldPos();
            srcPos.y = this.relicAsset.transform.position.y;
            this.relicAsset.transform.position = srcPos;

            srcPos.y = 2f;
            this.relicTopViewAsset.transform.position = srcPos;
        }
    }

    public void disable()
    {
        relicAsset.SetActive(false);
        relicTopViewAsset.SetActive(false);
    }

    public void enable()
    {
        // Shows only the view that matches the camera's current mode.
        if (MainCameraController.isTopViewMode())
        {
            relicAsset.SetActive(false);
            relicTopViewAsset.SetActive(true);
        }
        else
        {
            relicAsset.SetActive(true);
            relicTopViewAsset.SetActive(false);
        }
    }

    public void toggleTopViewMode(bool mode)
    {
        if (mode == true)
        {
            relicAsset.SetActive(!mode);
            relicTopViewAsset.SetActive(mode);
        }
        else
        {
            relicAsset.SetActive(!mode);
            relicTopViewAsset.SetActive(mode);
        }
    }

    public void addShield(int turn)
    {
        this.shieldPoint = turn;
        this.shielded = true;
    }

    /// <summary>
    /// relic shield decreases by 1 after a player's turn
    /// </summary>
    public void countDownShieldPoint()
    {
        // Example: addShield(2) sets 2. The next two countdowns leave 1 and then 0, both still
        // shielded, and the third reaches -1 and clears the shield. With addShield(0), the first
        // countdown clears it.
        if (this.shielded)
        {
            this.shieldPoint--;
            if (this.shieldPoint == -1)
            {
                this.shielded = false;
            }
        }
    }


    public bool isShielded()
    {
        return this.shielded;
    }

}
