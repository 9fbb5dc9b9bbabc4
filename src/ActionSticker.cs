/*
 * Keeps an action sticker's face in step with its popup editor. Update copies the object, action
 * and three input titles from the popup texts to the face texts every frame, so the popup is
 * always the source for these labels. The three input field values are copied only when
 * UpdateFaceInputs or UpdatePopupInputs is called, and each of those copies in one fixed
 * direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionSticker : MonoBehaviour
{

    public Text faceObject;
    public Text faceAction;
    public Text popupObject;
    public Text popupAction;

    public Text faceInput1Title;
    public Text faceInput2Title;
    public Text faceInput3Title;
    public Text popupInput1Title;
    public Text popupInput2Title;
    public Text popupInput3Title;

    public InputField faceInput1;
    public InputField faceInput2;
    public InputField faceInput3;

    public InputField popupInput1;
    public InputField popupInput2;
    public InputField popupInput3;

    public ListBox params1LB;
    public Toggle param1Loop;
    public Toggle param2Wait;


    public void Start()
    {
        
    }

    void Update()
    {
        // The face titles are overwritten every frame, so any text set on them directly is
        // replaced on the next frame.
        faceInput1Title.text = popupInput1Title.text;
        faceInput2Title.text = popupInput2Title.text;
        faceInput3Title.text = popupInput3Title.text;

        faceObject.text = popupObject.text;
        faceAction.text = popupAction.text;

    }

    public void UpdateFaceInputs()
    {
        // Copies the popup values onto the face; UpdatePopupInputs below does the reverse.
        faceInput1.text = popupInput1.text;
        faceInput2.text = popupInput2.text;
        faceInput3.text = popupInput3.text;
    }

    public void UpdatePopupInputs()
    {
        popupInput1.text = faceInput1.text;
        popupInput2.text = faceInput2.text;
        popupInput3.text = faceInput3.text;
    }

}
