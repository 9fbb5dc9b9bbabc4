/*
 * Fills a Start sticker with its title, using the node's name when that name is neither empty nor
 * "Start", adds a fixed line of text, then refits the sticker's height.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StickerControl_Start : MonoBehaviour
{
    public StickerControl sc;
    private StateNode sn;
    public void setItUp(StateNode theSN)
    {
        sn = theSN;
        sc.titleText.text = "Start";
        if (sn != null && sn.name != null && sn.name != string.Empty && sn.name != "Start")
        {
            sc.titleText.text = "Start: " + sn.name;
        }
        sc.addText().text = "The scene begins here.";

        redoDependencies();
    }

    private void redoDependencies()
    {
        sc.resetHeight();
    }
}
