using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Legacy math widget: left side, operation, right side of a math node.
/// </summary>
public class MathFunction : MonoBehaviour {
	public InputField field1;
	public InputField field2;
	public string operation;
	public MathStateNode node;

	public void Setup(MathStateNode mathNode) {
		node = mathNode;
	}
}
