/*
 * Turns a StateNode into an on-screen sticker. setIt picks a per-kind component from the node's
 * class, or from its done flag, and hands that component this control. It then tints the top bar
 * and prepares the connection nodes. The control tracks selection, deletes itself on Delete or
 * Backspace, and writes each drawn connection back into the state node as the target node's index.
 * The add helpers instantiate UI prefabs from Resources and parent them into the sticker.
 * resetHeight and updateRelevantLines keep the box size and the attached lines in step with its
 * contents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StickerControl : MonoBehaviour {

    //parents
    public StickerManager sm;

    //for all of them
    public Text titleText;
    public Image topBarImg;
    public GameObject hoverObject;
    public GameObject hoverWithLineObject;

    public RectTransform stickerBox;
    public RectTransform contentHolder;
    public VerticalLayoutGroup verticalGroup;

    /// <summary>
    /// inputNode receives lines from other stickers. outputNodes is ordered, and
    /// updateNodeConnection maps each position to a next field of the state node, so the order
    /// matters.
    /// </summary>
    public StringNode inputNode;
    public List<StringNode> outputNodes;

    //states
    bool selected = false;
    public StateNode myStateNode;

    //types
    public StickerType myType;
    /// <summary>
    /// Cleared on every select and unselect; while it is true, Update ignores the delete keys.
    /// </summary>
    private bool textSelected;

    //set out colors
    Color actionColor = new Color(230f / 255f, 82f / 255f, 82f / 255f);
    /// <summary>
    /// Channels are written as 0-255 divided by 255 because Color takes floats from 0 to 1.
    /// </summary>
    Color dialogueColor = new Color(96f / 255f, 166f / 255f, 96f / 255f);
    Color choiceColor = new Color(220f / 255f, 157f / 255f, 74f / 255f);
    Color ifColor = new Color(132f / 255f, 96f / 255f, 168f / 255f);
    Color endColor = new Color(96f / 255, 155f / 255, 168f / 255f);
    Color startColor = new Color(96f / 255, 155f / 255, 168f / 255f);
    Color variableColor = new Color(155f / 255, 155f / 255, 0);

    public void setIt(StateNode nodeIs)
    {
        myStateNode = nodeIs;

        // Checked first, so a node flagged done becomes a Start sticker whatever its class. Start
        // hides the input node, so nothing can connect into it.
        if (myStateNode.done)
        {
            inputNode.gameObject.SetActive(false);
            myType = StickerType.Start;
            // Each branch sets sc before calling setItUp, so the subtype already has its
            // back-reference during its own setup.
            gameObject.AddComponent<StickerControl_Start>();
            StickerControl_Start ssc = gameObject.GetComponent<StickerControl_Start>();
            ssc.sc = this;
            ssc.setItUp(myStateNode);
        } else if (myStateNode is DialogStateNode)
        {
            myType = StickerType.Dialogue;
            gameObject.AddComponent<StickerControl_Dialogue>();
            StickerControl_Dialogue sdc = gameObject.GetComponent<StickerControl_Dialogue>();
            sdc.sc = this;
            sdc.setItUp(myStateNode as DialogStateNode);
        } else if (myStateNode is ActionStateNode)
        {
            myType = StickerType.Action;
            gameObject.AddComponent<StickerControl_Action>();
            StickerControl_Action sac = gameObject.GetComponent<StickerControl_Action>();
            sac.sc = this;
            sac.setItUp(myStateNode as ActionStateNode);
        } else if (myStateNode is ChoiceStateNode)
        {
            // Choice, If and End destroy the prefab's single default output and empty the list, so
            // these stickers start with no outputs; addStringNode is what appends new ones. This
            // step needs the prefab to supply outputNodes[0].
            Destroy(outputNodes[0].gameObject);
            outputNodes.Clear();
            myType = StickerType.Choice;
            gameObject.AddComponent<StickerControl_Choice>();
            StickerControl_Choice scc = gameObject.GetComponent<StickerControl_Choice>();
            scc.sc = this;
            scc.setItUp(myStateNode as ChoiceStateNode);
        } else if(myStateNode is IfStateNode)
        {
            Destroy(outputNodes[0].gameObject);
            outputNodes.Clear();
            myType = StickerType.If;
            gameObject.AddComponent<StickerControl_If>();
            StickerControl_If sic = gameObject.GetComponent<StickerControl_If>();
            sic.sc = this;
            sic.setItUp(myStateNode as IfStateNode);
        } else if (myStateNode is VariableStateNode)
        {
            myType = StickerType.Variable;
            gameObject.AddComponent<StickerControl_Variable>();
            StickerControl_Variable svc = gameObject.GetComponent<StickerControl_Variable>();
            svc.sc = this;
            svc.setItUp(myStateNode as VariableStateNode);
        } else if (myStateNode is EndStateNode)
        {
            Destroy(outputNodes[0].gameObject);
            outputNodes.Clear();
            myType = StickerType.End;
            gameObject.AddComponent<StickerControl_End>();
            StickerControl_End sec = gameObject.GetComponent<StickerControl_End>();
            sec.sc = this;
            sec.setItUp(myStateNode as EndStateNode);

        }

        // Start matches none of setTopColor's checks, so its bar keeps its existing color.
        setTopColor();

        // Runs after the subtype setup, so the object takes whatever title text is present at that
        // point.
        gameObject.name = titleText.text;

        unselectMe();
        hoverWithLineObject.SetActive(false);

        //set it up
        inputNode.setUp();
        // Node setUp runs only after the output list has reached its final form for this sticker
        // type.
        for (int i = 0; i < outputNodes.Count; i++)
        {
            outputNodes[i].setUp();
        }

    }

    /// <summary>
    /// Only Variable and Choice stickers have dependencies to rebuild; for the other types this
    /// does nothing.
    /// </summary>
    public void recheckVariables()
    {
        if (myType == StickerType.Variable)
        {
            gameObject.GetComponent<StickerControl_Variable>().redoDependencies();
        }
        if (myType == StickerType.Choice)
        {
            gameObject.GetComponent<StickerControl_Choice>().redoDependencies();
        }
    }

    public void setTopColor()
    {
        if (myType == StickerType.Action)
        {
            topBarImg.color = actionColor;
        }
        if (myType == StickerType.Dialogue)
        {
            topBarImg.color = dialogueColor;
        }
        if (myType == StickerType.Choice)
        {
            topBarImg.color = choiceColor;
        }
        if (myType == StickerType.If)
        {
            topBarImg.color = ifColor;
        }
        if (myType == StickerType.Variable)
        {
            topBarImg.color = variableColor;
        }
        if (myType == StickerType.End)
        {
            topBarImg.color = endColor;
        }
    }

    
    /// <summary>
    /// Delete and Backspace remove the sticker only while it is selected and no text editing is
    /// flagged.
    /// </summary>
    void Update () {
        if (selected  && !textSelected)
        {
            if (Input.GetKeyDown(KeyCode.Delete) || Input.GetKeyDown(KeyCode.Backspace))
            {
                // If the event system's focused object has an InputField, the key counts as typing
                // rather than a delete request.
                if (sm.eventSystem.currentSelectedGameObject!= null && sm.eventSystem.currentSelectedGameObject.GetComponent<InputField>() != null)
                {
                    return;
                }

                // Start stickers are never deleted from the keyboard.
                if (myType == StickerType.Start)
                {
                    return;
                }
                deleteMe();
            }
        }
	}

    public void selectMe()
    {
        textSelected = false;
        selected = true;
        hoverObject.SetActive(selected);
        // Moving to the last sibling position draws this sticker above its siblings in the UI.
        transform.SetAsLastSibling();
        //unselect all the others -- only the new one is selected
        sm.unselectAllButMe(this);
    }

    public void unselectMe()
    {
        textSelected = false;
        selected = false;
        hoverObject.SetActive(selected);
    }

    
    /// <summary>
    /// Lines are cleared from every node before the object goes. The sticker is removed from
    /// sm.stickers so the manager stops listing it, and Unity's Destroy takes effect at the end of
    /// the frame.
    /// </summary>
    public void deleteMe()
    {
        inputNode.clearLines();
        for (int i = 0; i < outputNodes.Count; i++)
        {
            outputNodes[i].clearLines();
        }
        sm.stickers.Remove(this);
        Destroy(gameObject);
    }



    /// <summary>
    /// Stores a connection in the state data. whichOutput is matched by reference against
    /// outputNodes, and the target's state-node index is stored; a null whichInput stores -1 for a
    /// disconnected output. Example: an If sticker whose second output is wired to a sticker with
    /// index 7 sets nextF to 7, while its first output sets next.
    /// </summary>
    public void updateNodeConnection(StringNode whichOutput, StringNode whichInput)
    {
        int whichConnection = -1;
        if (whichInput!= null)
        {
            whichConnection = whichInput.sc.myStateNode.index;
        }

        for (int i = 0; i < outputNodes.Count; i++)
        {
            if (outputNodes[i] == whichOutput)
            {

                if (myType == StickerType.If)
                {
                    
                    if (i == 0)
                    {
                        myStateNode.next = whichConnection;
                        
                    }

                    if (i == 1)
                    {
                        (myStateNode as IfStateNode).nextF = whichConnection;
                    }
                    
                } else if (myType == StickerType.Choice)
                {
                    ChoiceStateNode csn = (myStateNode as ChoiceStateNode);
                    // Open-response choices have one shared next, whichever output was used.
                    // Otherwise output position i must line up with choices[i].
                    if (csn.openResponseHuh)
                    {
                        csn.next = whichConnection;
                    } else
                    {
                        csn.choices[i].index = whichConnection;
                    }
                } else
                {
                    myStateNode.next = whichConnection;
                }
            }
        }
    }

    /// <summary>
    /// Creates an output node under placedInto, registers it in outputNodes and sets it up, so it
    /// takes part in updateNodeConnection, deleteMe and line updates.
    /// </summary>
    public StringNode addStringNode(Transform placedInto)
    {

        GameObject newNode = Instantiate(Resources.Load("Stickers/Components/StringNode")) as GameObject;
        StringNode sn = newNode.GetComponent<StringNode>();
        RectTransform nt = newNode.GetComponent<RectTransform>();
        nt.SetParent(placedInto);
        nt.anchoredPosition = new Vector2(10f, 0);
        // SetParent keeps the world transform by default, which can leave a scale other than one
        // under a scaled canvas. Resetting it keeps the prefab's own size; the other helpers do
        // the same.
        nt.localScale = Vector3.one;

        sn.sc = this;
        sn.setUp();
        outputNodes.Add(sn);

        return sn;
    }

    /// <summary>
    /// The delete node sits 16 units left of the choice line's title and holds references to both
    /// the line and the choice component.
    /// </summary>
    public DeleteNode addDeleteNode(ChoiceLineControl clc, StickerControl_Choice theSCC)
    {
        GameObject newNode = Instantiate(Resources.Load("Stickers/Components/DeleteNode")) as GameObject;
        DeleteNode dn = newNode.GetComponent<DeleteNode>();
        RectTransform nt = newNode.GetComponent<RectTransform>();
        nt.SetParent(clc.titleIs.transform);
        nt.anchoredPosition = new Vector2(-16, 0);
        nt.localScale = Vector3.one;

        dn.scc = theSCC;
        dn.clc = clc;
        return dn;
    }

    /// <summary>
    /// Each of these helpers instantiates a prefab from Resources under Stickers/Components,
    /// parents it into contentHolder with unit scale and returns its component for the caller to
    /// configure.
    /// </summary>
    public Dropdown addDropdown()
    {
        GameObject newDDGO = Instantiate(Resources.Load("Stickers/Components/Dropdown")) as GameObject;
        RectTransform ddrt = newDDGO.GetComponent<RectTransform>();
        ddrt.SetParent(contentHolder);
        ddrt.localScale = Vector3.one;

        Dropdown dd = newDDGO.GetComponent<Dropdown>();
        return dd;
    }

    public InputField addInputField()
    {
        GameObject newIFGO = Instantiate(Resources.Load("Stickers/Components/InputField")) as GameObject;
        RectTransform rt = newIFGO.GetComponent<RectTransform>();
        rt.SetParent(contentHolder);
        rt.localScale = Vector3.one;

        InputField field = newIFGO.GetComponent<InputField>();
        return field;
    }

    public Toggle addToggle()
    {
        GameObject newTGO = Instantiate(Resources.Load("Stickers/Components/Toggle")) as GameObject;
        RectTransform rt = newTGO.GetComponent<RectTransform>();
        rt.SetParent(contentHolder);
        rt.localScale = Vector3.one;

        Toggle toggle = newTGO.GetComponent<Toggle>();
        return toggle;
    }

    public Button addButton()
    {
        GameObject newBGO = Instantiate(Resources.Load("Stickers/Components/Button")) as GameObject;
        RectTransform rt = newBGO.GetComponent<RectTransform>();
        rt.SetParent(contentHolder);
        rt.localScale = Vector3.one;

        Button button = newBGO.GetComponent<Button>();
        return button;
    }

    public Text addText()
    {
        GameObject newTGO = Instantiate(Resources.Load("Stickers/Components/Text")) as GameObject;
        RectTransform rt = newTGO.GetComponent<RectTransform>();
        rt.SetParent(contentHolder);
        rt.localScale = Vector3.one;

        Text label = newTGO.GetComponent<Text>();
        // Cleared so a new label starts empty rather than showing the prefab's text.
        label.text = string.Empty;
        return label;
    }

    //UI stuff
    public void resetHeight()
    {
        // Starting both bounds at 0 keeps the origin inside the measured span even when every
        // child lies on one side of it.
        float contMin = 0, contMax = 0;

        // Forces a layout pass so the children's positions and sizes are current before they are
        // measured.
        Canvas.ForceUpdateCanvases();
        foreach (RectTransform rt in contentHolder)
        {
            if (rt.gameObject.activeSelf)
            {
                // Each child's extent is its anchored y plus or minus half its height, which
                // treats the pivot as centred.
                float currMin = rt.anchoredPosition.y - .5f * (rt.sizeDelta.y);
                float currMax = rt.anchoredPosition.y + .5f * (rt.sizeDelta.y);

                if (currMin<contMin)
                {
                    contMin = currMin;
                }

                if (currMax > contMax)
                {
                    contMax = currMax;
                }
            }
        }
        // Adds 50 of padding and never goes below 50. Example: children centred at y -20 (height
        // 40) and y -70 (height 60) give bounds -100 to 0, so the box becomes 150 tall.
        float newHeight = Mathf.Max(contMax - contMin + 50, 50);

        
        stickerBox.sizeDelta = new Vector2(stickerBox.sizeDelta.x, newHeight);

        
    }

    /// <summary>
    /// Selects the option whose text equals theVal. With duplicates the last match wins; with no
    /// match the current value is left alone.
    /// </summary>
    public void setDropDown(Dropdown theDD, string theVal)
    {
        int i = 0;
        int j = -1;
        foreach (Dropdown.OptionData od in theDD.options)
        {
            if (od.text== theVal)
            {
                j = i;
            }
            i++;
        }

        if (j>=0)
        {
            theDD.value = j;
        }
    }

    /// <summary>
    /// Repositions every line attached to this sticker's input and output nodes so that their ends
    /// follow the sticker.
    /// </summary>
    public void updateRelevantLines()
    {

        for (int i = 0; i < inputNode.connectedLines.Count; i++)
        {
            inputNode.connectedLines[i].updatePosition();
        }

        for (int i=0; i<outputNodes.Count; i++)
        {
            for (int j=0; j < outputNodes[i].connectedLines.Count; j++)
            {
                outputNodes[i].connectedLines[j].updatePosition();
            }
        }
    }

}
