using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Legacy panel showing a dialogue node's speaker and line.
/// </summary>
public class DialogContentInput : MonoBehaviour {
	public InputField ownerField;
	public InputField contentField;

	public void setContent(DialogStateNode node) {
		ownerField.text = node.owner;
		contentField.text = node.content;
	}
}
