/*
 * Builds the editor panel for an action node, adding through sc a title, a dropdown of target
 * objects, a dropdown of that object's actions and three parameter fields. Each control writes its
 * changes straight into the selected node. redoDependencies hides the action dropdown while the
 * target is None, then has sc recompute its height. setItUp must run before any handler, since it
 * creates the controls those handlers use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class StickerControl_Action : MonoBehaviour {

	public StickerControl sc;
	ActionStateNode sn; //selected node
	InputField spokenTextField; //text input field

	Toggle firstToggle;

	Dropdown objectDropdown;
	Dropdown actionDropdown;

	Text subtitleText1;
	Text subtitleText2;
	Text subtitleText3;

	List<InputField> paramList;
	List<Text> paramTitleList;

	Dropdown paramDropdown;

	public void setItUp(ActionStateNode asn) {
		
		sn = asn;
		
		sc.titleText.text = "Action";
		
		if (sn != null && sn.name != null && sn.name != string.Empty && sn.name != "Action") {
			sc.titleText.text = "Action: " + sn.name;
			
		}


		subtitleText1 = sc.addText();
		subtitleText1.text = "Object:";

		objectDropdown = sc.addDropdown ();
		ScriptorControl.instance.objectList.initObjectList (objectDropdown);

		sc.setDropDown (objectDropdown, sn.actionTarget);

		objectDropdown.onValueChanged.AddListener ((int value) => { objectChanged(value); } );


		subtitleText2 = sc.addText();
		subtitleText2.text = "Action:";


		actionDropdown = sc.addDropdown ();

		
		// The options come from the scene object whose refrenceName matches the node's target:
		// None first, then every action name on each of its DetectableAndPlayable components. If
		// several objects match, the last one's options remain. If none match, the dropdown keeps
		// whatever options addDropdown gave it.
		List<GameObject> theList = SceneSaveLoad.instance.sceneStuff;
		foreach (GameObject go in theList) {
			if (go.GetComponent<GenericObjectActions>().refrenceName == sn.actionTarget) {

				DetectableAndPlayable[] detectables = go.GetComponents<DetectableAndPlayable>();
				if (detectables != null) {

					List<Dropdown.OptionData> theOptions = new List<Dropdown.OptionData>();
					theOptions.Add( new Dropdown.OptionData("None"));

					foreach (DetectableAndPlayable d in detectables) {
						foreach (MadAction ma in d.actions) {
							theOptions.Add(new Dropdown.OptionData(ma.name));
						}
					}

					actionDropdown.ClearOptions();
          actionDropdown.AddOptions(theOptions);
				}

			}
		}

    sc.setDropDown(actionDropdown, sn.actionName);

		actionDropdown.onValueChanged.AddListener ((int value) => { actionChanged(value); } );


		paramList = new List<InputField> ();
		paramTitleList = new List<Text> ();
		for (int i=0;i<3;i++) {
			paramTitleList.Add( sc.addText ());
			paramList.Add( sc.addInputField ());
		
			if (sn.pList != null && sn.pList.Count > i) {
				paramTitleList[i].text = sn.pList[i] + ":";
				paramList[i].text = sn.pList[i];
			}

      // Each index gets its own listener that passes a constant 0, 1 or 2, because a lambda
      // capturing i would see the loop variable's final value of 3.
      if (i == 0) {
        paramList[i].onValueChanged.AddListener((string value) =>
        {
          paramChanged(value, 0);
        });
      }

      if (i == 1) {
        paramList[i].onValueChanged.AddListener((string value) =>
        {
          paramChanged(value, 1);
        });
      }

      if (i == 2) {
        paramList[i].onValueChanged.AddListener((string value) =>
        {
          paramChanged(value, 2);
        });
      }
			
			// Max(30,0) always gives a fixed height of 30.
			paramList[i].GetComponent<RectTransform>().sizeDelta = new Vector2(209,Mathf.Max(30,0));
		}

		bringUpParameters (ScriptorControl.instance.objectList.Parameters (sn.actionTarget, sn.actionName));

		redoDependencies();
	}

	public void objectChanged(int value) {
		if (sn != null) {
			sn.actionTarget = objectDropdown.options [value].text;
			ScriptorControl.instance.objectList.SetActionList( sn.actionTarget, actionDropdown );
		}
		redoDependencies ();
	}

	public void actionChanged(int value) {
		if (sn != null) {
			sn.actionName = actionDropdown.options [value].text;
      bringUpParameters(ScriptorControl.instance.objectList.Parameters(sn.actionTarget, sn.actionName));
		}
		redoDependencies ();
	}

  public void paramChanged(string value, int index)
  {
    if (sn.pList == null)
    {
      sn.pList = new List<string>();
    }

    // Pads the list to three entries before writing, so any index from 0 to 2 is in range. For
    // example, a list with one entry gains two empty strings before [index] is set. Lists that
    // already hold three or more entries are left as they are.
    if (sn.pList.Count < 3)
    {
      sn.pList.Add(string.Empty);
      if (sn.pList.Count < 3)
      {
        sn.pList.Add(string.Empty);
        if (sn.pList.Count < 3)
        {
          sn.pList.Add(string.Empty);
        }
      }
    }
    Debug.Log(sn.pList.Count + ", " + index);
    sn.pList[index] = value;

  }


  /// <summary>
  /// Shows one field per name and hides the rest, setting the first child Text of each shown field
  /// to its name. When names is null, all fields are hidden. The title texts are hidden in every
  /// branch.
  /// </summary>
  private void bringUpParameters(string[] names) {

		int ci = 0;
		foreach (InputField ipf in paramList) {
			if (names != null) {
				if (ci < names.Length) {

					paramTitleList[ci].gameObject.SetActive(false);
					ipf.gameObject.SetActive(true);
					ipf.gameObject.GetComponentInChildren<Text>().text = names[ci];
				} else {
					ipf.gameObject.SetActive(false);
					paramTitleList[ci].gameObject.SetActive(false);
				}
			} else {
				paramTitleList[ci].gameObject.SetActive(false);
				ipf.gameObject.SetActive(false);
			}
			
			ci++;
		}
	}

	private void redoDependencies() {
	
		actionDropdown.gameObject.SetActive (sn.actionTarget != "None");
		
		sc.resetHeight();
	}
}
