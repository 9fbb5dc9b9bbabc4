using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plain list of names, shown one per line when a Text is wired.
/// </summary>
public class ListBox : MonoBehaviour {
	public Text listText;
	public string[] items = new string[0];

	public void SetOptions(string[] options) {
		items = options ?? new string[0];
		if (listText != null) {
			listText.text = string.Join ("\n", items);
		}
	}
}
