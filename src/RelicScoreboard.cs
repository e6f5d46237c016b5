/*
 * Keeps a visible row of relic markers under the scoreboard object, one instance per relic, and
 * grows or shrinks it by creating and destroying markers. InitRelicSpots must run first, because
 * it creates the list that AddRelics and RemoveRelics use.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelicScoreboard : MonoBehaviour
{
    public GameObject scoreboard;
    List<GameObject> relicSpots;

    Player myPlayer;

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
        // Starts a fresh list and fills it with GameLogic.totalRelicsOnMap markers that are
        // visible from the start.
        relicSpots = new List<GameObject>();

        for (int i = 0; i < GameLogic.totalRelicsOnMap; i++)
        {
            var spot = Instantiate(Resources.Load<Transform>("Relics/RelicSpot"));
            GameObject RelicSpotObject = spot.gameObject;
            RelicSpotObject.transform.SetParent(this.scoreboard.transform);
            RelicSpotObject.SetActive(true);
            this.relicSpots.Add(RelicSpotObject);
        }
    }

    public void AddRelics(int numRelics)
    {
        // Each call creates numRelics new markers and appends them. The loop index only counts
        // iterations.
        int startIndex = relicSpots.Count;
        for (int i = startIndex; i < startIndex + numRelics; i++)
        {
            var spot = Instantiate(Resources.Load<Transform>("Relics/RelicSpot"));
            GameObject RelicSpotObject = spot.gameObject;
            RelicSpotObject.transform.SetParent(this.scoreboard.transform);
            RelicSpotObject.SetActive(true);
            this.relicSpots.Add(RelicSpotObject);
        }
    }

    public void RemoveRelics(int numRelics)
    {
        int startIndex = this.relicSpots.Count;
        // Destroys markers from the end. For example, with 6 markers, RemoveRelics(2) removes
        // indices 5 and 4 and leaves 4.
        for (int i = startIndex; i > (startIndex - numRelics); i--)
        {
            GameObject relicObject = relicSpots[i - 1];
            this.relicSpots.Remove(relicObject);
            Object.Destroy(relicObject);
        }
    }

}
