using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Legacy panel showing an end node's next scene and transition text.
/// </summary>
public class EndContentInput : MonoBehaviour {
	public InputField nextScriptField;
	public InputField transitionField;

	public void setContent(EndStateNode node) {
		nextScriptField.text = node.nextScript;
		transitionField.text = node.transitionText;
	}
}
