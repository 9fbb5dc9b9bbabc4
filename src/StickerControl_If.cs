/*
 * Builds the UI of an If/Then sticker for an IfStateNode: a field for the statement, stored in
 * sn.sym, a help paragraph, and two labelled outputs for the true and false branches. Every edit
 * refits the sticker's height.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StickerControl_If : MonoBehaviour
{
    public StickerControl sc;
    private IfStateNode sn;

    private Text subtitleText1;
    private Text subtitleText2;
    private Text subtitleText3;

    private InputField spokenTextField;
    
    public void setItUp(IfStateNode isn)
    {
        sn = isn;
        sc.titleText.text = "If/Then";
        if (sn != null && sn.name != null && sn.name != string.Empty && sn.name != "If/Then")
        {
            sc.titleText.text = "If/Then: " + sn.name;
        }

        subtitleText1 = sc.addText();
        subtitleText1.text = "Statement to Check:";

        spokenTextField = sc.addInputField();
        if (sn != null)
        {
            spokenTextField.text = sn.sym;
        }
        else
        {
            spokenTextField.text = string.Empty;
        }
        // The listener is added after the text is filled in, so setup does not write back to the
        // node.
        spokenTextField.onValueChanged.AddListener(delegate { field1Changed(spokenTextField.text); });
        spokenTextField.GetComponent<RectTransform>().sizeDelta = new Vector2(209, Mathf.Max(30, 0));


        var introText = sc.addText();
        introText.alignment = TextAnchor.UpperLeft;
        // A fixed height of 150 with overflow allowed lets the long help text show in full instead
        // of being clipped.
        introText.rectTransform.sizeDelta = new Vector2(introText.rectTransform.sizeDelta.x, 150);
        introText.verticalOverflow = VerticalWrapMode.Overflow;
        introText.text = "Statement can simply be a variable {variable_name} that's \"true\" or \"false\", or a comparison of number values using =, >, <, >=, <=, or !=. Operations like +, -, *, / are also allowed.";



        subtitleText2 = sc.addText();
        subtitleText2.text = "If it's TRUE:";
        // The TRUE output node is added before the FALSE one, so the sticker's outputs are in that
        // order.
        sc.addStringNode(subtitleText2.transform);

        // An empty text used as vertical spacing between the two branches.
        var spacerText = sc.addText();

        subtitleText3 = sc.addText();
        subtitleText3.text = "If it's FALSE:";
        sc.addStringNode(subtitleText3.transform);

        redoDependencies();
    }

    public void field1Changed(string value)
    {
        if (sn != null)
        {
            sn.sym = value;
        }

        redoDependencies();
    }

    private void redoDependencies()
    {
        sc.resetHeight();
    }
}
