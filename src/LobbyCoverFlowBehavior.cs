using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.UI;

public class LobbyCoverFlowBehavior : MonoBehaviour {
	private TextAsset[] mapFiles; // files of built-in maps
	private Dictionary<string, SimpleDataTree> mapDataFiles; // maps of built-in map file

	private List<string> mapFileNames;

	private TextAsset[] modeFiles; // files of built-in modes
	private Dictionary<string, SimpleDataTree> modeDataFiles; // maps of built-in mode file

	private List<string> modeFileNames;

	public GameObject MapFlowObject; // it will be GameObject holding all instantiated flows
	public List<GameObject> images; // holding instantiated mapimage flows (much like texture)

	private int curViewingMapIndex; // indicing which of the "side portrait" image is on focused

	private int targetIndex; // indicing which of the "side portrait" image is to be focused (stop when these two become the same)
	private bool flowing; // true if images are till flowing
	private float xMainOffset = 400f; // offset to flow in x axis when image scale is 1
	private float xSubOffset = 270f; // offset to flow in x axis when image scale is half
	private float y; // image y axis coordinates
	private float xDuration = 0.15f; // duration comparable with totalElapsedTime
	private float totalElapsedTime; // time passed from the beginning of flowing

	public Text mapNameLabel; // on the top of MapNamePanel on the top

	public GameObject MapNamePanel; // panel on top, showing map name and etc
	public GameObject LeftSidePlayerPanel; // squad size indicator, will be activated for all (2 * numPlayer) number depending on squad size
	public GameObject RightSidePlayerPanel; // squad size indicator, will be activated for all (2 * numPlayer) number depending on squad size
	public GameObject RelicPanel; // to check whether this map has relics
	public Text RelicMouseOverLabel; // Label showing relic descriptions, triggering mouse over event

	public GameObject RandomDamageIcon; // in mode panel, there will be damage random giving component
	public Text squadSizeLabel; // in mode panel, showing how many units will be there per squad
	public Text RandomDamageLabel; // in mode panel, label showing whether damage is defined is signiture damage
	public Text RelicsLabel; // in mode panel, relic counts, does not show if no relic in map

	private string selectedMapName; // to be called when start button pressed
	private string selectedModeName; // to be passed on callback, to gameload

