using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking.Match;

/// <summary>
/// Room list of the room-selection scene, on "TableViewController". Each open match gets a
/// UI/RoomButton under this object, one row below the other; clicking one joins that match.
/// </summary>
public class RoomViewController : MonoBehaviour {
	// Distance between two rows.
	private const float ROW_HEIGHT = 40.0f;

	private List<GameObject> roomButtons = new List<GameObject>();

	/// <summary>
	/// Replaces the buttons of an earlier listing. A match name packs "room~map~mode~host" (see
	/// NetManager.OnHostClick) and is shown as "host - map (mode)".
	/// </summary>
	public void Init(List<MatchDesc> matches) {
		foreach (GameObject button in roomButtons) {
			Destroy(button);
		}
		roomButtons.Clear();

		NetManager netMan = GameObject.Find("NetworkManager").GetComponent<NetManager>();

		for (int i = 0; i < matches.Count; i++) {
			MatchDesc match = matches[i];
			string[] parts = match.name.Split('~');

			GameObject button = Instantiate(Resources.Load<Transform>("UI/RoomButton")).gameObject;
			button.transform.SetParent(transform, false);
			button.transform.localPosition = new Vector3(0, -i * ROW_HEIGHT, 0);
			button.GetComponentInChildren<Text>().text = parts[3] + " - " + parts[1] + " (" + parts[2] + ")";
			button.GetComponent<Button>().onClick.AddListener(() => netMan.joinGame(match.networkId));
			roomButtons.Add(button);
		}
	}
}
