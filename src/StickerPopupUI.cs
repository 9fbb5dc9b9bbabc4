/*
 * Lets the user drag a sticker's popup by moving this object's parent with the mouse. OnMouseDown
 * records the offset to the cursor and starts the drag. LateUpdate keeps the parent at that offset
 * from the mouse until the left button is released.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerPopupUI : MonoBehaviour {

    Vector3 dragBeginDiff;

	bool isDragging = false;
	public bool showMargin = false;
	StickerManager sm;

	void Start () {
		// Finds the StickerManager by object name; it is stored but not used in this component.
		sm = GameObject.Find ("StickerManager").GetComponent<StickerManager> ();
    }

    void LateUpdate()
    {
		if (isDragging) {
					Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					// Keeps the parent's z while it follows the cursor.
					this.transform.parent.transform.position = new Vector3 (mousePos.x + dragBeginDiff.x, mousePos.y + dragBeginDiff.y, this.transform.parent.transform.position.z);
				}
		// Release is checked after the move, so the frame in which the button comes up still moves
		// the popup once.
		if (Input.GetMouseButtonUp (0)) {
			isDragging = false;
		}
    }

    void OnMouseDown()
    {
        dragBeginDiff = this.transform.parent.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        isDragging = true;
        if (!showMargin)
        {
        }
    }
}
