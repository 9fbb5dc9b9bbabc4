using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the scene creator's layer list: the item's name, whether it shows and whether it is
/// locked in place.
/// </summary>
public class SceneCreatorItemListEntry : MonoBehaviour {
	public GameObject item;
	public Text nameText;
	public Toggle visibilityToggle;
	public Toggle movementToggle;

	public void visibilityChanged(bool isOn) {
		if (item != null) {
			item.SetActive (isOn);
		}
	}

	// The movement toggle shows "locked".
	public void movementChanged(bool isOn) {
		if (item != null) {
			item.GetComponent<AdjustableObject> ().canMove = !isOn;
		}
	}

	public void pressMe() {
		AdjustmentPanelManager.instance.GrabbedLayerItem (gameObject);
	}
}
