using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// One node of a scene's script. next is the index of the node that follows (-1 = no link); the
/// runner calls run every frame until done is set. Saved with Newtonsoft (see SceneStates).
/// </summary>
public class StateNode {
	public string name;
	public int next;
	public bool els;
	public int index;
	public float posX;
	public float posY;
	public bool done;
	public string type;
	public bool tru;

	public StateNode() {
		name = string.Empty;
		next = -1;
		type = "state";
	}

	/// <summary>
	/// For ActionStateNode's JSON constructor; the choice list it passes is not kept (only
	/// ChoiceStateNode has choices, as IndexAndContent).
	/// </summary>
	public StateNode(string name, int next, bool els, int index, float posX, float posY, List<int> choices, bool done, string type) {
		this.name = name ?? string.Empty;
		this.next = next;
		this.els = els;
		this.index = index;
		this.posX = posX;
		this.posY = posY;
		this.done = done;
		this.type = type;
	}

	public virtual string getType() {
		return type;
	}

	// A node without work of its own is done as soon as it runs.
	public virtual void run(GameObject info) {
		done = true;
	}

	public virtual Dictionary<string, string> toDict(Dictionary<string, string> dict) {
		dict.Add("name", name);
		dict.Add("next", next.ToString(CultureInfo.InvariantCulture));
		dict.Add("els", els.ToString());
		dict.Add("index", index.ToString(CultureInfo.InvariantCulture));
		dict.Add("posX", posX.ToString("R", CultureInfo.InvariantCulture));
		dict.Add("posY", posY.ToString("R", CultureInfo.InvariantCulture));
		dict.Add("done", done.ToString());
		dict.Add("type", type);
		dict.Add("tru", tru.ToString());
		return dict;
	}

	public virtual void fromDict(Dictionary<string, string> dict) {
		name = dict["name"];
		next = int.Parse(dict["next"], CultureInfo.InvariantCulture);
		els = bool.Parse(dict["els"]);
		index = int.Parse(dict["index"], CultureInfo.InvariantCulture);
		posX = float.Parse(dict["posX"], CultureInfo.InvariantCulture);
		posY = float.Parse(dict["posY"], CultureInfo.InvariantCulture);
		done = bool.Parse(dict["done"]);
		type = dict["type"];
		tru = bool.Parse(dict["tru"]);
	}
}

/// <summary>
/// A line of dialogue. Shown once in the DialogBox; done when the player presses Next.
/// </summary>
public class DialogStateNode : StateNode {
	public string content;
	public string owner;
	public bool speaking;
	public bool displayed;

	public DialogStateNode() {
		content = string.Empty;
		owner = string.Empty;
		speaking = true;
		type = "dialogue";
	}

	public DialogStateNode(string content, string owner) : this() {
		this.content = content;
		this.owner = owner;
	}

	public override string getType() {
		return "dialogue";
	}

	public override void run(GameObject dialogBoxGO) {
		if (displayed) {
			return;
		}
		string speaker = (owner == null || owner == "None") ? string.Empty : owner;
		dialogBoxGO.GetComponent<DialogBox>().ShowDialog(speaker, VariableParser.parseToString(content ?? string.Empty));
		displayed = true;
	}

	public override Dictionary<string, string> toDict(Dictionary<string, string> dict) {
		dict.Add("content", content);
		dict.Add("owner", owner);
		dict.Add("speaking", speaking.ToString());
		dict.Add("displayed", displayed.ToString());
		return base.toDict(dict);
	}

	public override void fromDict(Dictionary<string, string> dict) {
		content = dict["content"];
		owner = dict["owner"];
		speaking = bool.Parse(dict["speaking"]);
		displayed = bool.Parse(dict["displayed"]);
		base.fromDict(dict);
	}
}

/// <summary>
/// The player's options; each choice's index is the node it leads to. With openResponseHuh the
/// player types an answer into variableToChange instead, and next is followed.
/// </summary>
public class ChoiceStateNode : StateNode {
	public List<IndexAndContent> choices;
	public string content;
	public bool openResponseHuh;
	public string variableToChange;
	public bool once;
	public bool dontShow;

	public ChoiceStateNode() {
		choices = new List<IndexAndContent>();
		content = string.Empty;
		variableToChange = string.Empty;
		type = "choice";
	}

	public ChoiceStateNode(string content) : this() {
		this.content = content;
	}

	public override string getType() {
		return "choice";
	}

	public override Dictionary<string, string> toDict(Dictionary<string, string> dict) {
		dict.Add("choices", JsonConvert.SerializeObject(choices));
		dict.Add("content", content);
		dict.Add("openResponseHuh", openResponseHuh.ToString());
		dict.Add("variableToChange", variableToChange);
		dict.Add("once", once.ToString());
		dict.Add("dontShow", dontShow.ToString());
		return base.toDict(dict);
	}

