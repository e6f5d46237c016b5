/*
 * Drives the network lobby menu. Start looks up the NetManager component on the object named
 * NetworkManager. If it has no player name yet, Start shows a name panel and locks the host, join
 * and back buttons. They unlock once the confirm button stores the typed name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class NetLobbyNavigation : MonoBehaviour { 

    NetManager netMan;

    public GameObject namePanel;
    public Button hostButton;
    public Button joinButton;
    public Button backButton;
    public InputField nameField;
    public Button donezo;

	void Start () 
	{
        // Start expects an object named NetworkManager that carries a NetManager.
        netMan = GameObject.Find("NetworkManager").GetComponent<NetManager>();

        if (netMan.playerName == string.Empty)
        {
            //show name panel and disable all buttons
            namePanel.SetActive(true);
            hostButton.interactable = false;
            joinButton.interactable = false;
            backButton.interactable = false;
        }
	}

    public void OnNameConfirmPress()
    {
        //Grab input name from pannel
        string name = nameField.text;

        //disable name panel and enable buttons
        namePanel.SetActive(false);
        hostButton.interactable = true;
        joinButton.interactable = true;
        backButton.interactable = true;

        //set network manager name
        netMan.playerName = name;
    }

    /// <summary>
    /// The confirm button stays disabled while the field is empty, so a blank name cannot be
    /// confirmed.
    /// </summary>
    public void OnNameChange()
    {
        //if field is empty, turn off confrim button
        if (nameField.text != string.Empty) { donezo.interactable = true; }
        else donezo.interactable = false;
    }

    /// <summary>
    /// When the NetworkManager object exists, Restart is called on it before the lobby scene loads.
    /// </summary>
    public void OnHostClick()
    {
        GameObject netManObj = GameObject.Find("NetworkManager");
        if (netManObj != null)
        {
            GameObject.Find("NetworkManager").GetComponent<NetManager>().Restart();
        }
        else
        {
            Application.LoadLevel("Main Menu");
        }

        Application.LoadLevel("NewLobby");
    }
    public void OnJoinClick()
    {
        GameObject netManObj = GameObject.Find("NetworkManager");
        if (netManObj != null)
        {
            GameObject.Find("NetworkManager").GetComponent<NetManager>().Restart();
        }
        else
        {
            Application.LoadLevel("Main Menu");
        }
        
        Application.LoadLevel("RoomSelection");
    }
    /// <summary>
    /// Going back destroys the NetworkManager object, so the main menu opens without it.
    /// </summary>
    public void OnBackClick()
    {
        GameObject netManObj = GameObject.Find("NetworkManager");
        if (netManObj != null)
        {
            Destroy(netManObj);
        }
        Application.LoadLevel("Main Menu");
    }
}
