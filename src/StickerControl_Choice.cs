/*
 * Builds and maintains the editor UI of a Choice sticker for a ChoiceStateNode. A dropdown
 * switches between a list of option lines and a single open response that stores player input in a
 * variable. Edits are written straight into sn.choices by position, so choiceList and sn.choices
 * must stay index-aligned, and option i uses sc.outputNodes[i]. redoDependencies runs after every
 * change: it re-parents output node 0, sets which widgets show, drops links the current mode
 * cannot use, refreshes the variable type label and refits the sticker. setItUp must run first,
 * since every handler relies on the widgets it creates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StickerControl_Choice : MonoBehaviour
{
    /// <summary>
    /// Height per wrapped text line; an input field is sized to max(22, lines × 17 + 20), so three
    /// lines give 71.
    /// </summary>
    private const float LINE_SPACING = 17f;

    public StickerControl sc;
    private ChoiceStateNode sn;

    private InputField variableToChange;

    private Toggle firstToggle;

    private Text whichTypeTitle;
    private Dropdown whichTypeDropdown;

    private Text variableTitle;
    private Text variableTypeTitle;


    VarType variableType;

    private Button addChoiceButton;

    private List<ChoiceLineControl> choiceList;
    private ChoiceLineControl openResponseLine;

    public int choiceIndex;


    public void setItUp(ChoiceStateNode csn)
    {
        sn = csn;
        sc.titleText.text = "Choice";
        if (sn != null && sn.name != null && sn.name != string.Empty && sn.name != "Choice")
        {
            sc.titleText.text = "Choice: " + sn.name;
        }

        whichTypeTitle = sc.addText();
        whichTypeTitle.text = "Type of Input:";

        whichTypeDropdown = sc.addDropdown();
        List<string> tempNames = new List<string>();
        tempNames.Add("Choices");
        tempNames.Add("Open Response");
        whichTypeDropdown.ClearOptions();
        whichTypeDropdown.AddOptions(tempNames);
        whichTypeDropdown.value = 0;
        if (sn.openResponseHuh)
        {
            whichTypeDropdown.value = 1;
        }
        else
        {
            whichTypeDropdown.value = 0;
        }
        // The listener is added after the initial value is set, so setup does not trigger
        // typeChanged.
        whichTypeDropdown.onValueChanged.AddListener(delegate { typeChanged(whichTypeDropdown.value); });




        // The open-response line is built first; its string node is the output node that the first
        // option later shares.
        openResponseLine = AddOpenResponse();

        choiceList = new List<ChoiceLineControl>();


        addChoiceButton = sc.addButton();

        addChoiceButton.transform.GetChild(0).GetComponent<Text>().text = "Add Option";
        addChoiceButton.onClick.AddListener(AddBlankChoice);

        variableTitle = sc.addText();
        variableTitle.text = "Player input sets this variable:";

        variableToChange = sc.addInputField();
        if (sn != null)
        {
            variableToChange.text = sn.variableToChange;
        }
        else
        {
            variableToChange.text = string.Empty;
            variableType = VarType.None;
        }
        variableToChange.GetComponent<RectTransform>().sizeDelta = new Vector2(209, 30);

        variableToChange.onValueChanged.AddListener(delegate { variableToChanged(variableToChange.text); });

        variableTypeTitle = sc.addText();

        redoDependencies();
    }

    /// <summary>
    /// The links that the new mode drops, and output 0's link, are taken off the node while it is
    /// still in the old mode, so each clear resets the field it was saved in; output 0's link stays
    /// drawn and is saved again in the new mode.
    /// </summary>
    public void typeChanged(int value)
    {
        // The dropdown already holds the new value here, so redoDependencies clears links for the
        // new mode while sn.openResponseHuh still names the old one.
        redoDependencies();
        StringNode kept = sc.outputNodes[0].connectedNodes.Count > 0 ? sc.outputNodes[0].connectedNodes[0] : null;
        if (kept != null) sc.updateNodeConnection(sc.outputNodes[0], null);
        sn.openResponseHuh = value == 1;
        if (kept != null) sc.updateNodeConnection(sc.outputNodes[0], kept);
    }

    public void variableToChanged(string value)
    {
        // Only the cleaned name is stored; the field keeps the raw text the user typed.
        sn.variableToChange = VariableControl.cleanVariableName(value);
        redoDependencies();
    }



    public void AddBlankChoice()
    {
        AddChoice();
    }
    public void AddChoice(bool fromScript = false, string newContent = "", bool once = false)
    {
        // With fromScript true, a line is built for an entry that sn.choices already holds, so no
        // entry is added.
        if(!fromScript)
            sn.choices.Add(new IndexAndContent());

        ChoiceLineControl choiceLine = new ChoiceLineControl();
        choiceLine.typeIs = ChoiceLineControl.CHOICE_TEXT;
        choiceLine.titleIs = sc.addText();
        // Labels are 1-based: the third line added reads "Option 3:".
        int neededIndex = choiceList.Count + 1;
        choiceLine.titleIs.text = "Option " + neededIndex + ":";

        choiceLine.wordsInput = sc.addInputField();
        choiceList.Add(choiceLine);


        choiceLine.onceToggle = sc.addToggle();
        choiceLine.onceToggle.isOn = once;
        choiceLine.onceToggle.transform.FindChild("Label").GetComponent<Text>().text = "Only Once";
        choiceLine.onceToggle.onValueChanged.AddListener(delegate { onceToggleChanged(choiceLine.onceToggle.isOn, choiceLine); });

        choiceLine.wordsInput.text = newContent;
        choiceLine.wordsInput.onValueChanged.AddListener(delegate { choiceWordsChanged(choiceLine.wordsInput.text, choiceLine); });

        // Forces a layout pass so cachedTextGenerator reflects the new text before its lines are
        // counted.
        Canvas.ForceUpdateCanvases();

        int numLines = choiceLine.wordsInput.transform.FindChild("Text").GetComponent<Text>().cachedTextGenerator.lines.Count;

        choiceLine.wordsInput.GetComponent<RectTransform>().sizeDelta = new Vector2(209, Mathf.Max(22, numLines * LINE_SPACING + 20));

        // The first option gets no node of its own, because it reuses output node 0.
        if (choiceList.Count != 1)
            sc.addStringNode(choiceLine.wordsInput.transform);
        choiceLine.deleteButton = sc.addDeleteNode(choiceLine, this);

        // Pads sn.choices to one entry per option line; only the new line's entry carries
        // newContent and once, the rest are blank.
        if (!fromScript)
        {
            while(sn.choices.Count < choiceList.Count)
            {
                if (sn.choices.Count == choiceList.Count - 1)
                {
                    var indexToAdd = new IndexAndContent();
                    indexToAdd.index = -1;
                    indexToAdd.content = newContent;
                    indexToAdd.once = once;
                    sn.choices.Add(indexToAdd);
                }
                else
                {
                    var indexToAdd = new IndexAndContent();
                    indexToAdd.index = -1;
                    indexToAdd.content = string.Empty;
                    indexToAdd.once = false;
                    sn.choices.Add(indexToAdd);
                }
            }
        }
        redoDependencies();
    }

    /// <summary>
    /// Creates the open-response line, hidden at first; only its title and output node are ever
    /// shown, because setVisible shows the other widgets only on option lines.
    /// </summary>
    public ChoiceLineControl AddOpenResponse()
    {
        ChoiceLineControl choiceLine = new ChoiceLineControl();
        choiceLine.typeIs = ChoiceLineControl.OPEN_TEXT;
        choiceLine.titleIs = sc.addText();
        choiceLine.titleIs.text = string.Empty;

        choiceLine.wordsInput = sc.addInputField();
        choiceLine.onceToggle = sc.addToggle();
        Canvas.ForceUpdateCanvases();
        sc.addStringNode(choiceLine.titleIs.transform);
        choiceLine.deleteButton = sc.addDeleteNode(choiceLine, this);
        choiceLine.setVisible(false);

        return choiceLine;
    }

    private void redoChoiceTitles()
    {
        
        // Renumbers after a deletion: removing option 2 of 3 turns "Option 3:" into "Option 2:".
        for (int i = 0; i < choiceList.Count; i++)
        {
            var neededIndex = i + 1;
            choiceList[i].titleIs.text = "Option " + neededIndex + ":";
        }
    }
    public void deleteChoice(ChoiceLineControl clc)
    {
        // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
        for(int i = choiceList.Count - 1; i >= 0; i--)
        {
            if(choiceList[i] == clc)
            {
                choiceList.RemoveAt(i);

                // delete nodes; output node 0 stays (for the open response) only when no option is left
                if (i != 0 || choiceList.Count > 0)
                {
                    // Removes this option's node. When option 0 goes while others remain, the next
                    // option's node moves into slot 0 and becomes the shared node.
                    var foundNode = sc.outputNodes[i];
                    sc.outputNodes.RemoveAt(i);
                    foundNode.clearLines();
                }
                else
                {
                    // When the last option goes, node 0 is kept for the open response: its links
                    // are cleared and it goes back under the open-response title.
                    sc.outputNodes[0].clearLines();
                    sc.outputNodes[0].myRT.SetParent(openResponseLine.titleIs.GetComponent<RectTransform>());
                }

                // Hides the widgets at once, because Destroy only takes effect at the end of the
                // frame and the layout is rebuilt below in this same call.
                clc.wordsInput.gameObject.SetActive(false);
                clc.titleIs.gameObject.SetActive(false);
                clc.onceToggle.gameObject.SetActive(false);
                Destroy(clc.wordsInput.gameObject);
                Destroy(clc.deleteButton.gameObject);
                Destroy(clc.titleIs.gameObject);
                Destroy(clc.onceToggle.gameObject);


                // Removes the matching entry so sn.choices stays aligned with choiceList.
                sn.choices.RemoveAt(i);
            }
        }

        redoChoiceTitles();

        Canvas.ForceUpdateCanvases();
        redoDependencies();
    }



    public void dropdown1Changed(int value)
    {
        redoDependencies();
    }

    public void toggle1Changed(bool value)
    {
        redoDependencies();
    }

    public void onceToggleChanged(bool value, ChoiceLineControl clc)
    {
        for(int i = 0; i < choiceList.Count; i++)
        {
            // Finds the line by reference; its position is the index of its entry in sn.choices.
            if(choiceList[i] == clc)
            {
                sn.choices[i].once = value;
            }
        }
    }
    public void choiceWordsChanged(string value, ChoiceLineControl clc)
    {
        Debug.Log("field: " + value);
        Canvas.ForceUpdateCanvases();

        int numLines = clc.wordsInput.transform.FindChild("Text").GetComponent<Text>().cachedTextGenerator.lines.Count;

        clc.wordsInput.GetComponent<RectTransform>().sizeDelta = new Vector2(209, Mathf.Max(22, numLines * LINE_SPACING + 20));

        for(int i = 0; i < choiceList.Count; i++)
        {
            if (choiceList[i] == clc)
            {
                sn.choices[i].content = value;
            }
        }
        redoDependencies();
    }

    public void redoDependencies()
    {
        // OPEN_TEXT is 1, the dropdown index of "Open Response".
        bool isOpenResponse = whichTypeDropdown.value == ChoiceLineControl.OPEN_TEXT;

        if (isOpenResponse || (choiceList.Count == 0))
        {
            // Node 0 sits on the open-response title in open mode or when there are no options,
            // and on the first option's field otherwise. A y of 0 lines it up with its new parent.
            sc.outputNodes[0].myRT.SetParent(openResponseLine.titleIs.GetComponent<RectTransform>());
            sc.outputNodes[0].myRT.anchoredPosition = new Vector2(sc.outputNodes[0].myRT.anchoredPosition.x, 0);
        }
        else
        {
            sc.outputNodes[0].myRT.SetParent(choiceList[0].wordsInput.transform.GetComponent<RectTransform>());
            sc.outputNodes[0].myRT.anchoredPosition = new Vector2(sc.outputNodes[0].myRT.anchoredPosition.x, 0);
        }

        if(openResponseLine != null)
        {
            openResponseLine.setVisible(isOpenResponse);
        }
        for (int i = 0; i < choiceList.Count; i++)
        {

            choiceList[i].setVisible(!isOpenResponse);
        }

        if (isOpenResponse)
        {
            // In open mode only node 0 is used, so links from every other node are cleared.
            for (int i = 1; i < sc.outputNodes.Count; i++)
            {
                sc.outputNodes[i].clearLines();
            }
        }
        else if (sc.outputNodes.Count > choiceList.Count)
        {
            // In choice mode with zero options, the one remaining node has no option to belong to,
            // so its link is cleared.
            sc.outputNodes[0].clearLines();
        }
        addChoiceButton.gameObject.SetActive(!isOpenResponse);

        variableTitle.gameObject.SetActive(isOpenResponse);
        variableToChange.gameObject.SetActive(isOpenResponse);
        variableTypeTitle.gameObject.SetActive(isOpenResponse);


        if(isOpenResponse)
        {
            // Any type other than the four checked below is shown as "doesn't exist".
            variableType = VariableControl.getVariableAtom(sn.variableToChange).type;
            string typeString = "doesn't exist";
            if (variableType == VarType.Boolean)
            {
                typeString = "boolean";
            }
            if (variableType == VarType.Float)
            {
                typeString = "float";
            }
            if (variableType == VarType.Int)
            {
                typeString = "integer";
            }
            if (variableType == VarType.String)
            {
                typeString = "string";
            }

            variableTypeTitle.text = "(" + typeString + ")";
        }

        // Keeps the Add Option button below any lines appended since.
        addChoiceButton.transform.SetAsLastSibling();

        sc.updateRelevantLines();
        sc.resetHeight();
    }
}



/// <summary>
/// Holds the widgets of one line of the Choice sticker. typeIs decides which of them setVisible may
/// show.
/// </summary>
public class ChoiceLineControl
{
    public const int CHOICE_TEXT = 0;
    public const int OPEN_TEXT = 1;

    public int typeIs;
    public Text titleIs;
    public InputField wordsInput;
    public DeleteNode deleteButton;
    public Toggle onceToggle;

    public void setVisible(bool really)
    {
        titleIs.gameObject.SetActive(really);
        // On the open-response line only the title can be shown; its input, delete button and
        // toggle stay hidden.
        wordsInput.gameObject.SetActive(really && typeIs == CHOICE_TEXT);
        deleteButton.gameObject.SetActive(really && typeIs == CHOICE_TEXT);
        onceToggle.gameObject.SetActive(really && typeIs == CHOICE_TEXT);
    }
}