	public override void fromDict(Dictionary<string, string> dict) {
		choices = JsonConvert.DeserializeObject<List<IndexAndContent>>(dict["choices"]) ?? new List<IndexAndContent>();
		content = dict["content"];
		openResponseHuh = bool.Parse(dict["openResponseHuh"]);
		variableToChange = dict["variableToChange"];
		once = bool.Parse(dict["once"]);
		dontShow = bool.Parse(dict["dontShow"]);
		base.fromDict(dict);
	}
}

/// <summary>
/// If/then: run sets tru from the condition sym; true follows next, false follows nextF.
/// </summary>
public class IfStateNode : StateNode {
	public string sym;
	public string left;
	public string right;
	public int nextF;

	public IfStateNode() {
		sym = string.Empty;
		left = string.Empty;
		right = string.Empty;
		nextF = -1;
		type = "if";
	}

	public override string getType() {
		return "if";
	}

	public override void run(GameObject info) {
		tru = VariableParser.parseToBool(sym ?? string.Empty);
	}

	public override Dictionary<string, string> toDict(Dictionary<string, string> dict) {
		dict.Add("sym", sym);
		dict.Add("left", left);
		dict.Add("right", right);
		dict.Add("nextF", nextF.ToString(CultureInfo.InvariantCulture));
		return base.toDict(dict);
	}

	public override void fromDict(Dictionary<string, string> dict) {
		sym = dict["sym"];
		left = dict["left"];
		right = dict["right"];
		nextF = int.Parse(dict["nextF"], CultureInfo.InvariantCulture);
		base.fromDict(dict);
	}
}

/// <summary>
/// Ends the scene: plays the scene titled nextScript, or with "None" ends the play and uploads
/// the study data.
/// </summary>
public class EndStateNode : StateNode {
	public string nextScript;
	public string transitionText;

	public EndStateNode() {
		nextScript = "None";
		transitionText = string.Empty;
		type = "end";
	}

	public override string getType() {
		return "end";
	}

	public override void run(GameObject info) {
		if (string.IsNullOrEmpty(nextScript) || nextScript == "None") {
			DialogBox db = GameObject.Find("DC").GetComponentInChildren<DialogBox>();
			db.ClearChoices();
			db.ClearDialog();
			db.DisableNextButton();
			if (AnalyticsDataCollector.instance != null) {
				AnalyticsDataCollector.instance.Send();
			}
		} else {
			GameControl.transitionText = transitionText;
			// The next scene starts from the values the variables have now.
			Dictionary<string, string> values = new Dictionary<string, string>();
			if (VariableControl.globalVariables != null) {
				foreach (KeyValuePair<string, VariableAtom> pair in VariableControl.globalVariables) {
					values[pair.Key] = pair.Value.writeValue();
				}
			}
			IteratorUtilities.passedVariableValues = values;

			SceneSaveLoad.playScene(nextScript);
		}
		done = true;
	}

	public override Dictionary<string, string> toDict(Dictionary<string, string> dict) {
		dict.Add("nextScript", nextScript);
		dict.Add("transitionText", transitionText);
		return base.toDict(dict);
	}

	public override void fromDict(Dictionary<string, string> dict) {
		nextScript = dict["nextScript"];
		transitionText = dict["transitionText"];
		base.fromDict(dict);
	}
}

/// <summary>
/// Sets the variable named owner to newValue (an expression) and is done.
/// </summary>
public class VariableStateNode : StateNode {
	public string owner;
	public string newValue;
	public string displayName;
	public bool get;

	public VariableStateNode() {
		owner = string.Empty;
		newValue = string.Empty;
		displayName = string.Empty;
		type = "variable";
	}

	public override string getType() {
		return "variable";
	}

	public override void run(GameObject variableManagerGO) {
		variableManagerGO.GetComponent<VariableManager>().SetNewValueForVariableAndUpdate(owner, newValue);
		done = true;
	}

	public override Dictionary<string, string> toDict(Dictionary<string, string> dict) {
		dict.Add("owner", owner);
		dict.Add("newValue", newValue);
		dict.Add("displayName", displayName);
		dict.Add("get", get.ToString());
		return base.toDict(dict);
	}

	public override void fromDict(Dictionary<string, string> dict) {
		owner = dict["owner"];
		newValue = dict["newValue"];
		displayName = dict["displayName"];
		get = bool.Parse(dict["get"]);
		base.fromDict(dict);
	}
}

/// <summary>
/// leftSide operation rightSide, as the legacy math widget edits it.
/// </summary>
public class MathStateNode : StateNode {
	public string leftSide;
	public string operation;
	public string rightSide;

	public MathStateNode() {
		leftSide = string.Empty;
		operation = "+";
		rightSide = string.Empty;
		type = "math";
	}

	public override string getType() {
		return "math";
	}

	public override Dictionary<string, string> toDict(Dictionary<string, string> dict) {
		dict.Add("leftSide", leftSide);
		dict.Add("operation", operation);
		dict.Add("rightSide", rightSide);
		return base.toDict(dict);
	}

	public override void fromDict(Dictionary<string, string> dict) {
		leftSide = dict["leftSide"];
		operation = dict["operation"];
		rightSide = dict["rightSide"];
		base.fromDict(dict);
	}
}
