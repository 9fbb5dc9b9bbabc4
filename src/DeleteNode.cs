/*
 * Passes a press on to scc, asking it to delete the clc choice line.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteNode : MonoBehaviour {

    public StickerControl_Choice scc;
    public ChoiceLineControl clc;

    public RectTransform myRT;
    public Image myImage;

    public void mouseDown()
    {
        scc.deleteChoice(clc);
    }
}