	// Use this for initialization
	void Awake () {
		// for map preview loading
		mapFiles = Resources.LoadAll<TextAsset>("Maps/BuiltInMaps");
		mapDataFiles = new Dictionary<string, SimpleDataTree>();
		// for mode details
		modeFiles = Resources.LoadAll<TextAsset>("Modes/BuiltInModes");
		modeDataFiles = new Dictionary<string, SimpleDataTree>();
		
		// load map data files
		mapFileNames = new List<string>();
		foreach (TextAsset mapFile in mapFiles)
		{
			string name = mapFile.name;
			mapFileNames.Add(name);
			// Map data is keyed by the asset name, so two map files with the same name make Add
			// throw.
			mapDataFiles.Add(name, new SimpleDataTree(name, "Maps/BuiltInMaps/" + name, false));
		}
		
		// load mode data files
		modeFileNames = new List<string>();
		foreach (TextAsset modeFile in modeFiles)
		{
			string name = modeFile.name;
			modeFileNames.Add(name);
			modeDataFiles.Add(name, new SimpleDataTree(name, "Modes/BuiltInModes/" + name, false));
		}
		
		// register images (indigation file of images, not texture asset but image objects) in flow object
		// define initial location for them on flow
		for (int mapIndex = 0, numMaps = mapFiles.Length; mapIndex < numMaps; ++mapIndex)
		{
			GameObject imageFlow = Instantiate(Resources.Load<Transform>("UI/Lobby/MainImagePanel").gameObject);
			imageFlow.name = mapFileNames[mapIndex] + "Image";
			
			imageFlow.transform.SetParent(MapFlowObject.transform);
			imageFlow.transform.position = MapFlowObject.transform.position;
			// Every image shares the parent's y; the last image's y is kept for all later layout.
			y = imageFlow.transform.position.y;
			
			images.Add(imageFlow);
			
			//find images from resources folder
			Texture2D mapPreviewTexture = Resources.Load("MapPreviews/" + mapFileNames[mapIndex]) as Texture2D;
			if (mapPreviewTexture == null)
			{
			}
			else
			{
				//to substitute images, texture needs conversion first to sprite images
				Sprite mapPreviewImage = Sprite.Create(mapPreviewTexture, new Rect(0, 0, mapPreviewTexture.width, mapPreviewTexture.height), new Vector2(0.5f, 0.5f));
				GameObject mapimage = imageFlow.transform.FindChild("MapImage").gameObject;
				mapimage.GetComponent<Image>().sprite = mapPreviewImage;
			}
			
			// in initially, first image should be the sole map image to be shown on focus
			if (mapIndex == 0)
			{
				// Layout: the focused image sits at x 0 at full scale, its neighbour at
				// xMainOffset at half scale, and each further image xSubOffset beyond; e.g. index
				// 3 sits at 2*270+400 = 940.
				imageFlow.transform.position = new Vector3 (0, y, 0);
			}
			// next one should be shown on the right side
			else if (mapIndex == 1)
			{
				imageFlow.transform.position = new Vector3 (xMainOffset, y, 0);
				imageFlow.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			}
			// rests don't matter - they'll be far away from view-things
			else
			{
				imageFlow.transform.localScale = new Vector3(0.5f, 0.5f, 1);
				imageFlow.transform.position = new Vector3 ((mapIndex - 1) * xSubOffset + xMainOffset, y, 0);
			}
		}
		
		// Assumes at least one map file; with none, mapFiles[0] throws.
		mapNameLabel.text = mapFiles[0].name.ToUpper();
		
		// pre-defined modename and map name for initial display
		selectedMapName = mapFileNames[targetIndex];
		// The mode key is the map name with its spaces removed plus ".mode", e.g. "Red Sands"
		// reads "RedSands.mode".
		selectedModeName = mapDataFiles[selectedMapName].getString(selectedMapName.Replace(" ", string.Empty) + ".mode");
		UpdateModeDisplay();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// during flow corousel animation
		if (flowing)
		{
			// if target index is same to current index any more, end animation and call it done
			if (targetIndex == curViewingMapIndex)
			{
				// Once the index reaches the target, every image snaps to its exact slot to clear
				// the drift left by frame-based steps.
				flowing = false;
				totalElapsedTime = 0f;
				
				// stabilize map images
				int mapIndex = 0;
				foreach (GameObject image in images)
				{
					if (mapIndex == curViewingMapIndex)
					{
						image.transform.position = new Vector3 (0, y, 0);
						image.transform.localScale = new Vector3 (1f, 1f, 1f);
					}
					else if (Mathf.Abs(mapIndex - curViewingMapIndex) == 1)
					{
						if (mapIndex < curViewingMapIndex)
						{
							image.transform.position = new Vector3 (0 - xMainOffset, y, 0);
							image.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
						}
						else if (mapIndex > curViewingMapIndex)
						{
							image.transform.position = new Vector3 (0 + xMainOffset, y, 0);
							image.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
						}
					}
					else 	if (mapIndex < curViewingMapIndex)
					{
						image.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
						// Images further left are spaced by xSubOffset; e.g. two left of focus
						// sits at -400 - 270 = -670.
						image.transform.position =
							new Vector3 (0 - xMainOffset + (mapIndex - curViewingMapIndex + 1) * xSubOffset, y, 0);
					}
					else if (mapIndex > curViewingMapIndex)
					{
						
						image.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
						image.transform.position =
							new Vector3 (0 + xMainOffset + (mapIndex - curViewingMapIndex - 1) * xSubOffset, y, 0);
					}
					++mapIndex;
				}
				
				mapNameLabel.text = mapFiles[curViewingMapIndex].name.ToUpper();
			}
			// otherwise, animate right/left transition
			else
			{
				float deltaTime = Time.deltaTime;
				totalElapsedTime += deltaTime;
				float distance = Mathf.Abs(targetIndex - curViewingMapIndex);
				int imageIndex = 0;
				// The sign of z gives the direction: negative moves toward lower indices and
				// slides images right.
				float z = targetIndex - curViewingMapIndex;
				float numScaledImage = 0;
				int i;
				
				// decide which image index to be scaled up or down
				if (z < 0)
				{
					i = curViewingMapIndex - 1;
					numScaledImage = -1;
				}
				else
				{
					i = curViewingMapIndex + 1;
					numScaledImage = 1;
				}
				
				// if time beyond transition state, fix transition animation
				int numImage = 0;
				// Each step of xDuration advances the index by one; leftover time carries over
				// only when more steps remain.
				if (totalElapsedTime >= xDuration)
				{
					if (z < 0)
					{
						curViewingMapIndex--;
					}
					else
					{
						curViewingMapIndex++;
					}
					if (curViewingMapIndex != targetIndex)
					{
						totalElapsedTime -= xDuration;
					}
					// The frame's delta is shortened by any overshoot so the final step does not
					// move past its slot.
					deltaTime -= (totalElapsedTime - xDuration);
				}
				
				// animate sliding each of the maps
				foreach (GameObject image in images)
				{
					// map image at left or right side of the view, which will be scaled up or down
					if (numImage == i)
					{
						// each flow image moves to left, and shrinks
						float sh = z * -1.0f * deltaTime / xDuration * xMainOffset;
						Vector3 temp = image.transform.position;
						temp.x = temp.x + sh;
						image.transform.position = temp;
						
						// each flow image zoom in
						Vector3 tempScale = image.transform.localScale;
						float shScale = deltaTime / xDuration * 0.5f;
						tempScale.x += shScale;
						tempScale.y += shScale;
						image.transform.localScale = tempScale;
					}
					// map image at left or right - scale down, current image
					else if (numImage == curViewingMapIndex)
					{
						float sh = z * -1.0f * deltaTime / xDuration * xMainOffset;
						Vector3 temp = image.transform.position;
						temp.x = temp.x + sh;
						image.transform.position = temp;
						
						// each flow image zoom out
						Vector3 tempScale = image.transform.localScale;
						// The outgoing image shrinks by 0.5 over one step, ending at half scale.
						float shScale = deltaTime / xDuration * -0.5f;
						tempScale.x += shScale;
						tempScale.y += shScale;
						image.transform.localScale = tempScale;
					}
					// basic transition
					else
					{
						// each flow image moves to left, and shrinks
						float sh = z * -1.0f * deltaTime / xDuration * xSubOffset;
						Vector3 temp = image.transform.position;
						temp.x = temp.x + sh;
						image.transform.position = temp;
					}
					
					++numImage;
				}
			}
		}
	}
	
