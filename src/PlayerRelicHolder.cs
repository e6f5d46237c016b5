/*
 * Keeps a fixed row of relic markers for one player and shows or hides them to match a running
 * count. The constructor stores the player and calls InitRelicSpots. That method creates
 * GameLogic.totalRelicToWin hidden markers, tints them with the player's FactionColor and parents
 * them under the player's RelicsHolderObject. AddRelics and RemoveRelics then reveal or hide
 * markers at the end of the active run, using numActiveRelics as the shared cursor.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerRelicHolder : MonoBehaviour
{
    private Player myPlayer;
    private List<GameObject> relicSpots;

    /// <summary>
    /// Markers below this index are shown, so it is also the index of the next marker to reveal.
    /// </summary>
    private int numActiveRelics;

    public PlayerRelicHolder(Player player)
    {
        relicSpots = new List<GameObject>();
        this.myPlayer = player;

        InitRelicSpots();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitRelicSpots()
    {
        numActiveRelics = 0;
        for (int i = 0; i < GameLogic.totalRelicToWin; i++)
        {
            var spot = Instantiate(Resources.Load<Transform>("Relics/RelicSpot"));
            GameObject RelicSpotObject = spot.gameObject;

            RelicSpot relic = RelicSpotObject.GetComponent<RelicSpot>();
            relic.SetBgColor(myPlayer.FactionColor);

            RelicSpotObject.transform.SetParent(this.myPlayer.RelicsHolderObject.transform);
            RelicSpotObject.SetActive(false);

            this.relicSpots.Add(RelicSpotObject);
        }
    }

    /// <summary>
    /// Example: with 5 spots and 3 active, AddRelics(4) reveals indices 3 and 4, stops at the end
    /// of the list and leaves the count at 5.
    /// </summary>
    public void AddRelics(int numRelics)
    {
        int startIndex = numActiveRelics; ;
        for (int i = startIndex; i < startIndex + numRelics; i++)
        {
            if (i >= relicSpots.Count)
            {
                break;
            }


            GameObject relicObject = relicSpots[i];
            relicObject.SetActive(true);

            numActiveRelics++;
        }
    }

    /// <summary>
    /// Example: with 3 active, RemoveRelics(5) hides indices 2, 1 and 0 in that order and stops
    /// once it reaches zero.
    /// </summary>
    public void RemoveRelics(int numRelics)
    {
        int startIndex = this.numActiveRelics;
        for (int i = startIndex; i > startIndex - numRelics; i--)
        {
            if (i <= 0)
            {
                break;
            }

            GameObject relicObject = relicSpots[i - 1];
            relicObject.SetActive(false);

            numActiveRelics--;
        }
    }
}
