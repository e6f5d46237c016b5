using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


/// <summary>
/// Fills the waiting room labels from the static GameLoad map and mode.
/// </summary>
public class NetworkWaitingRoom : MonoBehaviour
{
	//Access these variables by using public UI.Text MapNameLabel, and public UI.Image MapScreenshot
	public Text MapNameLabel;
	public Image MapScreenshot;
    public Text RelicAmountLabel;
    public Text RandomDamageEnabled;
	public Text UnitCount;
	// Use this for initialization
	void Start ()
	{
        // Start loads the info too, so the data shows even when OnClientGameData ran before this
        // scene existed.
        LoadGameInfo();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	//Call this when both players are in the waiting room, so the map/mode get set
	public void LoadGameInfo()
    {
        String mode = GameLoad.modeName;
        String map = GameLoad.mapName;


		Sprite Screenshot;
		// The preview texture is optional; with none found, the old sprite stays.
		Texture2D loadTexture = Resources.Load<Texture2D>("MapPreviews/" + map);
		if (loadTexture != null)
		{
			//Change the screenshot
			Screenshot = Sprite.Create(loadTexture, new Rect(0, 0, loadTexture.width, loadTexture.height), new Vector2(0.5f, 0.5f));
			MapScreenshot.sprite = Screenshot;
		}
		//Set the mapNameLabel
		MapNameLabel.text = map;
        //Read in the mode information (E.g. 3v3, 4v4)
        SimpleDataTree modeTree = new SimpleDataTree("modeTree", "Modes/BuiltInModes/" + mode, false);
        SimpleDataTree mapTree  = new SimpleDataTree("mapTree", "Maps/BuiltInMaps/" + map, false);


		String count = modeTree.getInt(mode + ".numUnitsPerTeam").ToString();
		// The same per-team unit count is shown for both sides, for example 3 gives "3v3".
		UnitCount.text = count + "v" + count;
        int numRelics = modeTree.getInt(mode + ".numRelics");
        int maxRelics = mapTree.getInt(map + ".totalRelicCount");
		// The label shows relics used by the mode over relics on the map, for example "3/5".
		RelicAmountLabel.text = numRelics.ToString() + "/" + maxRelics.ToString(); 
        bool randomDamageVals = modeTree.getBoolean(mode + ".randomDamageVals");
        RandomDamageEnabled.text = (randomDamageVals) ? "Enabled" : "Disabled";
	}
}
