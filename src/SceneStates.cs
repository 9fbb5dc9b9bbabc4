using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A scene's script: its nodes by index (the start node is index 0) and the node being played.
/// </summary>
public class SceneStates {
	// Nodes are written as Dictionary<int, StateNode>; each subclass gets a "$type".
	public static readonly JsonSerializerSettings nodeSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

	public Dictionary<int, StateNode> dictNodes;
	public StateNode currentState;
	public bool started;
	public MadScene scene;
	public CustomVariables customVariables;

	public SceneStates(MadScene scene) {
		this.scene = scene;
		dictNodes = new Dictionary<int, StateNode>();
	}

	public void start() {
		if (dictNodes.ContainsKey(0)) {
			currentState = dictNodes[0];
		} else {
			currentState = new ActionStateNode();
			currentState.index = 0;
			currentState.done = true;
		}
		started = true;
	}

	/// <summary>
	/// Writes the nodes and variables into the scene's file; its background and objects stay.
	/// </summary>
	public void makeJson(string sceneName) {
		string projectName = GameControl.instance.projectName;
		JObject json = SaveToPrefs.grabSceneByName(projectName, sceneName).parsedJSON();
		json["nodes"] = JToken.FromObject(dictNodes, JsonSerializer.Create(nodeSettings));
		if (customVariables != null) {
			json["variables"] = customVariables.toJSON();
		}
		SaveToPrefs.changeSceneJSON(projectName, sceneName, json.ToString());
	}

	public static Dictionary<int, StateNode> readNodes(JToken nodes) {
		if (!(nodes is JObject)) {
			return new Dictionary<int, StateNode>();
		}
		return nodes.ToObject<Dictionary<int, StateNode>>(JsonSerializer.Create(nodeSettings)) ?? new Dictionary<int, StateNode>();
	}
}

/// <summary>
/// The scene being played or edited, with its variables.
/// </summary>
public class MadScene {
	public Dictionary<string, ValueAndType> variables = new Dictionary<string, ValueAndType>();

	public void SetVariables(Dictionary<string, ValueAndType> newVariables) {
		variables = CustomVariables.copy(newVariables);
	}
}

/// <summary>
/// The variables saved with a scene: name -> {"value": text, "type": VariableType name}.
/// </summary>
public class CustomVariables {
	public Dictionary<string, ValueAndType> variables;

	public CustomVariables(Dictionary<string, ValueAndType> from) {
		variables = copy(from);
	}

	public static Dictionary<string, ValueAndType> copy(Dictionary<string, ValueAndType> from) {
		Dictionary<string, ValueAndType> result = new Dictionary<string, ValueAndType>();
		if (from != null) {
			foreach (KeyValuePair<string, ValueAndType> pair in from) {
				result[pair.Key] = new ValueAndType(pair.Value.value, pair.Value.type);
			}
		}
		return result;
	}

	public JObject toJSON() {
		JObject json = new JObject();
		foreach (KeyValuePair<string, ValueAndType> pair in variables) {
			json[pair.Key] = new JObject { { "value", pair.Value.value }, { "type", pair.Value.type.ToString() } };
		}
		return json;
	}

	public static Dictionary<string, ValueAndType> fromJSON(JToken token) {
		Dictionary<string, ValueAndType> result = new Dictionary<string, ValueAndType>();
		if (token is JObject) {
			foreach (JProperty property in ((JObject)token).Properties()) {
				VariableType type;
				if (!Enum.TryParse((string)property.Value["type"], out type)) {
					type = VariableType.None;
				}
				result[property.Name] = new ValueAndType((string)property.Value["value"] ?? string.Empty, type);
			}
		}
		return result;
	}
}

/// <summary>
/// Hand-over point between the loader, the script editor and the runner.
/// </summary>
public static class IteratorUtilities {
	public static ScriptorSceneControl iterator;
	public static StickerManager sm;
	public static MadScene scene;
	public static SceneStates states;
	// Variable values carried into the next scene by an end node; applied once by the runner.
	public static Dictionary<string, string> passedVariableValues;
}
