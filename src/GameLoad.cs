/*
 * Runs the pre-game load screen. A coin toss decides who picks first, players then take turns
 * choosing factions, and finally the game scene loads with the chosen setup. Update acts on a
 * static state that moves from COIN_TOSS through WAITING_TO_CONFIRM_COINTOSS, FACTION_SELECT or
 * VIEWING_FACTION_DETAIL, and WAITING_TO_START_GAME. UI handlers and the static OnCoinToss move
 * that state forward. In local play the handlers act directly. When a connected NetManager is
 * present, input becomes server messages, and SetPlayerReady, FactionSelected and StartGame apply
 * the results by player number. Static fields carry the toss result, faction names, map, mode and
 * player count into GameLogic.init1V1Setting before the scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameLoad : MonoBehaviour {

	public enum LOAD_STATE
	{
		INIT,
		COIN_TOSS,
		WAITING_TO_CONFIRM_COINTOSS,
		FACTION_SELECT,
		VIEWING_FACTION_DETAIL,
		WAITING_TO_START_GAME,
		LOAD_GAME
	}
	
	/// <summary>
	/// This is static so that the static OnCoinToss can change it. Awake resets it, so a value left
	/// from an earlier visit to this scene does not carry over.
	/// </summary>
	private static LOAD_STATE currentState;
	
	//--------------COIN-TOSS---------------
	public static int tossResult;
	public GameObject coinTossPanel;
	public Text coinTossLabel;

	private static GameObject soundManager;
	
	//--------------FACTION SELECT----------
	private int factionSelectCount;
	/// <summary>
	/// 0 means player one and 1 means player two. It switches after each confirmed pick.
	/// </summary>
	private static int currentFactionSelectPlayerId;
	private static string playerOneFactionName, playerTwoFactionName;
	
	public GameObject p1Label, p2Label, p1Ready, p2Ready, p1NotReady, p2NotReady;
	public GameObject playerOneFactionImage, playerTwoFactionImage;
	public GameObject FactionPanel;
	public GameObject StartGameButton;
	public Text FactionDescription, SelectInstructionLabel;
	private Button RecentlyClickedFactionButton;
	private GameObject RecentlyClickedFactionPanel;

    /// <summary>
    /// The number of picks needed before the start button appears. With 2, both players must
    /// choose.
    /// </summary>
    public static int totalPlayerNum;

    public static string mapName;

	public static string modeName;
	
	public GameObject ConsumerCollectivePanel;
	public GameObject InfluenceSyndicatePanel;
	public GameObject KnowledgeCabalPanel;
	public GameObject ManufactoryPanel;

    NetManager netMan;
    /// <summary>
    /// This is true only when a NetManager object exists and reports a connected client.
    /// </summary>
    bool isNetworked;
	
	
	//-------------------------------------
	void Awake() {
		currentState = LOAD_STATE.INIT;
		factionSelectCount = 0;
        isNetworked = false;
	}
	
	void Start()
	{
        // coin toss is always the first state of the load screen
        currentState = LOAD_STATE.COIN_TOSS;

        soundManager = GameObject.Find("SoundManager");
		
		if (soundManager == null)
		{
            // When no sound manager exists yet, one is created and kept across scene loads. Later
            // Find calls then locate it, and returning to this scene does not build a second one.
            soundManager = Instantiate(Resources.Load<Transform>("Sound/SoundManagerPrefab")).gameObject;
			
            DontDestroyOnLoad(soundManager);
			soundManager.name = "SoundManager";
		}
		coinTossPanel.SetActive(true);

        GameObject netManObj = GameObject.Find("NetworkManager");
        
        if (netManObj != null)
        {
            netMan = GameObject.Find("NetworkManager").GetComponent<NetManager>();

            // A NetManager object with no NetManager component leaves netMan null, so the game
            // runs as local play.
            if (netMan != null && netMan.IsClientConnected())
            {
                isNetworked = true;
                if (!netMan.IsServer())
                {
                    // Only the host can flip. updateCoinTossMouseInput returns early for clients.
                    coinTossLabel.text = "Waiting for host to flip the coin!";
                }
            }
        }
        else
        {
            isNetworked = false;
        }
    }
	
	/// <summary>
	/// Makes sure the ready checkmarks are turned on only once per scene, not on every frame of the
	/// confirm state.
	/// </summary>
	bool firstTime = true;
	public void EnterFactionSelect() {
		FactionPanel.SetActive(true);
		
		currentState = LOAD_STATE.FACTION_SELECT;

        if (isNetworked)
        {
            // In networked play only the player whose turn it is sees the select prompt. In local
            // play the label keeps its existing text.
            if (currentFactionSelectPlayerId != netMan.playerId)
            {
                SelectInstructionLabel.text = "Opponent is Selecting a Faction";
            }
            else
            {
                SelectInstructionLabel.text = "Select a Faction";
            }
        }
		// Hides the ready indicators left over from the coin-toss confirmation.
		p1Label.SetActive(false);
		p2Label.SetActive(false);
		p1NotReady.SetActive(false);
		p2NotReady.SetActive(false);
		p1Ready.SetActive(false);
		p2Ready.SetActive(false);

        coinTossPanel.SetActive(false);
    }
	
    public void SetPlayerReady(int playerNum)
    {
        // Any value other than 0 updates the player-two indicators.
        if (playerNum == 0)
        {
            p1NotReady.SetActive(false);
            p1Ready.SetActive(true);
        }
        else
        {
            p2NotReady.SetActive(false);
            p2Ready.SetActive(true);
        }
    }

    //-------------------------------------
	void Update() {
		if (currentState == LOAD_STATE.COIN_TOSS) {
			updateCoinTossMouseInput();
		}
		else if (currentState == LOAD_STATE.WAITING_TO_CONFIRM_COINTOSS) {
            if (isNetworked && firstTime)
            {
                firstTime = false;

                // activate the checkmarks here
				p1Label.SetActive(true);
				p2Label.SetActive(true);
				p1NotReady.SetActive(true);
				p2NotReady.SetActive(true);
            }

			// In local play any key goes straight to faction select. In networked play this only
			// sends Ready, and the state does not change here.
			if (Input.anyKeyDown) {
                if (!isNetworked) { EnterFactionSelect(); } else
                {
                    netMan.MessageServer(netMan.playerId, MessageTypes.ServerMsgType.Ready);
                }
			}
		}
		else if (currentState == LOAD_STATE.VIEWING_FACTION_DETAIL) 
		{
			updateFactionDetailKeyInput();
		}
	}
	
	//--------------

	void updateCoinTossMouseInput() {

        // Clients ignore coin clicks, because the host drives the flip.
        if (isNetworked && !netMan.IsServer()) { return; }

        // Clicks over UI elements are skipped. Otherwise a ray is cast up to 500 units and only an
        // object named "Coin" counts.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if( Physics.Raycast(ray, out hit, 500.0F)){
				if (hit.collider.gameObject.name == "Coin") {

                if (isNetworked && netMan.IsServer())
                {
                    // The host reads the flip result and broadcasts it, then returns before its
                    // own coin is flipped or its collider is disabled.
                    int flipResult = CoinFlipBehavior.tossResult;

                    // tell all the clients to flip the coin
                    netMan.MessageClients(flipResult, MessageTypes.ClientMsgType.Flip);
                    return;
                }

                hit.collider.gameObject.GetComponent<CoinFlipBehavior>().OnCoinToss();
					// Turning off the collider stops the coin from being clicked and flipped a
					// second time.
					hit.collider.gameObject.GetComponent<BoxCollider>().enabled = false;

				}
			}
		}
	}
	
	//-------------
	void updateFactionDetailKeyInput() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnCloseFactionDetailPanel();
		}
	}
	
	//-------------
	public static void OnCoinToss(int value) {
		tossResult = value;
		currentState = LOAD_STATE.WAITING_TO_CONFIRM_COINTOSS;
		currentFactionSelectPlayerId = value;
	}
	
	public void OnFactionImageClick(Button factionButton) {

        // In networked play, clicks from a player whose turn it is not are ignored.
        if (isNetworked && currentFactionSelectPlayerId != netMan.playerId) { return; }

        // Once all picks are done and the start button is showing, faction clicks are ignored.
        if (!StartGameButton.activeSelf) {
			currentState = LOAD_STATE.VIEWING_FACTION_DETAIL;
			
			// Spaces are removed from the button name, so "Knowledge Cabal" becomes
			// "KnowledgeCabal". A name that matches no case still changes the state and the
			// remembered button, but leaves the remembered panel as it was.
			string factionName = factionButton.name.Replace(" ", string.Empty);
			switch (factionName) {
			case "ConsumerCollective":
				InfluenceSyndicatePanel.SetActive(false);
				ManufactoryPanel.SetActive(false);
				KnowledgeCabalPanel.SetActive(false);
				ConsumerCollectivePanel.SetActive(true);
				RecentlyClickedFactionPanel = ConsumerCollectivePanel;
				break;
			case "InfluenceSyndicate":
				InfluenceSyndicatePanel.SetActive(true);
				ManufactoryPanel.SetActive(false);
				KnowledgeCabalPanel.SetActive(false);
				ConsumerCollectivePanel.SetActive(false);
				RecentlyClickedFactionPanel = InfluenceSyndicatePanel;
				break;
			case "KnowledgeCabal":
				InfluenceSyndicatePanel.SetActive(false);
				ManufactoryPanel.SetActive(false);
				KnowledgeCabalPanel.SetActive(true);
				ConsumerCollectivePanel.SetActive(false);
				RecentlyClickedFactionPanel = KnowledgeCabalPanel;
				break;
			case "Manufactory":
				InfluenceSyndicatePanel.SetActive(false);
				ManufactoryPanel.SetActive(true);
				KnowledgeCabalPanel.SetActive(false);
				ConsumerCollectivePanel.SetActive(false);
				RecentlyClickedFactionPanel = ManufactoryPanel;
				break;
			}
			// OnFactionSelectButtonClick reads this, so a faction image must be clicked before
			// selecting.
			RecentlyClickedFactionButton = factionButton;

		}
	}
	
	//----------------
	public void OnFactionSelectButtonClick() {

        if (isNetworked && currentFactionSelectPlayerId != netMan.playerId) { return; }

        // Disabling the button stops the other player from picking the same faction.
        RecentlyClickedFactionButton.interactable = false;
		string factionName = RecentlyClickedFactionButton.name;
		string factionNameWithoutSpace = factionName.Replace(" ", string.Empty);
	
		RecentlyClickedFactionPanel.SetActive(false);
        if (!isNetworked)
        {
            // SP and hotseat
            if (currentFactionSelectPlayerId == 0)
            {
                playerOneFactionImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Faction Logos/" + RecentlyClickedFactionButton.name.Replace(" ", string.Empty) + "Logo");
                playerOneFactionName = factionNameWithoutSpace;
                currentFactionSelectPlayerId = 1;
                ++factionSelectCount;
                // For example, after player one (id 0) picks, the id becomes 1 and the label reads
                // "Player 2 select faction".
                SelectInstructionLabel.text = "Player " + (currentFactionSelectPlayerId + 1).ToString() + " select faction";
            }
            else if (currentFactionSelectPlayerId == 1)
            {
                playerTwoFactionImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Faction Logos/" + RecentlyClickedFactionButton.name.Replace(" ", string.Empty) + "Logo");
                playerTwoFactionName = factionNameWithoutSpace;
                currentFactionSelectPlayerId = 0;
                ++factionSelectCount;
                SelectInstructionLabel.text = "Player " + (currentFactionSelectPlayerId + 1).ToString() + " select faction";
            }
            if (factionSelectCount == totalPlayerNum)
            {
                currentState = LOAD_STATE.WAITING_TO_START_GAME;
                SelectInstructionLabel.enabled = false;
                StartGameButton.SetActive(true);
            }
        }
        else // networked play
        {
            // The payload is the player id digit followed by the raw button name, spaces included,
            // for example "0Knowledge Cabal".
            netMan.MessageServer(netMan.playerId.ToString() + factionName, MessageTypes.ServerMsgType.Faction);
        }
	}

    public void FactionSelected(int playerNum, string factionName)
    {
        // disable the faction button for the given player
        GameObject faction = GameObject.Find(factionName);
        faction.GetComponent<Button>().interactable = false;


        if (playerNum == 0)
        {
            playerOneFactionImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Faction Logos/" + factionName.Replace(" ", string.Empty) + "Logo");
            playerOneFactionName = factionName.Replace(" ", string.Empty);
            currentFactionSelectPlayerId = 1;
            ++factionSelectCount;

            // The host is treated as player one. After player one picks, the host sees the
            // opponent prompt and the client is told to select.
            if (netMan.IsServer())
            {
                SelectInstructionLabel.text = "Opponent is Selecting a Faction";
            }
            else
            {
                SelectInstructionLabel.text = "Select a Faction";
            }
        }
        else if (playerNum == 1)
        {
            playerTwoFactionImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Faction Logos/" + factionName.Replace(" ", string.Empty) + "Logo");
            playerTwoFactionName = factionName.Replace(" ", string.Empty);
            currentFactionSelectPlayerId = 0;
            ++factionSelectCount;

            if (!netMan.IsServer())
            {
                SelectInstructionLabel.text = "Opponent is Selecting a Faction";
            }
            else
            {
                SelectInstructionLabel.text = "Select a Faction";
            }
        }
        if (factionSelectCount == totalPlayerNum)
        {
            currentState = LOAD_STATE.WAITING_TO_START_GAME;
            // Only the host gets the start button. Clients are told to wait.
            if (netMan.IsServer()) {
                SelectInstructionLabel.enabled = false;
                StartGameButton.SetActive(true);
            }
            else
            {
                SelectInstructionLabel.text = "Waiting for host to Start the Game";
            }
        }
    }
	
	public void OnCloseFactionDetailPanel() {
		currentState = LOAD_STATE.FACTION_SELECT;
		// Closes every detail panel, whichever one was open, and returns to plain faction
		// selection.
		ConsumerCollectivePanel.gameObject.SetActive(false);
		ManufactoryPanel.gameObject.SetActive(false);
		InfluenceSyndicatePanel.gameObject.SetActive(false);
		KnowledgeCabalPanel.gameObject.SetActive(false);
	}
	
	public void OnStartGameButtonClick() {
        // if not networked then just load game
        if (!isNetworked)
        {
            // The statics gathered on this screen are handed to GameLogic, then the game scene is
            // loaded by name.
            GameLogic.init1V1Setting(totalPlayerNum, tossResult, playerOneFactionName, playerTwoFactionName, mapName, modeName);

            Application.LoadLevel("Corporate Occult");
        }
        else // send message of start to all clients
        {
            // The message has an empty payload. The actual scene load happens in StartGame.
            netMan.MessageServer("", MessageTypes.ServerMsgType.StartGame);
        }
    }

    public void StartGame()
    {
        // This is the networked counterpart of the local start path, using the same settings and
        // the same scene.
        GameLogic.init1V1Setting(totalPlayerNum, tossResult, playerOneFactionName, playerTwoFactionName, mapName, modeName);

        Application.LoadLevel("Corporate Occult");
    }
	
	public void PlayButtonClickSFX() {
		SoundManager.playMiscSFX("ButtonClickSFX");
	}
	
	public void DisplayHoverSprite() {
		// Swaps in the glowing start-button sprite while hovering. DisplayNonHoverSprite restores
		// the normal one.
		var buttonGlowSprite = Resources.Load<Sprite>("UI/Buttons/PlayButtonGlow");
		StartGameButton.GetComponent<Button>().image.sprite = buttonGlowSprite; 
	}
	
	public void DisplayNonHoverSprite() {
		var buttonSprite = Resources.Load<Sprite>("UI/Buttons/PlayButton");
		StartGameButton.GetComponent<Button>().image.sprite = buttonSprite; 
	}
	
}
