/*
 * Runs the sticker editor, in which each sticker on a UI canvas wraps one StateNode and lines
 * between output and input nodes stand for the links between states. Update drives the dragging of
 * links: a drag starts at an output node, and its end is decided on mouse release. Dropping on
 * empty space opens a popup, and createSticker or cancelLine then finishes that drag.
 * generateStates collects the stickers' nodes into the scene dictionary and writes JSON, while
 * loadJson rebuilds stickers and lines from loaded states. Shared state includes the
 * draggingNode/dragWaiting pair, the single reusable dragLine and StateFactory.index, and
 * positions move between world space and canvas space through the conversion methods.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StickerManager : MonoBehaviour
{
    public static StickerManager instance;

    private Vector2 startPos;
    private bool isScriptLoaded = false;
    public  SceneStates scene;
    public Color variableLineColor;
    public EventSystem eventSystem;

    [HideInInspector]
    private int framesSinceConnected = 0;

    public VariablePanelControl vpc;

    public bool selectedSomething = false;

    /// <summary>
    /// Stickers currently showing focus margins; disableOnFocus removes those margins and empties
    /// this list on every mouse release.
    /// </summary>
    public List<GameObject> onFocusStickers;

    public PopupStickerManager popUpSticker;

    /// <summary>
    /// Every sticker made through createStickerGO; generateStates and loadJson both walk this list.
    /// </summary>
    public List<StickerControl> stickers;
    public RectTransform stickerHolder;

    public RectTransform lineHolder;

    public VariableManager variableManager;

    public bool canDrag = true;
    private bool startMoving = false;

    private LineControl dragLine;

    private ObjectListSimu ols;

    private int count = 0;

    public string sceneName = string.Empty;

    /// <summary>
    /// Its sizeDelta is the canvas size used by all the coordinate conversions at the bottom of
    /// this class.
    /// </summary>
    public RectTransform canvasRect;


    //temporary string node that is being dragged towards
    private StringNode draggingNode;

    private Vector2 startPosScreen;


    //for dragging on the connection nodes
    private float doubleClickStart;

    /// <summary>
    /// True while the popup opened by a drop on empty space is waiting. Update ignores the drag
    /// until createSticker or cancelLine clears this flag.
    /// </summary>
    private bool dragWaiting = false;

    /// <summary>
    /// Registers this instance in the static hooks that other classes read, so it has to run before
    /// those classes use them.
    /// </summary>
    void Start()
    {
        SaveToPrefs.setIt();
        selectedSomething = false;
        startMoving = false;
        isScriptLoaded = false;
        sceneName = string.Empty;
        IteratorUtilities.sm = this;
        scene = new SceneStates(null);
        StateNode sn = new StateNode();
        sn.done = true;
       
        SceneSaveLoad.stickerManager = this;

     
         stickers = new List<StickerControl>();
        GameControl.instance.stickerManager = this;
        instance = this;
        // One hidden line is reused for every drag instead of creating a new one each time.
        dragLine = createLine();
        dragLine.setIt(null, null);
        dragLine.gameObject.SetActive(false);

        vpc.setIt();

        vpc.setToProject(GameControl.instance.projectName);
      
    
    }

    public void setDraggingNode(StringNode sn)
    {
        draggingNode = sn;
        // Moving the line to last sibling draws it above the other lines; it starts from sn with
        // no end node yet.
        dragLine.transform.SetAsLastSibling();
        dragLine.setIt(sn, null);
        dragLine.gameObject.SetActive(true);

    }

    public void unselectAllButMe(StickerControl theSC)
    {
        for (int i = 0; i < stickers.Count; i++)
        {
            if (theSC != stickers[i])
            {
                stickers[i].unselectMe();
            }
        }
    }

    /// <summary>
    /// Searches from the last child to the first so that the topmost drawn sticker wins when
    /// stickers overlap; inactive stickers are skipped. No camera is passed, as for a screen-space
    /// overlay canvas.
    /// </summary>
    private StickerControl whichStickerAmIOver()
    {

        for (int i = stickerHolder.childCount - 1; i >= 0; i--)
        {
            if (stickerHolder.GetChild(i).gameObject.activeSelf)
            {
               # region variableLabel
               
                RectTransform stickerRect = stickerHolder.GetChild(i).GetComponent<RectTransform>();
               
                if (RectTransformUtility.RectangleContainsScreenPoint(stickerRect, Input.mousePosition, null))
                {
                    return stickerHolder.GetChild(i).GetComponent<StickerControl>();
                }

                 // The input node is tested on its own after the sticker rect, because it can lie
                 // outside that rect; a hit returns the node's owning sticker.
                 StringNode node =  stickerHolder.GetChild(i).GetComponent<StickerControl>().inputNode;
                    if (node != null && node.gameObject.activeSelf)
                    {
                        if (RectTransformUtility.RectangleContainsScreenPoint(node.myRT, Input.mousePosition, null))
                        {
                            return node.sc;

                        }
                    }
                    
                #endregion
            }
        }
        return null;
    }

    public void recheckAllVariableStickers()
    {
        for (int i = 0; i < stickers.Count; i++)
        {
            stickers[i].recheckVariables();
        }
    }

    private LineControl createLine()
    {
        GameObject line;
        line = (GameObject)Instantiate(Resources.Load("Stickers/Components/Line"));
        RectTransform lineRect = line.GetComponent<RectTransform>();
        lineRect.SetParent(lineHolder);
        lineRect.localScale = Vector3.one;
        LineControl lc = line.GetComponent<LineControl>();

        return lc;
    }

    /// <summary>
    /// While a drag is active and no popup is pending, a left or right mouse release decides the
    /// outcome. Otherwise the drag line follows the pointer and the hovered sticker is highlighted.
    /// </summary>
    void Update()
    {

        if (draggingNode != null && !dragWaiting)
        {
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {

                StickerControl stickerOver = whichStickerAmIOver();
                // Dropping the link back onto its own sticker, or onto Start, which takes no input,
                // clears the node's connection.
                if (stickerOver == draggingNode.sc || (stickerOver != null && stickerOver.myType == StickerType.Start))
                {
                    //try to remove the connection..
                    draggingNode.addConnection(null);
                    draggingNode = null;
                    dragLine.gameObject.SetActive(false);
                }
                else if (stickerOver == null)
                {
                    draggingNode.addConnection(null);
                    popUpSticker.lineExistsAfterPopup = true;
                    popUpSticker.PopupAtMouse();
                    dragWaiting = true;
                    //prepare to pop up a menu...

                }
                else
                {
                    //make a line in the sticker...
                    LineControl line = createLine();
                    line.setIt(draggingNode, stickerOver.inputNode);
                    draggingNode = null;
                    dragLine.gameObject.SetActive(false);
                }

                // Clears every hover highlight once the drop has been handled.
                for (int i = 0; i < stickers.Count; i++)
                {
                    if (stickers[i].hoverWithLineObject.activeSelf)
                    {
                        stickers[i].hoverWithLineObject.SetActive(false);
                    }
                }
            }

            else
            {

                dragLine.updatePosition();
                //set the node...
                StickerControl stickerOver = whichStickerAmIOver();


                // Only a sticker that can accept a link is highlighted: not the sticker being
                // dragged from, and not a Start sticker.
                if (stickerOver != null && stickerOver != draggingNode.sc && stickerOver.myType != StickerType.Start)
                {
                    stickerOver.hoverWithLineObject.SetActive(true);
                }
                //unhover others..
                for (int i = 0; i < stickers.Count; i++)
                {
                    if (stickers[i] != stickerOver)
                    {
                        if (stickers[i].hoverWithLineObject.activeSelf)
                        {
                            stickers[i].hoverWithLineObject.SetActive(false);
                        }
                    }
                }



            }

        }

        // This runs on every left or right release, whether or not a drag is happening.
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            disableOnFocus();
        }

        // Counts down by one per frame and stops at zero.
        if (framesSinceConnected > 0)
        {
            framesSinceConnected--;
        }
    }

    private void CopyOnFocus()
    {
    }


    public void setName(string n)
    {
        sceneName = n;
    }

    public void disableOnFocus()
    {
        // Returns early when there are no focused stickers.
        if (onFocusStickers.IsNullOrEmpty())
        {
            return;
        }

        foreach (GameObject go in onFocusStickers)
        {
            // The Margin child and the StickerUI/PopupMargin child are both destroyed, and their
            // showMargin flags are cleared so the flags match what is shown.
            Transform child = go.transform.Find("Margin");

            if (child != null)
            {
                if (go.GetComponent<DraggableSticker>() != null)
                {
                    go.GetComponent<DraggableSticker>().showMargin = false;
                }
                Destroy(child.gameObject);
            }

            Transform stickerUIChild = go.transform.Find("StickerUI");
            Transform popupMargin = null;
            if (stickerUIChild != null)
            {
                popupMargin = stickerUIChild.transform.Find("PopupMargin");
            }
            if (popupMargin != null)
            {
                stickerUIChild.GetComponent<StickerPopupUI>().showMargin = false;
                Destroy(popupMargin.gameObject);
            }
        }
        onFocusStickers.Clear();
    }
   


    /// <summary>
    /// Rebuilds dictNodes from the stickers, keyed by node index. Dictionary.Add throws on a
    /// repeated index, so every sticker's index must be unique.
    /// </summary>
    public void generateStates()
    {
        scene.dictNodes = new Dictionary<int, StateNode>();
        SceneSaveLoad.instance.currentScriptorSaveName = sceneName;
        foreach (StickerControl st in stickers)
        {
            EndSticker es = st.gameObject.GetComponent<EndSticker>();
            // End stickers push their data through uploadToStateNode and are not added to the
            // dictionary here.
            if (es != null)
            {
                es.uploadToStateNode();
                continue;
            }

            StateNode sn = st.GetComponent<StickerControl>().myStateNode;
            scene.dictNodes.Add(sn.index, sn);
        }

        // Variables are copied and the JSON is written under sceneName only when the variable
        // manager, scene and scene.scene all exist.
        if (variableManager != null && scene != null && scene.scene != null)
        {
            scene.scene.SetVariables(variableManager.variables);
            scene.customVariables = new CustomVariables(variableManager.variables);
            scene.makeJson(sceneName);
        }
    }

    /// <summary>
    /// This is a linear search that returns null when no sticker has the index; for example, a next
    /// of -1 matches nothing unless some node has index -1.
    /// </summary>
    private StickerControl GetStickerFromIndex(int index)
    {
        for (int i = 0; i < stickers.Count; i++)
        {
            if (index == stickers[i].myStateNode.index)
            {
                return stickers[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Rebuilds the editor from IteratorUtilities.states in two passes: first one sticker per node,
    /// then the lines, once every target sticker exists. It also moves StateFactory.index past the
    /// highest index that was loaded.
    /// </summary>
    public void loadJson()
    {
        scene = IteratorUtilities.states;

        bool isStart = true;

        variableManager.LoadVariables();

        List<DraggableSticker> theStarts = new List<DraggableSticker>();
        List<DraggableSticker> theParents = new List<DraggableSticker>();

        //Add an action node if there are no states currently.
        if (scene.dictNodes.Values.Count == 0)
        {
            StateNode theStart = new ActionStateNode();
            theStart.done = true;
            createStickerGO(theStart);

            StateFactory.index = Mathf.Max(theStart.index, StateFactory.index);
        }
        
        foreach (StateNode node in scene.dictNodes.Values)
        {
            StateNode sn = node;
            // The first node enumerated is taken as the start: it is marked done, and a null entry
            // in that slot is replaced with a new action node.
            if (!isStart)
            {
                if (sn != null)
                {
                    createStickerGO(sn);
                }
            }
            else
            {
                if (sn == null)
                {
                    sn = new ActionStateNode();
                }
                sn.done = true;
                createStickerGO(sn as ActionStateNode);  //should be an actionstate node or mask that is fixable..
            }

            isStart = false;
            //needed for setting index
            if (sn != null)
            {
                StateFactory.index = Mathf.Max(sn.index, StateFactory.index);
            }
        }

        //Incrementing indices for next state node factory run
        StateFactory.index++;

        for (int i = 0; i < stickers.Count; i++)
        {
            StickerControl st = stickers[i];
            // Plain stickers with exactly one output link that output to the sticker at next;
            // choice and if stickers are wired separately below.
            if (st.myStateNode.next >=0 && st.myType != StickerType.Choice && st.myType != StickerType.If && st.outputNodes.Count==1)
            {
                StickerControl nextStick = GetStickerFromIndex(st.myStateNode.next);
                if (nextStick != null && nextStick.inputNode != null)
                {
                    createLine().setIt(st.outputNodes[0], nextStick.inputNode);
                }
            }
            if (st.myType == StickerType.Choice)
            {
                ChoiceStateNode csn = st.myStateNode as ChoiceStateNode;
                // An open-response choice has a single output that follows next, like a plain
                // sticker.
                if (csn.openResponseHuh)
                {
                    //just hook up the next..
                    StickerControl nextStick = GetStickerFromIndex(st.myStateNode.next);
                    if (nextStick != null && nextStick.inputNode != null)
                    {
                        createLine().setIt(st.outputNodes[0], nextStick.inputNode);
                    }

                }
                else
                {
                    // Each stored choice is re-added to the sticker's UI before output j is read
                    // and linked to that choice's target index.
                    for (int j = 0; j < csn.choices.Count; j++)
                    {
                        IndexAndContent indexCont = csn.choices[j];
                        st.GetComponent<StickerControl_Choice>().AddChoice(true, indexCont.content, indexCont.once);
                        StickerControl nextStick = GetStickerFromIndex(indexCont.index);
                        if (nextStick != null && nextStick.inputNode != null)
                        {
                            createLine().setIt(st.outputNodes[j], nextStick.inputNode);
                        }
                    }
                }
            }
            if (st.myType == StickerType.If)
            {
                // Output 0 follows next and output 1 follows nextF; a missing target leaves that
                // output unlinked.
                IfStateNode ifsn = st.myStateNode as IfStateNode;
                StickerControl nextStick = GetStickerFromIndex(ifsn.next);
                if (nextStick != null && nextStick.inputNode != null)
                {
                    createLine().setIt(st.outputNodes[0], nextStick.inputNode);
                }
                nextStick = GetStickerFromIndex(ifsn.nextF);
                if (nextStick != null && nextStick.inputNode != null)
                {
                    createLine().setIt(st.outputNodes[1], nextStick.inputNode);
                }
            }
        }
    }

    /// <summary>
    /// Creates a sticker of the given type and places it just below the popup's button.
    /// </summary>
    public void createSticker(Vector3 topPos, StickerType stickerType, bool connectOnCreation=false)
    {
        StateNode sn = null;
        
        if (stickerType == StickerType.Dialogue)
        {
            sn = new DialogStateNode();
        }
        else if (stickerType == StickerType.Choice)
        {
            sn = new ChoiceStateNode();
        }
        else if (stickerType == StickerType.Action)
        {
            sn = new ActionStateNode();
        }
        else if (stickerType == StickerType.If)
        {
            sn = new IfStateNode();
        }
        else if (stickerType == StickerType.Variable)
        {
            sn = new VariableStateNode();
        }
        else if (stickerType == StickerType.End)
        {
            sn = new EndStateNode();
        }

        if (sn != null)
        {
            // The index comes from the shared factory counter, which loadJson has already moved
            // past every loaded index.
            sn.index = StateFactory.ReturnAndIncrementIndex();
            sn.posX = topPos.x;
            sn.posY = topPos.y;
        }

        count++;
        
        GameObject theStickerGO = createStickerGO(sn);

        // Forcing a canvas update makes the button's position current before it is read.
        Canvas.ForceUpdateCanvases();
        // The sticker is moved to the popup button and then shifted up 100 canvas units. The
        // resulting anchored position is converted back to game coordinates and replaces topPos in
        // the node.
        theStickerGO.transform.position = popUpSticker.buttonHit.transform.position;
        Vector2 anchorV = theStickerGO.GetComponent<RectTransform>().anchoredPosition;
        anchorV.y += 100.0f;
        theStickerGO.GetComponent<RectTransform>().anchoredPosition = anchorV;
        
        Vector2 gameV = canvasToGame(theStickerGO.GetComponent<RectTransform>().anchoredPosition);
        sn.posX = gameV.x;
        sn.posY = gameV.y;
     
        // When the sticker is created from a drop on empty space, this links the pending drag to
        // the new sticker's input, then resets the drag state and closes the popup.
        if (connectOnCreation)
        {
            if (draggingNode != null)
            {
                LineControl line = createLine();
            
                line.setIt(draggingNode, theStickerGO.GetComponent<StickerControl>().inputNode);
            }
            dragLine.gameObject.SetActive(false);
            dragWaiting = false;
            draggingNode = null;
            popUpSticker.FinishedPopup();
        }
    }


    /// <summary>
    /// Abandons the pending drag. The node's old link was already cleared when it was dropped on
    /// empty space.
    /// </summary>
    public void cancelLine()
    {
        dragLine.gameObject.SetActive(false);
        dragWaiting = false;
        draggingNode = null;
    }

    private GameObject createStickerGO(StateNode sn)
    {
        GameObject go;
        go = (GameObject)Instantiate(Resources.Load("Stickers/GenericSticker"));
        StickerControl st = go.GetComponent<StickerControl>();
        st.sm = this;
        st.setIt(sn);
        RectTransform goRect = go.GetComponent<RectTransform>();
        goRect.SetParent(stickerHolder);

        goRect.anchoredPosition = gameToCanvas(new Vector2(sn.posX, sn.posY));
        // SetParent keeps the world scale by default, so the local scale is reset to one.
        goRect.localScale = Vector3.one;
        // Adding the sticker here is what lets generateStates save it and GetStickerFromIndex find
        // it.
        stickers.Add(st);

        return go;
    }


  
    /// <summary>
    /// Converts a world point to a viewport point between 0 and 1, then to an offset from the
    /// canvas centre. For a 1920x1080 canvas, viewport (0.75, 0.5) gives (1440-960, 540-540) =
    /// (480, 0).
    /// </summary>
    public Vector2 gameToCanvas(Vector2 incomingV)
    {

        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(incomingV);
        Vector2 returnV = new Vector2((viewportPoint.x) * canvasRect.sizeDelta.x - (canvasRect.sizeDelta.x * 0.5f),
                                    (viewportPoint.y) * canvasRect.sizeDelta.y - (canvasRect.sizeDelta.y * 0.5f));
       
        return returnV;

    }

    /// <summary>
    /// The half-size offset is multiplied by zero here, so the input is measured from the canvas's
    /// bottom-left corner: (960, 540) on a 1920x1080 canvas gives viewport (0.5, 0.5).
    /// </summary>
    public Vector2 canvasToGame2(Vector2 incomingV)
    {
        Vector2 viewportV = new Vector2((incomingV.x + 0 * (canvasRect.sizeDelta.x * 0.5f)) / canvasRect.sizeDelta.x,
                                   (incomingV.y + 0 * (canvasRect.sizeDelta.y * 0.5f)) / canvasRect.sizeDelta.y);

        Vector2 worldPoint = Camera.main.ViewportToWorldPoint(viewportV);
        return worldPoint;

    }

    /// <summary>
    /// This is the inverse of gameToCanvas: (480, 0) on a 1920x1080 canvas gives viewport
    /// ((480+960)/1920, (0+540)/1080) = (0.75, 0.5) before the camera maps it back to world space.
    /// </summary>
    public Vector2 canvasToGame(Vector2 incomingV)
    {
        Vector2 viewportV = new Vector2(((incomingV.x) + (canvasRect.sizeDelta.x * 0.5f)) / canvasRect.sizeDelta.x,
                                   ((incomingV.y) + (canvasRect.sizeDelta.y * 0.5f)) / canvasRect.sizeDelta.y);

        Vector2 worldPoint = Camera.main.ViewportToWorldPoint(viewportV);
        return worldPoint;

    }


   

}