	/***********************************
	 * BUTTON HANDLERS
	 ***********************************/
	public void OnLeftButtonClick () {
		if (!flowing) {
			// if animation reached the end of image
			if (curViewingMapIndex == 0)
			{
				targetIndex = 0;
			}
			// otherwise, do animation and let it load
			else
			{
				// The target moves one step and is clamped to 0; the selected map and mode panel
				// update at once, before the animation ends.
				targetIndex--;
				if (targetIndex < 0)
				{
					targetIndex = 0;
				}
				
				flowing = true;
				
				// also change saved variable, this will be used in lobby controller to load game
				selectedMapName = mapFileNames[targetIndex];
				selectedModeName = mapDataFiles[selectedMapName].getString(selectedMapName.Replace(" ", string.Empty) + ".mode");
				UpdateModeDisplay();
			}
		}
	}
	
	public void OnRightButtonClick () {
		if (!flowing) {
			// if animation reached the end of image
			if (curViewingMapIndex == images.Count)
			{
				targetIndex = images.Count;
			}
			// otherwise, do animation and let it load
			else
			{
				// Clamped to the last image so targetIndex never exceeds images.Count - 1.
				targetIndex++;
				if (targetIndex >= images.Count)
				{
					targetIndex = images.Count - 1;
				}
				
				flowing = true;
				
				// also change saved variable, this will be used in lobby controller to load game
				selectedMapName = mapFileNames[targetIndex];
				selectedModeName = mapDataFiles[selectedMapName].getString(selectedMapName.Replace(" ", string.Empty) + ".mode");
				UpdateModeDisplay();
			}
		}
	}
	
