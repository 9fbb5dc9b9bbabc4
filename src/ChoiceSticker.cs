/*
 * Manages the choice list of a choice sticker and keeps it matched with the ChoiceStateNode held
 * by the DraggableSticker on the same object. Edits to one choice go through editingIndex, so
 * SetEditing must run before SaceContentChange or ToggleOnce, because its starting value of -1 is
 * not a valid list index. Removing a choice changes both the node's list and the on-screen list,
 * then resizes the sticker through ScaleSize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceSticker : MonoBehaviour
{
    public Transform firstChoice;
    public Transform addChoiceButton;
    public StringNode openResponseOutput;
    public RectTransform choiceHolder;
    public RectTransform stickerFace;
    public Transform background;

    public List<Transform> choices;
    public int choiceIndex = -1;
    private Vector2 offsetOfButton;

    public List<StringNode> choicesOutputNodes;

    bool setup;

    public Toggle openResponseToggle;
    public Toggle closedResponseToggle;
    /// <summary>
    /// Position in choices of the choice being edited; stays -1 until SetEditing finds a match.
    /// </summary>
    private int editingIndex = -1;

    void Start()
    {
        // Setup runs from Start only while setup is still false.
        if(!setup)
        {
            Setup();
        }
    }

    void Setup(string content = "", bool once = false)
    {
    }

    void Update()
    {

    }

    public void UpdateFaceContent(InputField uiInput)
    {
    }

    public void UpdatePopupContent(InputField faceInput)
    {
    }
        

    public void AddEmptyChoice()
    {
        AddChoice(false, string.Empty);
    }

    public void SwitchToOpenResponse()
    {
        openResponseToggle.isOn = true;
        closedResponseToggle.isOn = false;
    }

    public void ChangeResponse(bool huh)
    {
        Debug.Log(huh);
        var dragScript = transform.GetComponent<DraggableSticker>();
        ChoiceStateNode csn = (dragScript.state as ChoiceStateNode);
        // Stores the open-response flag on the node and assigns the node back to the sticker's
        // state.
        csn.openResponseHuh = huh;
        dragScript.state = csn;
        Debug.Log(csn.openResponseHuh);

}

    public void AddChoice(bool fromScript = false, string newContent = "", bool once = false)
    {
    }

    public void RemoveLastChoice()
    {
        // At least one choice is always kept, so a single remaining choice is never removed.
        if (choices.Count > 1)
        {
            var dragScript = transform.GetComponent<DraggableSticker>();
            var csn = (dragScript.state as ChoiceStateNode);
            // The last entry is removed from the node's list and from the UI list, keeping the two
            // lists the same length.
            csn.choices.RemoveAt(csn.choices.Count - 1);
            dragScript.state = csn;

            Transform choiceToRemove = choices[choices.Count - 1];

            Destroy(choiceToRemove.gameObject);

            choices.RemoveAt(choices.Count - 1);
            // The add button is moved to the new last choice, shifted by offsetOfButton.
            addChoiceButton.position = choices[choices.Count - 1].position + VectorExtensions.XYZ(offsetOfButton);
            // Example: with 3 choices, removing one leaves 2, so ScaleSize(-0.16) runs; going from
            // 2 to 1 leaves the size as it is.
            if (choices.Count >= 2)
                ScaleSize(-0.16f);
        }   
    }

    public void SaceContentChange(string content)
    {
        var dragScript = transform.GetComponent<DraggableSticker>();
        var csn = (dragScript.state as ChoiceStateNode);
        // Throws ArgumentOutOfRangeException while editingIndex is still -1.
        csn.choices[editingIndex].content = content;
    }

    public void ToggleOnce(bool toggle)
    {
        var dragScript = transform.GetComponent<DraggableSticker>();
        var csn = (dragScript.state as ChoiceStateNode);
        csn.choices[editingIndex].once = toggle;
    }

    public void SetEditing(Transform choice)
    {
        int index = 0;
        // If several entries match, the last one wins; with no match, editingIndex keeps its
        // previous value.
        foreach (Transform t in choices)
        {
            if (t == choice)
            {
                editingIndex = index;
            }
            index++;
        }
    }

    public void ScaleSize(float amt)
    {
        // Example with amt -0.16: the face moves up 0.16, the background's y scale shrinks by 0.32
        // and it moves up 0.16, and the choice holder moves down 0.16.
        stickerFace.localPosition += new Vector3(0f, -amt, 0f);
        background.localScale += new Vector3(0f, amt * 2, 0f);
        background.localPosition += new Vector3(0f, -amt, 0f);
        choiceHolder.localPosition += new Vector3(0f, amt, 0f);
    }

    public void AddAllFromNode(ChoiceStateNode csn)
    {
        Debug.Log("going");
        // Rebuilds the on-screen choices from the node, passing fromScript true and each choice's
        // once flag.
        foreach (IndexAndContent choice in csn.choices)
        {
            Debug.Log(choice.once);
            AddChoice(true, choice.content, choice.once);
        }
    }
}
