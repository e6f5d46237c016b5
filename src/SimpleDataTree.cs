using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Read-only tree of a JSON text asset under Resources. Keys are dotted paths that start at a
/// top-level key of the file, e.g. "Bomber.damage.default" or "ClubNight.mapData.[3, 4].tileName";
/// a key part may hold spaces, commas and brackets but never a dot. A missing key gives null, 0,
/// false or an empty dictionary, so optional keys are checked with hasKey first.
/// </summary>
public class SimpleDataTree {

	private JsonDocument document;

	/// <summary>
	/// treeName only names the tree in the error log; the flag has no effect. A missing resource
	/// is logged and leaves the tree empty.
	/// </summary>
	public SimpleDataTree(string treeName, string resourcePath, bool flag) {
		TextAsset textAsset = Resources.Load<TextAsset>(resourcePath);
		if (textAsset == null) {
			Debug.LogError("Unable to find \"" + resourcePath + "\" for " + treeName + " in your Resources folder.");
			return;
		}

		document = JsonDocument.Parse(textAsset.text);
	}

	// Walks the dotted key from the root; only objects are walked into.
	private bool findNode(string key, out JsonElement node) {
		node = default(JsonElement);
		if (document == null) {
			return false;
		}

		JsonElement current = document.RootElement;
		foreach (string part in key.Split('.')) {
			if (current.ValueKind != JsonValueKind.Object || !current.TryGetProperty(part, out current)) {
				return false;
			}
		}

		node = current;
		return true;
	}

	// Strings come back without their quotes, numbers and booleans as written.
	private static string nodeText(JsonElement node) {
		if (node.ValueKind == JsonValueKind.String) {
			return node.GetString();
		}
		return node.GetRawText();
	}

	public bool hasKey(string key) {
		JsonElement node;
		return findNode(key, out node);
	}

	public string getString(string key) {
		JsonElement node;
		if (!findNode(key, out node)) {
			return null;
		}
		return nodeText(node);
	}

	public int getInt(string key) {
		JsonElement node;
		if (!findNode(key, out node)) {
			return 0;
		}
		return node.GetInt32();
	}

	public float getFloat(string key) {
		JsonElement node;
		if (!findNode(key, out node)) {
			return 0f;
		}
		return node.GetSingle();
	}

	public bool getBoolean(string key) {
		JsonElement node;
		if (!findNode(key, out node)) {
			return false;
		}
		return node.GetBoolean();
	}

	public string[] getStringList(string key) {
		JsonElement node;
		if (!findNode(key, out node)) {
			return null;
		}

		string[] list = new string[node.GetArrayLength()];
		int i = 0;
		foreach (JsonElement item in node.EnumerateArray()) {
			list[i++] = item.GetString();
		}
		return list;
	}

	/// <summary>
	/// Child key names in file order; null when the key is missing.
	/// </summary>
	public List<string> getKeySet(string key) {
		JsonElement node;
		if (!findNode(key, out node)) {
			return null;
		}

		List<string> keys = new List<string>();
		foreach (JsonProperty child in node.EnumerateObject()) {
			keys.Add(child.Name);
		}
		return keys;
	}

	/// <summary>
	/// The leaf children of the key as text, e.g. {"hp": "2"}; inner nodes are left out.
	/// </summary>
	public Dictionary<string, string> getDictionary(string key) {
		Dictionary<string, string> dict = new Dictionary<string, string>();
		JsonElement node;
		if (findNode(key, out node)) {
			foreach (JsonProperty child in node.EnumerateObject()) {
				if (child.Value.ValueKind != JsonValueKind.Object && child.Value.ValueKind != JsonValueKind.Array) {
					dict.Add(child.Name, nodeText(child.Value));
				}
			}
		}
		return dict;
	}

	public void clear() {
		if (document != null) {
			document.Dispose();
			document = null;
		}
	}
}
