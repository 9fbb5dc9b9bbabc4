using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Actions an object plays for action nodes, each with a detection that tells when it is done.
/// The actions' parameters are the object's variables, by name; variableValues holds their values
/// in the same order.
/// </summary>
public class DetectableAndPlayable : MonoBehaviour, IDetectableAndPlayable {
	public List<MadAction> actions = new List<MadAction> ();
	public bool running;
	[System.NonSerialized]
	public Dictionary<string, ValueAndType> variables;
	public string[] variableValues;

	public int getIndex(string actionName) {
		for (int i = 0; i < actions.Count; i++) {
			if (actions [i].name == actionName) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Records the parameters played as the object's current variable values.
	/// </summary>
	public virtual void playAction(int actionIndex, List<string> pList) {
		getVariables ();
		string[] names = actions [actionIndex].paramNames;
		for (int i = 0; i < names.Length && i < pList.Count; i++) {
			variables [names [i]].value = pList [i];
		}
		variableValues = valuesInOrder ();
	}

	/// <summary>
	/// An action without a detection of its own is done once played.
	/// </summary>
	public virtual bool runDetection(int detectionIndex) {
		return detectionIndex >= 0 && detectionIndex < actions.Count;
	}

	public Dictionary<string, ValueAndType> getVariables() {
		if (variables == null) {
			variables = new Dictionary<string, ValueAndType> ();
			foreach (MadAction action in actions) {
				foreach (string paramName in action.paramNames) {
					if (!variables.ContainsKey (paramName)) {
						int i = variables.Count;
						string value = variableValues != null && i < variableValues.Length ? variableValues [i] : string.Empty;
						variables.Add (paramName, new ValueAndType (value, VariableType.String));
					}
				}
			}
			variableValues = valuesInOrder ();
		}
		return variables;
	}

	Dictionary<string, string> IDetectableAndPlayable.getVariables() {
		return getVariables ().IgnoreTypes ();
	}

	string[] valuesInOrder() {
		List<string> values = new List<string> ();
		foreach (ValueAndType v in variables.Values) {
			values.Add (v.value);
		}
		return values.ToArray ();
	}

	/// <summary>
	/// Re-applies variableValues: every action whose parameters all have a value is played with them.
	/// </summary>
	public void runSetupAction() {
		getVariables ();
		int i = 0;
		foreach (ValueAndType v in variables.Values) {
			if (i < variableValues.Length) {
				v.value = variableValues [i];
			}
			i++;
		}
		for (int a = 0; a < actions.Count; a++) {
			string[] names = actions [a].paramNames;
			if (names.Length == 0) {
				continue;
			}
			List<string> values = new List<string> ();
			foreach (string paramName in names) {
				if (!string.IsNullOrEmpty (variables [paramName].value)) {
					values.Add (variables [paramName].value);
				}
			}
			if (values.Count == names.Length) {
				playAction (a, values);
			}
		}
	}
}
