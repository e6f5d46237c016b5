/*
 * Button handlers that move between scenes by name; some first check for, destroy or reset the
 * object named NetworkManager, or set tutorial mode before loading.
 */
using UnityEngine;

public class MainMenuNavigation : MonoBehaviour {
	public void OnPlayClick()
    {
        // The NetworkManager object is destroyed before the NewLobby scene loads, so that scene
        // opens without one.
        GameObject netManObj = GameObject.Find("NetworkManager");
        if (netManObj != null)
        {
            Destroy(netManObj);
        }

        Application.LoadLevel("NewLobby");
    }

    public void OnNetWorkClick()
    {
        Application.LoadLevel("NetLobby");

    }

    public void OnEditorClick()
    {
        Application.LoadLevel("MapEditor");

    }

	public void OnModesClick() {
		Application.LoadLevel ("Game Setup Menu");
	}

	public void OnPlayButtonHover() {
	}

	public void OnSettingsButtonHover() {
	}

	public void OnTutorialsButtonHover() {
	}

	public void OnBackToMenuClick() {
		Application.LoadLevel ("Main Menu");
	}
	public void OnBackToNetMenuClick()
	{
		Application.LoadLevel ("NetLobby");
	
	}
	public void OnCreateGameClicked()
	{
        //changed this to the newer multiplayer lobby gui
        Application.LoadLevel("HostGame");
	}

    public void OnLoadGameClick()
    {
        // A NetworkManager object present means a networked load, so it goes to WaitingRoom,
        // otherwise to GameLoad.
        GameObject netManObj = GameObject.Find("NetworkManager");
        if (netManObj != null)
        {
            Application.LoadLevel("WaitingRoom");
        }
        else
        {
            Application.LoadLevel("GameLoad");
        }
    }

	public void OnPlayGameClick()
    {
        Application.LoadLevel("Corporate Occult");
	}

    public void onHostGameClick()
    {
        Application.LoadLevel("WaitingRoom");
    }

    public void OnTutorialClick()
    {
        // Game state is cleared before tutorial mode is turned on and the game scene loads.
        GameLogic.clear();
        GameLogic.enableTutorialMode();
        Application.LoadLevel("Corporate Occult");
    }
}
