using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The waiting room's chat, on the "ChatController" object. Lines come back from the server
/// (OnClientChat, OnClientJoined, OnClientLeft) and are added below the earlier ones. The host can
/// start the load for both players once the second player has joined.
/// </summary>
public class ChatController : MonoBehaviour {
	public Text chatText;
	public InputField chatInput;

	private NetManager netMan;
	private bool playerJoined = false;

	void Start() {
		netMan = GameObject.Find("NetworkManager").GetComponent<NetManager>();
	}

	public void appendMessage(string message) {
		if (string.IsNullOrEmpty(chatText.text)) {
			chatText.text = message;
		} else {
			chatText.text += "\n" + message;
		}
	}

	public void clientJoined() {
		playerJoined = true;
	}

	/// <summary>
	/// Send button: the typed line goes to the server with the sender's name in brackets, like the
	/// join lines, and comes back to every player through OnServerChat. An empty line is not sent.
	/// </summary>
	public void OnSendClick() {
		if (string.IsNullOrEmpty(chatInput.text)) {
			return;
		}
		netMan.MessageServer("[" + netMan.playerName + "] " + chatInput.text, MessageTypes.ServerMsgType.Chat);
		chatInput.text = "";
	}

	/// <summary>
	/// Host's start button: both players load the game's load screen.
	/// </summary>
	public void OnStartGameClick() {
		startLoad("NORMAL");
	}

	/// <summary>
	/// Host's tutorial button: both players go straight into the networked tutorial.
	/// </summary>
	public void OnStartTutorialClick() {
		startLoad("TUTORIAL");
	}

	// Only the host sends to the clients, and only once the other player is in.
	private void startLoad(string mode) {
		if (!netMan.IsServer() || !playerJoined) {
			return;
		}
		netMan.MessageClients(mode, MessageTypes.ClientMsgType.StartLoad);
	}
}
