using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's view of the project variables that VariableControl stores: name -> value text and
/// type (Float and Int both show as Number).
/// </summary>
public class VariableManager : MonoBehaviour {
	public Dictionary<string, ValueAndType> variables = new Dictionary<string, ValueAndType>();

	/// <summary>
	/// Every project variable back to its initial value.
	/// </summary>
	public void LoadVariables() {
		VariableControl.setToProject();
		updateVariables();
	}

	/// <summary>
	/// value may be an expression; a name that is not a project variable is ignored.
	/// </summary>
	public void SetNewValueForVariableAndUpdate(string variableName, string value) {
		if (VariableControl.globalVariables == null || VariableControl.getVariableType(variableName) == VarType.None) {
			Debug.Log("No variable named " + variableName);
			return;
		}
		VariableControl.setExistingVarFromString(VariableControl.cleanVariableName(variableName), value ?? string.Empty);
		updateVariables();
	}

	void updateVariables() {
		variables = new Dictionary<string, ValueAndType>();
		foreach (KeyValuePair<string, VariableAtom> pair in VariableControl.globalVariables) {
			variables[pair.Key] = new ValueAndType(pair.Value.writeValue(), typeOf(pair.Value.type));
		}
	}

	static VariableType typeOf(VarType type) {
		switch (type) {
		case VarType.Float:
		case VarType.Int:
			return VariableType.Number;
		case VarType.String:
			return VariableType.String;
		case VarType.Boolean:
			return VariableType.Boolean;
		default:
			return VariableType.None;
		}
	}
}
