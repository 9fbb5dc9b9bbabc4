/*
 * Fills one project entry with its title, last-edited text and thumbnail, and forwards its presses
 * to TitleScreenControl, naming the project by the title text it shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProjectButtonControl : MonoBehaviour {

	public TitleScreenControl tsc;
	public Text titleText;
	public Text lastEditedText;
	public Image sceneImage;
	public RectTransform myRect;

	public void setMe(string titleName, string lastEdited, string imageName) {
		titleText.text = titleName;
		lastEditedText.text = "Last Edited: "+lastEdited;
		sceneImage.name = imageName;
		sceneImage.sprite = GameControl.instance.resources.GetBackgroundSprite(imageName);
	}

	public void setMeNew() {
	}

	public void hitMe() {
		// A button with no title text is taken as the new-project entry, so it creates a project
		// rather than opening one.
		if(titleText == null) {
			tsc.hitNewProject ();
		} else {
			tsc.hitThisProject (titleText.text);
		}
	}

	public void playMe() {
		tsc.playThisProject(titleText.text);
	}
	
	public void duplicateMe() {
		tsc.duplicateThisProject(titleText.text);
	}

	public void editMe() {
		tsc.hitThisProject(titleText.text);
	}

	public void deleteMe() {
		tsc.deleteThisProject(titleText.text);
	}
}
