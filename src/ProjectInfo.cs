/*
 * Holds one project's scenes, variables and title-file fields, and converts those fields between
 * the struct and JSON. setFromJSON fills them from myJSON, parsing jsonText first if myJSON is
 * null, and recreateJSON writes them back out as JSON text.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using Newtonsoft.Json.Linq;

/// <summary>
/// One project: its scenes and variables, and the fields of its file 00_title.json. A struct:
/// SaveToPrefs edits copies and writes them back.
/// </summary>
public struct ProjectInfo {
	public string title;
	public string description;
	public string lastEdit;
	public string initialSceneName;
	public string pathName;
	public string jsonText;
	public JSONNode myJSON;
	public List<SceneInfo> sceneList;
	public List<VariableAtom> globalVariables;

	/// <summary>
	/// Neither title nor pathName is written. Null strings become empty, and a null variable list
	/// gives an empty array.
	/// </summary>
	public string recreateJSON() {
		JArray variables = new JArray();
		if (globalVariables != null) {
			foreach (VariableAtom atom in globalVariables) {
				variables.Add(new JObject {
					{ "name", atom.name },
					{ "type", atom.type.ToString() },
					{ "kind", atom.kind.ToString() },
					{ "value", atom.writeValueInitial() } });
			}
		}
		JObject json = new JObject {
			{ "description", description ?? string.Empty },
			{ "lastEdit", lastEdit ?? string.Empty },
			{ "initialSceneName", initialSceneName ?? string.Empty },
			{ "globalVariables", variables } };
		return json.ToString();
	}

	public void setFromJSON() {
		if (myJSON == null) {
			myJSON = JSON.Parse(jsonText);
		}
		description = myJSON["description"].Value;
		initialSceneName = myJSON["initialSceneName"].Value;
		// An empty lastEdit in the JSON keeps the value the struct already holds.
		if (myJSON["lastEdit"].Value != string.Empty) {
			lastEdit = myJSON["lastEdit"].Value;
		}
		globalVariables = new List<VariableAtom>();
		JSONNode variables = myJSON["globalVariables"];
		for (int i = 0; i < variables.Count; i++) {
			VarKind kind;
			VarType type;
			// A kind or type that does not parse falls back to VarKind.Null or VarType.None
			// instead of failing.
			if (!Enum.TryParse(variables[i]["kind"].Value, out kind)) {
				kind = VarKind.Null;
			}
			if (!Enum.TryParse(variables[i]["type"].Value, out type)) {
				type = VarType.None;
			}
			VariableAtom atom = new VariableAtom(variables[i]["name"].Value, kind);
			atom.type = type;
			atom.setValueFromString(variables[i]["value"].Value);
			globalVariables.Add(atom);
		}
	}
}
