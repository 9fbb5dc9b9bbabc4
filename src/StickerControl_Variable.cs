/*
 * Builds the editor panel for a set-variable node: a variable name field, a type label, a
 * new-value field, a help note and a Randomize button. Edits write into the selected node when one
 * is set. On each refresh the variable's type is looked up again from its name through
 * VariableControl. redoDependencies uses that type to label the field and to show Randomize only
 * for boolean, float and integer variables, then asks sc to recompute its height.
 */
using UnityEngine;
using UnityEngine.UI;


public class StickerControl_Variable : MonoBehaviour {

	public StickerControl sc;
	VariableStateNode sn; //selected node
	InputField variableNameField; //text input field

	InputField variableValueField;

	Toggle firstToggle;

	VarType variableType = VarType.None;

	Text subtitleText1;
	Text subtitleText2;
	Text subtitleText3;

	Button randomButton;

	public void setItUp(VariableStateNode vsn) {
		
		sn = vsn;
		
		sc.titleText.text = "Set Variable";
		
		if (sn != null && sn.name != null && sn.name != string.Empty && sn.name != "Set Variable") {
			sc.titleText.text = "Set Variable: " + sn.name;
			
		}

		variableType = VariableControl.getVariableAtom (sn != null ? sn.owner : null).type;

		subtitleText1 = sc.addText();
		subtitleText1.text = "Variable Name:";
		
		variableNameField = sc.addInputField();
		if (sn != null) {
			variableNameField.text = sn.owner;
		} else {
			variableNameField.text = string.Empty;
		}

		variableNameField.onValueChanged.AddListener ((string value) => { variableChanged(value); } );
		
		// The field starts at a fixed height of 30, and later edits resize it to fit its lines.
		variableNameField.GetComponent<RectTransform>().sizeDelta = new Vector2(209,Mathf.Max(30,0));

		subtitleText2 = sc.addText();
		// This is a placeholder until redoDependencies fills in the type name.
		subtitleText2.text = "()";



		subtitleText3 = sc.addText();
		subtitleText3.text = "New Value:";
		
		variableValueField = sc.addInputField();
		if (sn != null) {
			variableValueField.text = sn.newValue;
		} else {
			variableValueField.text = string.Empty;
		}

			
		variableValueField.onValueChanged.AddListener ((string value) => { valueChanged(value); } );

		variableValueField.GetComponent<RectTransform>().sizeDelta = new Vector2(209,Mathf.Max(30,0));


		Text detailsLabel = sc.addText ();
		detailsLabel.alignment = TextAnchor.UpperLeft;
		detailsLabel.rectTransform.sizeDelta = new Vector2(detailsLabel.rectTransform.sizeDelta.x,60);
		detailsLabel.verticalOverflow = VerticalWrapMode.Overflow;
		detailsLabel.text = "Variables can be used in any field by typing {VARIABLE_NAME}";

		randomButton = sc.addButton ();
		randomButton.onClick.AddListener (randomHit);
		randomButton.transform.GetChild (0).GetComponent<Text>().text = "Randomize";

		redoDependencies();
	}

	public void variableChanged(string value) {
		if (sn != null) {
			sn.owner = value;
		}

		variableType = VariableControl.getVariableAtom (sn != null ? sn.owner : null).type;

		//ho boy, reformat its size...
		Canvas.ForceUpdateCanvases();
		// The height is max(30, lines*17+20), so even one line gives 37 and grows the field past
		// its initial 30, and two lines give 54.
		int numLines = variableNameField.transform.FindChild("Text").GetComponent<Text>().cachedTextGenerator.lines.Count;
		
		variableNameField.GetComponent<RectTransform>().sizeDelta = new Vector2(209,Mathf.Max(30,numLines * 17f + 20f));

		redoDependencies();
	}

	public void valueChanged(string value) {
		
		if (sn != null) {
			sn.newValue = value;
		}
		
		//ho boy, reformat its size...
		Canvas.ForceUpdateCanvases();
		int numLines = variableValueField.transform.FindChild("Text").GetComponent<Text>().cachedTextGenerator.lines.Count;
		
		variableValueField.GetComponent<RectTransform>().sizeDelta = new Vector2(209,Mathf.Max(30,numLines * 17f + 20f));
		redoDependencies();
	}

	/// <summary>
	/// Writes a value expression built around VariableControl.randString in braces: it is compared
	/// with .5 for booleans and multiplied by 100 for floats and integers. Other types leave the
	/// field unchanged. valueChanged is called to store and resize the result.
	/// </summary>
	public void randomHit() {

		if (variableType == VarType.Boolean) {
			variableValueField.text = "{" + VariableControl.randString + "} > .5";
			valueChanged( variableValueField.text );
		}

		if (variableType == VarType.Float) {
			variableValueField.text = "{" + VariableControl.randString + "} * 100";
			valueChanged( variableValueField.text );
		}

		if (variableType == VarType.Int) {
			variableValueField.text = "{" + VariableControl.randString + "} * 100";
			valueChanged( variableValueField.text );
		}
	}

	public void redoDependencies() {
		// Re-reads the type so the label and button follow the current name, even when this is
		// called directly.
		variableType = VariableControl.getVariableAtom (sn != null ? sn.owner : null).type;

		randomButton.gameObject.SetActive( variableType == VarType.Boolean || variableType == VarType.Float || variableType == VarType.Int );

		// Any type other than the four listed, including None, is shown as doesn't exist.
		string typeString = "doesn't exist";
		if (variableType == VarType.Boolean) { typeString = "boolean"; }
		if (variableType == VarType.Float) { typeString = "float"; }
		if (variableType == VarType.Int) { typeString = "integer"; }
		if (variableType == VarType.String) { typeString = "string"; }

		subtitleText2.text = "(" + typeString + ")";

		sc.resetHeight();
	}
}
