/*
 * A connection point on a sticker that links to other points through lines. setUp must run first,
 * since it creates both lists that setColor and addConnection use. A non-input point clears its
 * lines before connecting, so it keeps a single link, while input points can collect many. Each
 * link is stored on both ends and reported to the owning StickerControl.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class StringNode : MonoBehaviour
{
    public StickerControl sc;
    public RectTransform myRT;
    public Image myImage;

    public List<StringNode> connectedNodes;
    public List<LineControl> connectedLines;

    bool dragging = false;

    public bool isInput = false;

	public bool els;
	public int index;

    public void setUp()
    {
        connectedNodes = new List<StringNode>();
        connectedLines = new List<LineControl>();
        setColor();
    }

    public void setColor()
    {
        if(connectedNodes.Count>0)
        {
            // Yellow marks a point with at least one link; grey marks one with none.
            myImage.color = Color.yellow;
        }
        else
            myImage.color = Color.grey;
    }

    public void mouseDown()
    {
        sc.selectMe();
        dragging = true;
        // Registers this point with the sticker manager as the one being dragged and passes false
        // to setColor on each attached line.
        sc.sm.setDraggingNode(this);

		for (int i = 0; i < connectedLines.Count; i++)
			connectedLines [i].setColor (false);
    }

    public void addConnection(StringNode withConnection)
    {
        dragging = false;
        if (!isInput)
        {
            clearLines();
        }

		// A null partner still reaches updateNodeConnection, so the sticker is told about a
		// dropped connection too.
		if (withConnection != null) {
			if (withConnection.isInput == false) {
				withConnection.clearLines ();
			}
			connectedNodes.Add (withConnection);
			withConnection.connectedNodes.Add (this);
			withConnection.setColor ();
		}
        sc.updateNodeConnection(this, withConnection);
        setColor();
    }

    public void clearLines()
    {
        // Should delete all lines, iterating backwards since the list changes while going through it
        for (int i = connectedLines.Count - 1; i >= 0; i--) {
            // Removing a line can shrink connectedLines, which is why the loop counts down.
            connectedLines[i].deleteThisConnection();
        }
    }

}
