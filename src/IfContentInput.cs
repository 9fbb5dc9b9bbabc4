using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Legacy panel showing an if node's condition; it keeps the node it shows.
/// </summary>
public class IfContentInput : MonoBehaviour {
	public IfStateNode isn;
	public InputField conditionField;

	public void setContent(IfStateNode node) {
		isn = node;
		conditionField.text = node.sym;
	}
}
