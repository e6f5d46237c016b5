using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using UnityEngine.UI;

/// <summary>
/// One side of the match: owns its squad, tracks whether it is this player's turn, and drives its
/// label, stats panel and relic counter.
/// </summary>
public class Player
{
    private int id;
    private Squad mySquad;
    public string factionName;
    private bool myTurn;

    /// <summary>
    /// Number of distinct units the player may act with in one turn; checked by canPerformAction
    /// and isPlayerDone.
    /// </summary>
    private int MAX_UNIT_CONTROL_PER_TRUN;
    public bool lost;
    public string winningUnitType;

    public GameObject PlayerLabel;
    public GameObject PlayerLabelBg;
    private List<GameObject> relicSpots;
    public GameObject RelicsHolderObject;

    public GameObject statsObject;
    public PlayerStatsPanel statsPanel;
    public Color FactionColor;

    public PlayerRelicHolder relicHolder;


    /// <summary>
    /// Constructor for Player class. Creates player with given id to be used in 
    /// multiple player games.
    /// </summary>
    /// <param name="id"> has to be 0 or 1 for a regular 2 players game</param>
    public Player(int id, int controlPerTurn, int squadSize)
    {
        this.id = id;
        this.MAX_UNIT_CONTROL_PER_TRUN = controlPerTurn;
        this.winningUnitType = string.Empty;
        this.lost = false;

        relicSpots = new List<GameObject>();
        mySquad = new Squad(squadSize);
    }


    #region UI updates


    /// <summary>
    /// initializes panel that collectively displays player stats
    /// </summary>
    public void initializeStatsPanel()
    {
        statsObject.SetActive(true);

    }

    /// <summary>
    /// setting up panel contents
    /// </summary>
    public void populateStatsPanel()
    {

        statsObject.SetActive(true);

        //updating stats panel's unit info
        Unit[] units = mySquad.getUnits();
        // Index i is passed so each unit binds to its own row of the stats panel.
        for (int i = 0; i < mySquad.getSquadSize(); i++)
        {
            units[i].initStats(i);
        }

    }

    /// <summary>
    /// updates player's label
    /// </summary>
    public void UpdateUI()
    {
        if (myTurn)
        {
            PlayerLabel.GetComponent<Image>().color = Color.white;
            PlayerLabelBg.gameObject.SetActive(true);
        }
        else
        {
            // Dims the label to grey for the idle player. Color takes 0..1 components, so the
            // alpha of 255 is clamped to fully opaque.
            PlayerLabel.GetComponent<Image>().color = new Color(135f / 255f, 135f / 255f, 135f / 255f, 255f);

            PlayerLabelBg.gameObject.SetActive(false);
        }

    }

    #endregion UI updates

