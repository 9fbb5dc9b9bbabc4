/*
 * Holds one choice entry: the index of the target node (-1 when unset), its text, a once flag, and
 * a picked flag that only SetAsPicked can set.
 */
using UnityEngine;

public class IndexAndContent
{
    public int index;
    public string content;
    public bool once;

    private bool picked;

    public IndexAndContent()
    {
        index = -1;
        content = string.Empty;
        once = false;
        picked = false;
    }

    public void SetAsPicked()
    {
        picked = true;
        Debug.Log("set as picked");
    }

    public bool Picked()
    {
        return picked;
    }
}
