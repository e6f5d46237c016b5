/*
 * Flies a bomber's grenade along an arc to a target tile, then detonates it, dealing splash damage
 * through GameLogic and applying any hero passive effect. Init must run first to build the
 * explosion sprites and attach the halo; OnThrow then arms a throw. Update steps through three
 * phases using the throwing, readyToBlow and waitForEnd flags. Throwing moves the grenade until it
 * lands, readyToBlow waits out the fuse and explodes, and waitForEnd hides the explosion sprites
 * after waitTime. RemoveExplosions destroys the explosion objects Init created.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParabolicBehaviour : MonoBehaviour
{

    public float rotationSpeed;
    /// <summary>
    /// Per-frame spin applied in Update; OnThrow picks its sign from the throw direction.
    /// </summary>
    Vector3 rotatingAngle;

    Tile explodingTile;
    Unit bomber;

    public float height;
    Vector3 src;
    Vector3 dest;
    /// <summary>
    /// Base height of the arc; the sine term in Update is added to it.
    /// </summary>
    float originalY;

    float elapsedTime;
    float fuseElapsedTime;
    float waitElapsedTime;

    public bool throwing;
    public bool readyToBlow;
    public bool waitForEnd;
    public float fuseTime;
    public float waitTime;
    /// <summary>
    /// Scales both horizontal speed and arc frequency, and so sets the flight time worked out in
    /// Update.
    /// </summary>
    public float multiplier;

    public GameObject mainExplosion;
    /// <summary>
    /// Pool of 19 side explosions, one per tile in the splash, used from index 0 upward.
    /// </summary>
    public List<GameObject> sideExplosions;

    GameObject halo;

    // Use this for initialization
    void Start()
    {
        throwing = false;
        readyToBlow = false;
        elapsedTime = 0f;
        fuseElapsedTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {

        if (throwing == true)
        {
            //make the trail visible after it has spent x time after throwing
            if (transform.GetComponent<TrailRenderer>().enabled == false && elapsedTime > 0.1f)
            {
                transform.GetComponent<TrailRenderer>().enabled = true;
                halo.SetActive(true);
            }

            elapsedTime = elapsedTime + Time.deltaTime;

            float dx = dest.x - src.x;
            float dz = dest.z - src.z;

            transform.Rotate(rotatingAngle);

            // Horizontal speed is d/PI*multiplier per second, so after PI/multiplier seconds the
            // grenade has covered exactly dx and dz, which is also when sin(elapsed*multiplier)
            // returns to 0 after peaking at height. With multiplier 2 the flight takes about 1.57
            // s and peaks about 0.79 s in.
            transform.position = new Vector3(transform.position.x + (dx) * Time.deltaTime / Mathf.PI * multiplier, originalY + Mathf.Sin(elapsedTime * multiplier) * height, transform.position.z + (dz) * Time.deltaTime / Mathf.PI * multiplier);

            // The grenade lands at whichever comes first, within 0.5 units of dest or 1.8 s of
            // flight, and snaps to dest. A multiplier below about 1.75 makes the arc longer than
            // 1.8 s, so the time cap ends it early.
            if (Vector3.Distance(dest, transform.position) < 0.5f || elapsedTime >= 1.8f)
            {
                throwing = false;
                readyToBlow = true;
                transform.position = dest;

            }
        }

        if (readyToBlow == true)
        {
            fuseElapsedTime = fuseElapsedTime + Time.deltaTime;
            if (fuseElapsedTime > fuseTime)
            {
                readyToBlow = false;
                transform.GetComponent<TrailRenderer>().enabled = false;
                mainExplosion.SetActive(true);
                mainExplosion.transform.position = transform.position;
                mainExplosion.GetComponent<SpriteRenderer>().enabled = true;
                mainExplosion.GetComponent<Animator>().Play("MainExplosion");
                transform.GetComponent<SpriteRenderer>().enabled = false;
                halo.SetActive(false);
                // waitForEnd is set in this frame, so the wait timer starts counting later in this
                // same Update call.
                waitForEnd = true;

                // Each tile in range takes the next pooled side explosion in order, so
                // tilesInRange must hold at most the 19 pooled objects or the index runs past the
                // list.
                var tilesInRange = TileMap.GetTilesInRange(explodingTile, bomber.getSplashRange(), false);
                int i = 0;
                foreach (Tile explodeTile in tilesInRange)
                {
                    //Explosion animation
                    var pos = explodeTile.getWorldPos();
                    pos.y = transform.position.y;
                    sideExplosions[i].SetActive(true);
                    sideExplosions[i].transform.position = pos;
                    sideExplosions[i].GetComponent<SpriteRenderer>().enabled = true;
                    sideExplosions[i].GetComponent<Animator>().Play("SideExplosion");
                    ++i;
                }

                // Damage is resolved once, at detonation, for the target tile and the tiles in
                // range.
                GameLogic.MultiTargetAttack(explodingTile, tilesInRange, bomber);

                // SFX: Play attack SFX 
                SoundManager.playRandomAttackSFX("Bomber");

                // Only hero bombers get passive effects. The first chain covers fire, poison gas
                // and cover damage, the second relic shield, shockwave and vortex; getHeroPassive
                // returns one value, so at most one branch across both chains runs.
                if (bomber.isHero())
                {
                    if (bomber.getHeroPassive() == Unit.HERO_PASSIVE.P_BOMBER_MOLOTOV)
                    {
                        UnitAttackAnimationManager.DisplayFire(explodingTile, bomber.getSplashRange(), bomber.getPlayerID());
                    }
                    else if (bomber.getHeroPassive() == Unit.HERO_PASSIVE.P_BOMBER_POISON_GRENADE)
                    {
                        UnitAttackAnimationManager.DisplayPoisonGas(explodingTile, bomber.getSplashRange(), bomber.getPlayerID());
                    }
                    else if (bomber.getHeroPassive() == Unit.HERO_PASSIVE.P_BOMBER_AP_GRENADE)
                    {
                        //degrade cover
                        List<Tile> detonateRadius = TileMap.GetTilesInRange(explodingTile, bomber.getSplashRange(), true);
                        foreach (Tile detTile in detonateRadius)
                        {
                            // Only cover of type "Low" is degraded, and each degraded tile shows a
                            // protection-down tag.
                            if (detTile.hasCover() && detTile.getCover().getCovertype() == "Low")
                            {
                                detTile.getCover().degreadeCover();
                                CombatTextManager.displayNextProtDownTag(detTile.getWorldPos());

                            }
                        }
                    }

                    if (bomber.getHeroPassive() == Unit.HERO_PASSIVE.P_BOMBER_RELIC_SHIELD_GRENADE)
                    {
                        // The shield is added only when the target tile holds at least one relic.
                        if (explodingTile.numRelics() >= 1)
                        {
                            explodingTile.addRelicShield();
                        }
                    }
                    else if (bomber.getHeroPassive() == Unit.HERO_PASSIVE.P_BOMBER_SHOCKWAVE_GRENADE)
                    {
                        //Shockwave Grenade, just a Small scatter when activated
                        List<Tile> detonateRadius = TileMap.GetTilesInRange(explodingTile, bomber.getSplashRange(), true);
                        foreach (Tile detTile in detonateRadius)
                        {
                            // Each standing unit with HP above 0 scatters one relic; units at 0 HP
                            // or below are skipped.
                            if (detTile.isUnitStanding() && detTile.getUnit().getHP() > 0)
                            {
                                detTile.getUnit().scatterRelic(1);
                            }
                        }
                    }
                    else if (bomber.getHeroPassive() == Unit.HERO_PASSIVE.P_BOMBER_VORTEX_GRENADE && !explodingTile.hasCover())
                    {
                        // The vortex applies only to the target tile, and only when that tile has
                        // no cover.
                        explodingTile.applyVortex(1);
                    }
                }
            }
        }
        if (waitForEnd == true)
        {
            waitElapsedTime = waitElapsedTime + Time.deltaTime;
            if (waitElapsedTime > waitTime)
            {
                mainExplosion.GetComponent<SpriteRenderer>().enabled = false;

                waitForEnd = false;

                //Check the side Bombs

                foreach (GameObject side_bomb in sideExplosions)
                {
                    // Used side explosions form a prefix of the list because they are filled from
                    // index 0, so hiding stops at the first sprite already disabled.
                    if (side_bomb.GetComponent<SpriteRenderer>().enabled == true)
                    {
                        side_bomb.GetComponent<SpriteRenderer>().enabled = false;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                // Clearing the target ends this throw; the next OnThrow sets a new one.
                explodingTile = null;
            }

        }
    }

    public void Init(Unit bomber, GameObject halo)
    {
        this.bomber = bomber;
        this.halo = halo;
        // The grenade starts hidden on the bomber's tile and becomes visible only in OnThrow.
        this.transform.position = bomber.getStandingTile().getWorldPos();
        this.transform.name = bomber.getAssetName() + "Grenade";
        this.transform.GetComponent<SpriteRenderer>().enabled = false;
        
        //Initialize trail renderer
        this.transform.GetComponent<TrailRenderer>().material = new Material(Shader.Find("Particles/Additive"));
        this.transform.GetComponent<TrailRenderer>().enabled = false;

        //Explosion Animation
        mainExplosion = Instantiate(Resources.Load<Transform>("UI/MainBombExplosion")).gameObject;
        mainExplosion.name = bomber.getAssetName() + "MainExplosion";
        mainExplosion.transform.position = this.transform.position;
        // Animators are stopped and sprites hidden so the explosions stay invisible until
        // detonation plays them.
        mainExplosion.GetComponent<Animator>().Stop();
        mainExplosion.GetComponent<SpriteRenderer>().enabled = false;

        //Create 19 side explosion instances
        sideExplosions = new List<GameObject>(19);
        for (int i = 0; i < 19; ++i)
        {
            GameObject sideInst = Instantiate(Resources.Load<Transform>("UI/SideBombExplosion")).gameObject;
            sideInst.name = bomber.getAssetName() + "SideExplosion" + i;
            sideInst.transform.position = this.transform.position;
            sideInst.GetComponent<Animator>().Stop();
            sideInst.GetComponent<SpriteRenderer>().enabled = false;
            sideExplosions.Add(sideInst);
        }

        // Parenting the halo makes it follow the grenade; it stays inactive until the trail turns
        // on mid-flight.
        this.halo.transform.SetParent(this.transform);
        this.halo.transform.position = this.transform.position;
        halo.SetActive(false);
    }


    public void OnThrow(Vector3 src, Tile destTile)
    {
        Vector3 start = bomber.getWorldPos();
        Vector3 dest = destTile.getWorldPos();
        explodingTile = destTile;

        this.src = src;
        this.dest = dest;

        elapsedTime = 0;

        float dx = dest.x - src.x;
        float dz = dest.z - src.z;

        // Spin follows the horizontal direction: a target at lower x spins positive around z, any
        // other target spins negative.
        if (dx < 0)
        {
            rotatingAngle = new Vector3(0, 0, rotationSpeed);
        }
        else
        {
            rotatingAngle = new Vector3(0, 0, rotationSpeed * (-1));
        }
        
        //Raise the throw height
        originalY = start.y * 2;
        // Doubling the start height lifts the arc's base, so a start y of 0.5 gives 1.0, while a
        // start y of 0 gives no lift.
        start.y = originalY;
        src.y = originalY;
        dest.y = originalY;
        transform.position = start;
        this.transform.GetComponent<SpriteRenderer>().enabled = true;

        throwing = true;
        // Flags and timers are reset so the same grenade can be thrown again after a detonation,
        // and explosion objects from the last throw are deactivated.
        readyToBlow = false;
        fuseElapsedTime = 0f;
        waitElapsedTime = 0f;

        mainExplosion.SetActive(false);
        foreach (GameObject sideExp in sideExplosions)
        {
            sideExp.SetActive(false);
        }

        // The bomber is marked as having attacked as soon as the throw begins, before any damage
        // lands.
        bomber.setAttacked(true);

        bomber.playAttackAnimation(bomber.getStandingTile(), destTile);

    }

    public void RemoveExplosions()
    {
        // Destroys only the pooled explosion objects; the grenade and its child halo are left in
        // place.
        Destroy(mainExplosion);

        foreach (var side in sideExplosions)
        {
            Destroy(side);
        }

    }
}
