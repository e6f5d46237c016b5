using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// unitSections is reset in Start, so anything added before Start runs is lost.
/// </summary>
public class PlayerStatsPanel : MonoBehaviour {

    public Image MainPanel;
    public Image ContentPanel;

    public List<UnitStatsSection> unitSections; 

	// Use this for initialization
	void Start () {
        unitSections = new List<UnitStatsSection>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ActivatePanel()
    {
    }

    public void DeactivatePanel()
    {
    }
}
