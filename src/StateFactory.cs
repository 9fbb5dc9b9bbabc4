/*
 * Creates and copies StateNode objects for stickers. createStateWithPrefab maps a sticker type
 * name to a new node of the matching class and numbers it from a shared counter.
 * cloneStateFromSticker picks a node class from the sticker's head flag or name prefix and copies
 * the sticker's state to a new node at the sticker's position, keeping the original index. The
 * plain create methods build default nodes without numbering them.
 */
using UnityEngine;
using UnityEngine.UI;

public static class StateFactory {
    /// <summary>
    /// Shared counter for every numbered node; it starts at 1.
    /// </summary>
    public static int index = 1;

    public static int ReturnAndIncrementIndex()
    {
        // Increments before returning, so the first call gives 2, then 3, and so on.
        index++;
        return index;
    }
    public static StateNode createStateWithPrefab(string stateType, StickerManager sm)
    {
        StateNode s = null;
        // An unknown type name gives null and uses no number; for example, EndSticker gives an
        // EndStateNode with the next number.
        if (stateType == "DialogueSticker")
        {
            s = new DialogStateNode();
        }
        else if (stateType == "ChoiceSticker")
        {
            s = new ChoiceStateNode();
        }
        else if (stateType == "ActionSticker")
        {
            s = new ActionStateNode();
        }
        else if (stateType == "IfSticker")
        {
            s = new IfStateNode();
        }
        else if (stateType == "EndSticker")
        {
            s = new EndStateNode();
        }
        if (s != null) {
            s.index = ReturnAndIncrementIndex();
        }
        return s;
    }

    public static StateNode cloneStateFromSticker(GameObject sticker)
    {
        // Head stickers are cloned as action nodes whatever their name. Name prefixes are tried in
        // the order Action, Dialog, Choice, If, and any other name returns null. A cast throws if
        // the stored state is another node type.
        if (sticker.GetComponent<DraggableSticker>().isHead || sticker.name.StartsWith("Action"))
        {
            ActionStateNode stickerState = (ActionStateNode) sticker.GetComponent<DraggableSticker>().state;
            return cloneActionState(stickerState, sticker.transform.position);
        }
        else if (sticker.name.StartsWith("Dialog"))
        {
            DialogStateNode stickerState = (DialogStateNode) sticker.GetComponent<DraggableSticker>().state;
            return cloneDialogState(stickerState, sticker.transform.position);
        }
        else if (sticker.name.StartsWith("Choice"))
        {
            ChoiceStateNode stickerState = (ChoiceStateNode) sticker.GetComponent<DraggableSticker>().state;
            return cloneChoiceState(stickerState, sticker.transform.position);
        }
        else if (sticker.name.StartsWith("If"))
        {
            IfStateNode stickerState = (IfStateNode) sticker.GetComponent<DraggableSticker>().state;
            return cloneIfState(stickerState, sticker.transform.position);
        }
        else {
            return null; 
        }
    }

    //Clone functions to clone a scriptor sticker's state at a new position
    private static DialogStateNode cloneDialogState(DialogStateNode stickerState, Vector2 pos)
    {
        DialogStateNode d = new DialogStateNode(stickerState.content, stickerState.owner);
        // The clone keeps the source index, so the original and the clone share the same number.
        d.index = stickerState.index;
        d.posX = pos.x;
        d.posY = pos.y;
        return d;
    }

    private static ChoiceStateNode cloneChoiceState(ChoiceStateNode stickerState, Vector2 pos)
    {
        // Only the content is passed to the new choice node; position and index are set
        // afterwards.
        ChoiceStateNode c = new ChoiceStateNode(stickerState.content);
        c.index = stickerState.index;
        c.posX = pos.x;
        c.posY = pos.y;
        return c;
    }

    private static ActionStateNode cloneActionState(ActionStateNode stickerState, Vector2 pos)
    {
        ActionStateNode a = new ActionStateNode(stickerState.actionTarget, stickerState.actionName);
        a.index = stickerState.index;
        a.pList = stickerState.pList;
        a.posX = pos.x;
        a.posY = pos.y;
        return a;
    }

    private static IfStateNode cloneIfState(IfStateNode stickerState, Vector2 pos)
    {
        IfStateNode i = new IfStateNode();
        i.index = stickerState.index;
        // Copies the false branch target, the comparison symbol and both operands.
        i.nextF = stickerState.nextF;
        i.sym = stickerState.sym;
        i.left = stickerState.left;
        i.right = stickerState.right;
        i.posX = pos.x;
        i.posY = pos.y;
        return i;
    }

    /// <summary>
    /// Unlike createStateWithPrefab, these leave index at its default value.
    /// </summary>
    public static StateNode createDialogNode()
    {
        DialogStateNode s = new DialogStateNode();
        return s;
    }

    public static StateNode createChoiceNode()
    {
        ChoiceStateNode s = new ChoiceStateNode();
        return s;
    }

    public static StateNode createActionNode()
    {
        ActionStateNode s = new ActionStateNode();
        return s;
    }
}
