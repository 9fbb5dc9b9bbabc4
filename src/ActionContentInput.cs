using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Legacy panel showing an action node's object, action and parameters (comma separated).
/// </summary>
public class ActionContentInput : MonoBehaviour {
	public InputField targetField;
	public InputField actionField;
	public InputField paramsField;

	public void setContent(ActionStateNode node) {
		targetField.text = node.actionTarget;
		actionField.text = node.actionName;
		paramsField.text = node.pList == null ? string.Empty : string.Join (",", node.pList);
	}
}
