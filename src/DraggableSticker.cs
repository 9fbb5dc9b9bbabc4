/*
 * Lets a sticker be dragged with the mouse and ties it to the StateNode it edits. Selecting a
 * sticker starts a drag that LateUpdate follows every frame. The state's posX and posY are copied
 * from the transform every frame, whether or not the sticker is being dragged. setPanelContent
 * pushes the state into whichever content editors the sticker carries, while getPanelContent and
 * SetStateContent pull edits from those editors back into the state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DraggableSticker : MonoBehaviour
{
    int savedIndex;
    /// <summary>
    /// cloneStateFromSticker treats a head sticker as an action sticker whatever its name.
    /// </summary>
    public bool isHead;
	bool els2;
    [HideInInspector]
    public bool isStringing = false;

    public Vector2 startPos;
    [HideInInspector]
    public bool showMargin = false;

    public StateNode state;

    /// <summary>
    /// World-space offset between the sticker and the mouse, taken when a drag starts, so the
    /// sticker keeps its grip point and does not jump to the cursor.
    /// </summary>
    Vector3 dragBeginDiff;
    public bool isDragging = false;
    public bool canDrag;

    /// <summary>
    /// Only stickers with this set start a drag from OnMouseOver.
    /// </summary>
    public bool variable;

    /// <summary>
    /// Each editor type is checked on its own, so a sticker that has several editors gets each one
    /// filled. The explicit casts throw if state is a different node type; the null checks only
    /// catch a state that is null.
    /// </summary>
    public void setPanelContent()
    {


        DialogContentInput dci = transform.GetComponentInChildren<DialogContentInput>();
        if (dci != null)
        {
            DialogStateNode dsn = (DialogStateNode)state;
            if (dsn != null)
            {
                dci.setContent(dsn);
            }
        }

        ChoiceSticker choiceSticker = GetComponent<ChoiceSticker>();

        if (choiceSticker != null)
        {
            ChoiceStateNode nn = (ChoiceStateNode)state;
          

            // Casting and assigning back leaves state unchanged; the cast only fails when state is
            // not a ChoiceStateNode.
            state = nn;
        }

        ActionContentInput aci = transform.GetComponentInChildren<ActionContentInput>();
        if (aci != null)
        {
            ActionStateNode acin = (ActionStateNode)state;
            if (acin != null)
            {
                aci.setContent(acin);
            }
        }

        IfContentInput ici = transform.GetComponentInChildren<IfContentInput>();
        if (ici != null)
        {
            IfStateNode icin = (IfStateNode)state;
            if (icin != null)
            {
                ici.setContent(icin);
            }
        }

        EndContentInput eci = transform.GetComponentInChildren<EndContentInput>();
        if (eci != null)
        {
            EndStateNode ecin = (EndStateNode)state;
            if (ecin != null)
            {
                eci.setContent(ecin);
            }
        }
        
        VisualVariable vv = transform.GetComponent<VisualVariable>();
        if (vv != null)
        {
            // A VisualVariable that also has a MathFunction is set up from a MathStateNode;
            // otherwise it is set up from a VariableStateNode.
            MathFunction mf = transform.GetComponent<MathFunction>();
            if (mf == null)
            {
                VariableStateNode vn = (VariableStateNode)state;
                vv.displayName = vn.displayName;
                vv.value = vn.newValue;
                vv.Setup(vn.owner);
                // beingSet is the inverse of get. A get node calls ClickedGet, and any other node
                // invokes the set button's click handlers as if the button were pressed.
                vv.beingSet = !vn.get;
                if (vn.get)
                {
                    vv.ClickedGet();
                }
                else vv.set.onClick.Invoke();
            }
            else
            {
                MathStateNode mn = (MathStateNode)state;
                mf.field1.text = mn.leftSide;
                mf.operation = mn.operation;
                mf.field2.text = mn.rightSide;
                mf.Setup(mn);
            }
        }
    }

    public void SetStateContent()
    {
        VariableStateNode vn = state as VariableStateNode;
        if(vn != null)
        {
            VisualVariable vv = transform.GetComponent<VisualVariable>();
            // Copies the value currently shown by the visual into the node's newValue.
            vn.newValue = vv.value;
        }
        state = vn;
    }
    public void getPanelContent()
    {
        IfContentInput ic = transform.GetComponentInChildren<IfContentInput>();
        if (ic != null)
        {
            // State is replaced only when the If editor currently holds a node.
            if (ic.isn != null)
            {
                state = ic.isn;
            }
        }
    }

	// Use this for initialization
	void Start () {
        // OnMySelected does nothing until this is true.
        canDrag = true;
	}
	
	// Update is called once per frame
	void Update () {

	}
		void LateUpdate ()
		{

        // Stringing is checked first, so a drag cancelled in this frame does not move the sticker.
        if(isStringing)
        {
            isDragging = false;
        }

          if(isDragging)
          {
			
          Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
          // Keeps the current z so the sticker's depth is unchanged while it follows the mouse.
          this.transform.position = new Vector3(mousePos.x + dragBeginDiff.x, mousePos.y + dragBeginDiff.y, this.transform.position.z);
            }

            // The StateNode is at the center, when we move stickers we actually move their states
         if (state != null)
        {
            state.posX = this.transform.position.x;
            state.posY = this.transform.position.y;
        }
	}

    public void OnMySelected()
    {
        if (canDrag)
        {

            if (!isDragging)
            {
                 // The offset is taken only when a drag begins, so repeated selects during a drag
                 // keep the original grip point.
                 dragBeginDiff = this.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            isDragging = true;
            // Moving the object to the last sibling draws it above its siblings in the UI.
            this.gameObject.transform.SetAsLastSibling();
            // Records the sticker in the sticker manager's focus list, reached through the
            // ScriptorControl singleton.
            ScriptorControl.instance.stickerManager.onFocusStickers.Add(this.gameObject);
        }
    }

    public void OnMySelectedAll()
    {
    }



	void OnMouseOver() 
	{
		// Only variable stickers start a drag here, and only on a left-button press over their
		// collider.
		if (variable) {
					if (Input.GetMouseButtonDown (0)) {
						OnMySelected ();
					}
				}
	}

		/// <summary>
		/// Returns the first collider under the cursor that belongs to a sticker, or the parent of
		/// a collider named InputNode; returns null when nothing matches. When several overlap, the
		/// order that OverlapPointAll returns decides which one wins.
		/// </summary>
		GameObject mouseOnSticker()
		{
			
			Vector3 mousePos = Input.mousePosition;
			Vector2 centerOfStickerInWorldSpace = Camera.main.ScreenToWorldPoint(mousePos);

			Collider2D[] allOverlapping = Physics2D.OverlapPointAll(centerOfStickerInWorldSpace);
			if (allOverlapping.Length > 0)
			{
				foreach (Collider2D child in allOverlapping)
				{
					if (child.GetComponent<DraggableSticker>() != null)
					{
						return child.gameObject;

					}
				    else if (child.gameObject.name == "InputNode") return child.transform.parent.gameObject;
				}

			}
			return null;
	}

    public void drawLineOnMouse(GameObject source, bool els)
    {
    }

    public void SetStickerName(string nam)
    {
        // Requires state to be set, or this throws a NullReferenceException.
        state.name = nam;
    }

    public void StopDragging()
    {
    }

    public void StartDragging()
    {
    }

	}