	// update mode panel
	private void UpdateModeDisplay() {
		// update squad size
		ChangeSquadSizeDispaly(GetSquadSize());
		
		// check if has relic and update number
		if (isRelicEnabled())
		{	
			ChangeRelicCount(GetRelicSize());
		}
		// if not relic exists in map, leave those information blank
		else
		{
			RelicsLabel.text = string.Empty;
		}
		
		// changing signature damage display
		ChangeRandDmgValue();
	}
	
	// get squad size (numUnitsPerTeam in modeFiles)
	private int GetSquadSize() {
		// call current displaying map data to get from mode map
		string mapName = mapFileNames[targetIndex];
		string modeName = mapDataFiles[mapName].getString(mapName.Replace(" ", string.Empty) + ".mode");
		
		// get squad size from mode map
		int squadSize = modeDataFiles[modeName].getInt(modeName + ".numUnitsPerTeam");
		
		return squadSize;
	}
	
	// change squad size images in each player panel
	private void ChangeSquadSizeDispaly(int squadSize) {
		// make only as many players showing as the squad size value
		int i = 6; // default 6 squad soldiers can be created
		foreach (Transform child in LeftSidePlayerPanel.transform)
		{
			if (i <= squadSize)
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
			--i;
		}
		
		i = 6;
		foreach (Transform child in RightSidePlayerPanel.transform)
		{
			if (i <= squadSize)
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
			--i;
		}
		
		// text display should change also
		squadSizeLabel.text =
			squadSize.ToString() + "V" + squadSize.ToString();
	}
	
	// get relic enable information
	private bool isRelicEnabled() {
		string mapName = mapFileNames[targetIndex];
		string modeName = mapDataFiles[mapName].getString(mapName.Replace(" ", string.Empty) + ".mode");
		bool relics = modeDataFiles[modeName].getBoolean(modeName + ".relicsEnabled");
		
		return relics;
	}
	
	// get relic count from mode
	private int GetRelicSize() {
		string mapName = mapFileNames[targetIndex];
		string modeName = mapDataFiles[mapName].getString(mapName.Replace(" ", string.Empty) + ".mode");
		int numRelics = modeDataFiles[modeName].getInt(modeName + ".numRelics");
		
		return numRelics;
	}
	
	// change relic count label
	private void ChangeRelicCount(int numRelics) {
		string mapName = mapFileNames[targetIndex];
		// The total uses the map name with its spaces kept, unlike the mode lookup.
		int totalRelics = mapDataFiles[mapName].getInt(mapName + ".totalRelicCount");
		RelicsLabel.text = numRelics.ToString() + "/" + totalRelics.ToString() + " to win";
	}
	
	// change signature damage label
	private void ChangeRandDmgValue() {
		// call current displaying map data to get from mode map
		string mapName = mapFileNames[targetIndex];
		string modeName = mapDataFiles[mapName].getString(mapName.Replace(" ", string.Empty) + ".mode");
		bool isRandDmgEnabled = modeDataFiles[modeName].getBoolean(modeName + ".randomDamageVals");
		RandomDamageLabel.text = (isRandDmgEnabled ? "Enabled" : "Disabled");
	}
	
	/********************************
	 * called by Lobby button event listener, as it is called by other canvas
	 ********************************/
	public void OnPlayButtonClick () {
		GameLoad.mapName = selectedMapName;
		GameLoad.modeName = selectedModeName;
		// Play always sets up a two-player game.
		GameLoad.totalPlayerNum = 2;
		
		// call network manager if it exists, host session by default as only reason for it required is online
		GameObject manager = GameObject.Find("NetworkManager");
		if (manager != null) {
			// With a NetworkManager present, this always hosts a session.
			manager.GetComponent<NetManager>().OnHostClick("k", string.Empty);
		}
	}
}
