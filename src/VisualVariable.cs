using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Legacy variable widget: it reads a variable (get) or sets it to value (set). Its label shows
/// which; the get and set buttons switch the mode.
/// </summary>
public class VisualVariable : MonoBehaviour {
	public string owner;
	public string displayName;
	public string value;
	public bool beingSet;
	public Button get;
	public Button set;
	public Text label;

	public void Setup(string ownerName) {
		owner = ownerName;
		showIt ();
	}

	public void ClickedGet() {
		beingSet = false;
		showIt ();
	}

	public void ClickedSet() {
		beingSet = true;
		showIt ();
	}

	void showIt() {
		if (label != null) {
			string shownName = string.IsNullOrEmpty (displayName) ? owner : displayName;
			label.text = beingSet ? shownName + " = " + value : shownName;
		}
	}
}
