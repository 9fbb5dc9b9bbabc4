using SimpleJSON;
using Newtonsoft.Json.Linq;

/// <summary>
/// One scene of a project. jsonText is its whole file: background, objects, nodes, variables.
/// A struct: SaveToPrefs edits copies and writes them back.
/// </summary>
public struct SceneInfo {
	public string title;
	public string description;
	public string lastEdit;
	public string thumbnail;
	public string pathName;
	public string jsonText;
	public JSONNode myJSON;

	public void setFromJSON() {
		if (myJSON == null) {
			myJSON = JSON.Parse(jsonText);
		}
		thumbnail = myJSON["background"].Value;
	}

	/// <summary>
	/// The scene file as a JObject to read or edit; empty when there is none.
	/// </summary>
	public JObject parsedJSON() {
		if (string.IsNullOrWhiteSpace(jsonText)) {
			return new JObject();
		}
		return JObject.Parse(jsonText);
	}
}
