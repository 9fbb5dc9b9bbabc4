/*
 * Builds the UI of an End sticker for an EndStateNode. A dropdown lists "None" followed by the
 * scene titles saved under the current project, and the chosen title is stored in sn.nextScript.
 * The transition-text field is shown only while a next scene other than "None" is set. Its text is
 * stored in sn.transitionText, and the field grows with the text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StickerControl_End : MonoBehaviour
{
    private const float LINE_SPACING = 17f;

    public StickerControl sc;
    private EndStateNode sn;

    private InputField spokenTextField;

    private Toggle firstToggle;
    private Dropdown firstDropdown;

    private Text subtitleText1;
    private Text subtitleText2;

    public void setItUp(EndStateNode esn)
    {
        sn = esn;
        sc.titleText.text = "End";
        if (sn != null && sn.name != null && sn.name != string.Empty && sn.name != "End")
        {
            sc.titleText.text = "End: " + sn.name;
        }

        subtitleText1 = sc.addText();
        subtitleText1.text = "Next Scene:";
        firstDropdown = sc.addDropdown();
        ScriptorControl.instance.objectList.initOwnerList(firstDropdown, true);
        List<string> tempNames = new List<string>();
        tempNames.Add("None");
        int firstDropdownToValue = 0;
        var mylist = SaveToPrefs.grabSceneInfoList(GameControl.instance.projectName);
        for (int i = 0; i < mylist.Count;i++)
        {
            tempNames.Add(mylist[i].title);
            if(sn != null && mylist[i].title == sn.nextScript)
            {
                // The offset of 1 skips "None" at index 0: a match on the third title (i = 2)
                // selects option 3. With no match the dropdown stays on "None".
                firstDropdownToValue = i + 1;
            }
        }
        firstDropdown.ClearOptions();
        firstDropdown.AddOptions(tempNames);
        // The value is set before the listener is added, so setup does not write back to the node.
        firstDropdown.value = firstDropdownToValue;
        firstDropdown.onValueChanged.AddListener(delegate { dropdown1Changed(firstDropdown.value); });




        subtitleText2 = sc.addText();
        subtitleText2.text = "Transition Text:";

        spokenTextField = sc.addInputField();
        if (sn != null)
        {
            spokenTextField.text = sn.transitionText;
        }
        else
        {
            spokenTextField.text = string.Empty;
        }
        spokenTextField.onValueChanged.AddListener(delegate { field1Changed(spokenTextField.text); });
        // Starts at 30 high; field1Changed resizes it after the first edit.
        spokenTextField.GetComponent<RectTransform>().sizeDelta = new Vector2(209, Mathf.Max(30, 0));

        redoDependencies();
    }

    public void dropdown1Changed(int value)
    {
        if (sn != null)
        {
            // Stores the option's text, so choosing the first option stores the string "None".
            sn.nextScript = firstDropdown.options[value].text;
        }
        redoDependencies();
    }

    public void field1Changed(string value)
    {
        if (sn != null)
        {
            sn.transitionText = value;
        }

        Canvas.ForceUpdateCanvases();

        int numLines = spokenTextField.transform.FindChild("Text").GetComponent<Text>().cachedTextGenerator.lines.Count;

        // Never below 50: two lines give 54 and four give 88.
        spokenTextField.GetComponent<RectTransform>().sizeDelta = new Vector2(209, Mathf.Max(50, numLines * LINE_SPACING + 20));
        redoDependencies();
    }

    private void redoDependencies()
    {
        // Only the literal "None" hides the field; a null nextScript on a non-null node counts as
        // having a next scene.
        var hasNext = sn != null && sn.nextScript != "None";
        subtitleText2.gameObject.SetActive(hasNext);
        spokenTextField.gameObject.SetActive(hasNext);
        sc.resetHeight();
    }
}
