using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Legacy end sticker: on save it writes its panel fields into its own EndStateNode.
/// </summary>
public class EndSticker : MonoBehaviour {
	public InputField nextScriptInput;
	public InputField transitionTextInput;

	public void uploadToStateNode() {
		DraggableSticker sticker = GetComponent<DraggableSticker> ();
		EndStateNode node = sticker != null ? sticker.state as EndStateNode : null;
		if (node == null) {
			return;
		}
		node.nextScript = nextScriptInput.text;
		node.transitionText = transitionTextInput.text;
		IteratorUtilities.sm.scene.dictNodes [node.index] = node;
	}
}