    /// <summary>
    /// Update process for player.
    /// Update squads and its unit updates
    ///     -- buffer time and movement updates
    /// </summary>
    public void Update()
    {
        UpdateUI();
        mySquad.Update();

        // The label is refreshed before the squad update and, outside tutorial mode, again after
        // it.
        if (!GameLogic.tutorialMode)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Spawn a unit to the given location
    /// </summary>
    /// <param name="mapPos">Target tile position</param>
    public void spawnUnit(string assetName, string unitName, string type, string factionName, Vector2 mapPos)
    {
        mySquad.addUnit(assetName, unitName, type, factionName, (int)mapPos.x, (int)mapPos.y, id);
    }

    /// <summary>
    /// Spawn a hero unit to the given location
    /// </summary>
    /// <param name="mapPos">Target tile position</param>
    public void spawnHeroUnit(string assetName, string unitName, string heroName, string type, string passiveName, string factionName, Vector2 mapPos)
    {
        mySquad.addHeroUnit(assetName, unitName, type, heroName, passiveName, factionName, (int)mapPos.x, (int)mapPos.y, id);
    }

    /// <summary>
    /// spawns a positive modified unit
    /// </summary>
    /// <param name="assetName">asset file name</param>
    /// <param name="type">unit types (Bomber, Hitter, Gunner, Mechanic)</param>
    /// <param name="mapPos">spawn position on map</param>
    /// <param name="hp">the amount of hp, which should equal to the unit's default when sacrificed</param>
    public void spawnModifiedUnit(string assetName, string unitName, string type, string factionName, Vector2 mapPos, int hp)
    {
        mySquad.addModifiedUnit(assetName, unitName, type, factionName, (int)mapPos.x, (int)mapPos.y, id, hp);
    }

    /// <summary>
    /// removes a unit from the map
    /// </summary>
    /// <param name="name"></param>
    /// <returns>true if the removed unit was a hero; otherwise return false</returns>
    public bool removeSpawningUnit(string name)
    {
        bool isHero = mySquad.isUnitHero(name);
        mySquad.removeUnit(name);
        return isHero;
    }

    /// <summary>
    /// get player's id
    /// </summary>
    /// <returns></returns>
    public int getID()
    {
        return this.id;
    }

   


    /// <summary>
    /// Whether player can perform any actions on given unit
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public bool canPerformAction(Unit unit)
    {
        int unitActedPerformedCount = mySquad.getActionPerformedUnitCount();
        //enough units performed the action
        if (unitActedPerformedCount == this.MAX_UNIT_CONTROL_PER_TRUN)
        {
            if (unit.isUnitActivated() && unit.didPerformAction())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        //perform action as many as remaining slot 
        else if (unitActedPerformedCount < this.MAX_UNIT_CONTROL_PER_TRUN)
        {
            return true;
        }

        // Reached only if more units have acted than the cap allows.
        return false;
    }

    /// <summary>
    /// Passes move command to a unit
    /// along a path
    /// </summary>
    /// <param name="unit">Target unit</param>
    /// <param name="path">Path it moves along</param>
    public void moveUnitTo(Unit unit, List<Vector2> path)
    {
        unit.moveToTile(path); 
    }

    /// <summary>
    /// count the player's total relic count
    /// </summary>
    /// <returns>sum of each units' relic counts</returns>
    public int totalRelics()
    {
        return mySquad.countRelics();
    }

    /// <summary>
    /// enable player's turn and activate all units
    /// </summary>
    public void enableTurn()
    {
        myTurn = true;
        mySquad.activateSquad();
    }

    /// <summary>
    /// set player's turn to false. deactivate all units
    /// </summary>
    public void disableTurn()
    {
        myTurn = false;
        mySquad.deactivateSquad();
    }

    /// <summary>
    /// checks if given unit is in this player's squad or not
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public bool isThisYourSquadMember(Unit unit)
    {
        return this.mySquad.hasThisUnit(unit);
    }

    /// <summary>
    /// Check the lose condition; all units are dead or no unit left
    /// </summary>
    /// <returns></returns>
    public bool hasLost()
    {
        // Using <= 0 means an empty squad also counts as a loss.
        return (mySquad.getAliveUnitCount() <= 0);
    }

    /// <summary>
    /// check the end of player's turn
    /// 
    /// case I) player performed actions enough to fill the action slot
    /// e.g. performed 3 actions even there are 4 units alive
    /// -- since the player is given chance to perform the number of max its action chance
    /// 
    /// case II) player has no right to perform any more actions to the rest of alive units 
    /// e.g. There are 2 units left alive and performed all its actions
    /// </summary>
    /// <returns></returns>
    public bool isPlayerDone()
    {
        int aliveUnits = mySquad.getAliveUnitCount();
        int actionFinishedUnits = mySquad.getActionFinishedUnitCount();
        if (actionFinishedUnits >= this.MAX_UNIT_CONTROL_PER_TRUN)
        {
            return true;
        }
        else
        {
            if (aliveUnits < this.MAX_UNIT_CONTROL_PER_TRUN)
            {
                if (actionFinishedUnits >= aliveUnits)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

    }

    /// <summary>
    /// display 2D top view of the player's squad
    /// </summary>
    /// <param name="mode"></param>
    public void toggleTopViewMode(bool mode)
    {
        mySquad.toggleTopViewMode(mode);
    }


    /// <summary>
    /// sets faction color based on faction name
    /// </summary>
    public void SetFactionColor()
    {
        switch (factionName)
        {
            // Faction names must match exactly, including case; any other name falls back to gray.
            case "ConsumerCollective":
                {
                    this.FactionColor = Color.yellow;
                    break;
                }            
            case "Manufactory":
                {
                    this.FactionColor = Color.blue;
                    break;
                }
            case "InfluenceSyndicate":
                {
                    this.FactionColor = Color.red;
                    break;
                }
            case "KnowledgeCabal":
                {
                    this.FactionColor = Color.green;
                    break;
                }
            default:
                {
                    this.FactionColor = Color.gray;
                    break;
                }
        }
    }

    public Unit getUnitByName(string name)
    {
        return this.mySquad.getUnitByName(name);
    }


    public void deleteSquad()
    {
        mySquad.deleteAllUnits();
    }


    public void DisplayStatsPanel()
    {
        this.statsObject.SetActive(true);
    }

    public void ActivatePanel()
    {
        Unit[] units = mySquad.getUnits();

        foreach (Unit unit in units)
        {
            unit.unitStatsSection.ActivateSection();
            unit.unitStatsSection.ShowActivityPanel();
        }

        // The glow sprite is swapped only after the game has started; before that, only the unit
        // sections are toggled.
        if(GameLogic.gameStarted)
        {
            string labelPath = "UI/PlayerLabels/player" + (id + 1).ToString() + "_glow";
            Sprite playerLabel = Resources.Load<Sprite>(labelPath);
            PlayerLabel.GetComponent<Image>().sprite = playerLabel; 
        }



    }

    public void DeactivatePanel()
    {
        Unit[] units = mySquad.getUnits();
        foreach (Unit unit in units)
        {
            unit.unitStatsSection.DeactivateSection();
            unit.unitStatsSection.HideActivityPanel();
        }

        if (GameLogic.gameStarted)
        {
            string labelPath = "UI/PlayerLabels/player" + (id + 1).ToString() + "_noglow";

            Sprite playerLabel = Resources.Load<Sprite>(labelPath);
            PlayerLabel.GetComponent<Image>().sprite = playerLabel; 
        }
    }

    public void ActivateLabel()
    {
        string labelPath = "UI/PlayerLabels/player" + (id + 1).ToString() + "_glow";
        Sprite playerLabel = Resources.Load<Sprite>(labelPath);
        this.PlayerLabel.GetComponent<Image>().sprite = playerLabel;
    }


    /// <summary>
    /// Only living units get a refreshed headshot and are reset to active; dead units keep their
    /// current look.
    /// </summary>
    public void RefreshHeadshots()
    {
        Unit[] units = mySquad.getUnits();
        foreach (Unit unit in units)
        {
            if (!unit.isDead())
            {
                unit.RefreshHeadshot();
                unit.ResetAsActive();
            }
        }
    }


    public void UpdateCanGiveRelic()
    {
        foreach(Unit unit in mySquad.getUnits())
        {
            unit.UpdateCanGiveRelic();
        }
    }


    public void InitializeRelicSwapInterface()
    {
        foreach (Unit unit in mySquad.getUnits())
        {
            unit.InitializeRelicSwapInterface();
        }
    }



    /// <summary>
    /// Must run after SetFactionColor and after RelicsHolderObject is assigned, because the
    /// holder's spots read both right away.
    /// </summary>
    public void BuildRelicHolder()
    {
        this.relicHolder = new PlayerRelicHolder(this);
    }

    public void AddRelicsToHolder(int numRelics)
    {
        this.relicHolder.AddRelics(numRelics);
    }

    public void RemoveRelicsFromHolder(int numRelics)
    {
        this.relicHolder.RemoveRelics(numRelics);
    }

}
