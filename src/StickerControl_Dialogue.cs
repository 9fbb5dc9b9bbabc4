/*
 * Builds the editor panel for a dialogue node: a speaker dropdown, a Speaking toggle and a text
 * field for the spoken line. Each control writes its changes into the selected node when one is
 * set. The text field is resized to fit its wrapped lines on setup and on every edit.
 * redoDependencies hides the toggle while the first dropdown option is chosen, then asks sc to
 * recompute its height.
 */
using UnityEngine;
using UnityEngine.UI;


public class StickerControl_Dialogue : MonoBehaviour {

	public StickerControl sc;
	DialogStateNode sn; //selected node
	InputField spokenTextField; //text input field

	Toggle firstToggle; //character speaking

	Dropdown firstDropdown; //character speaker

	Text subtitleText1;
	Text subtitleText2;

	public void setItUp(DialogStateNode dsn) {
		
		sn = dsn;
		
		sc.titleText.text = "Dialogue";

		if (sn != null && sn.name != null && sn.name != string.Empty && sn.name != "Dialogue") {
			sc.titleText.text = "Dialogue: " + sn.name;

		}

		subtitleText1 = sc.addText();
		subtitleText1.text = "Speaker:";
		
		firstDropdown = sc.addDropdown();
		
		ScriptorControl.instance.objectList.initOwnerList (firstDropdown, true);
		
		if (sn != null) {
			//if we've been handed an object, find it
			int c = 0;
			// ci stays -1 if no option matches the node's owner, which leaves the dropdown's
			// default selection. If several options match, the last one is used.
			int ci = -1;
			foreach (Dropdown.OptionData mdd in firstDropdown.options) {
				if (mdd.text == sn.owner) {
					ci = c;
				}
				c++;
			}
			
			if (ci >= 0) {
				firstDropdown.value = ci;
			}
		}
		
		firstDropdown.onValueChanged.AddListener ((int value) => { dropdown1Changed(value); });

		firstToggle = sc.addToggle ();
		if (sn != null) {
			firstToggle.isOn = sn.speaking;
		} else {
			firstToggle.isOn = true;
		}
		firstToggle.transform.FindChild("Label").GetComponent<Text>().text = "Speaking";

		firstToggle.onValueChanged.AddListener ((bool value) => { toggle1Changed(value); });

		subtitleText2 = sc.addText();
		subtitleText2.text = "Dialogue:";
		
		spokenTextField = sc.addInputField();
		if (sn != null) {
			spokenTextField.text = sn.content;
		} else {
			spokenTextField.text = string.Empty;
		}

		spokenTextField.onValueChanged.AddListener ((string value) => { field1Changed(value); } );


		//ho boy, reformat its size...
		Canvas.ForceUpdateCanvases();
		// The canvas is forced to update first so the text generator's line count reflects the
		// current text. The height is max(50, lines*17+20): 3 lines give 71, while 1 line gives 37
		// and is raised to 50.
		int numLines = spokenTextField.transform.FindChild("Text").GetComponent<Text>().cachedTextGenerator.lines.Count;
		
		spokenTextField.GetComponent<RectTransform>().sizeDelta = new Vector2(209,Mathf.Max(50,numLines * 17f + 20f));
		redoDependencies();
	}

	public void dropdown1Changed(int value) {
		if (sn != null) {
			sn.owner = firstDropdown.options [value].text;
		}
		redoDependencies ();
	}

	public void toggle1Changed(bool value) {
		if (sn != null) {
			sn.speaking = value;
		}
		redoDependencies ();
	}

	public void field1Changed(string value) {

		if (sn != null) {
			sn.content = value;
		}

		//ho boy, reformat its size...
		Canvas.ForceUpdateCanvases();
		int numLines = spokenTextField.transform.FindChild("Text").GetComponent<Text>().cachedTextGenerator.lines.Count;
		
		spokenTextField.GetComponent<RectTransform>().sizeDelta = new Vector2(209,Mathf.Max(50,numLines * 17f + 20f));
		redoDependencies();
	}

	void redoDependencies() {


		firstToggle.gameObject.SetActive (firstDropdown.value != 0);

		sc.resetHeight();
	}

}
