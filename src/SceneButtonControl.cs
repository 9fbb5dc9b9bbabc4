using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One scene in the project screen's list; the button without a title text makes a new scene.
/// </summary>
public class SceneButtonControl : MonoBehaviour {

	// Stands in for the system clipboard: copied scene JSON, kept for this run only.
	public static string clipboard = string.Empty;

	public RectTransform myRect;
	public ProjectScreenControl psc;
	public Text titleText;
	public Text lastEditText;
	public Image thumbnail;

	public void setMe(string title, string lastEdit, string thumbnailName) {
		titleText.text = title;
		lastEditText.text = "Last Edited: " + lastEdit;
		thumbnail.sprite = GameControl.instance.resources.GetBackgroundSprite (thumbnailName);
	}

	public void hitMe() {
		if (titleText == null) {
			psc.hitNewScene ();
		} else {
			psc.hitThisScene_layout (titleText.text);
		}
	}

	public void layoutMe() {
		psc.hitThisScene_layout (titleText.text);
	}

	public void scriptMe() {
		psc.hitThisScene_scriptor (titleText.text);
	}

	public void playMe() {
		psc.hitThisScene_play (titleText.text);
	}

	public void duplicateMe() {
		psc.duplicateThisScene (titleText.text);
	}

	public void deleteMe() {
		psc.deleteThisScene (titleText.text);
	}

	public void copyMe() {
		clipboard = psc.grabSceneJSON (this);
	}

	/// <summary>
	/// Goes the way of a paste that arrives later: the project screen blocks input, then hands the
	/// text back through finishPaste.
	/// </summary>
	public void pasteMe() {
		if (string.IsNullOrEmpty (clipboard)) {
			return;
		}
		psc.javascriptTrigger = this;
		psc.blockPanel.SetActive (true);
		psc.finishPaste (clipboard);
	}

	public void finishPaste(string json) {
		psc.setSceneJSON (this, json);
		psc.populateScenes ();
	}
}
