/*
 * Looks up three named children when it starts: the target object, the action index and the
 * parameters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ActionStickerPanel : MonoBehaviour
{
    /// Only setting difference between Action Stickers
    GameObject target;
    GameObject actionID;
    GameObject param;

    void Start()
    {
        // Transform.Find returns null for a missing child, so reading gameObject then throws a
        // NullReferenceException.
        target = this.transform.Find("ActionObject").gameObject;
        actionID = this.transform.Find("ActionIndex").gameObject;
        param = this.transform.Find("ActionParams").gameObject;
    }

}
