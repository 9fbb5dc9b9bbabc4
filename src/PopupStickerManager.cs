/*
 * Shows a sticker-type menu at the mouse and turns a button choice into a new sticker on
 * StickerManager. PopupAtMouse activates the object and grows it from zero scale over one second
 * with iTween. Each create method records its button in buttonHit and calls createSticker, which
 * places the sticker under the cursor and hides the menu. While the menu is active, a mouse press
 * followed by a release closes it through FinishedPopup, which also cancels StickerManager's
 * pending line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupStickerManager : MonoBehaviour {
	public bool canPopUp;
	bool popingUp;
	public bool lineExistsAfterPopup;

	public static PopupStickerManager instance;

	public StickerManager sm;

	public List<GameObject> buttonList;
	int actionOver;
	bool leftClicked, rightClicked;

	public GameObject buttonHit;
	bool prepToClose;

	void Start () {
	
	}
	
	/// <summary>
	/// Converts the cursor to world space and subtracts the position of the sticker holder's
	/// parent, giving a point relative to that parent. Assigning the result to a Vector2 drops z,
	/// which the caller supplies instead.
	/// </summary>
	Vector3 getMousePos(float z) {
		Transform parentT = sm.stickerHolder.parent; // set to parent

		Vector2 tempPos = Camera.main. ScreenToWorldPoint(Input.mousePosition)-parentT.position; // live with widgets holding us

		return new Vector3 (tempPos.x, tempPos.y, z);
	}

	public void createActionSticker() {
		buttonHit = buttonList [0];
		createSticker (StickerType.Action);
	}

	public void createDialogueSticker() {
		buttonHit = buttonList [1];
		createSticker (StickerType.Dialogue);
	}

	public void createChoiceSticker() {
		buttonHit = buttonList [2];
		createSticker (StickerType.Choice);
	}

	public void createIfSticker() {
		buttonHit = buttonList [3];
		createSticker (StickerType.If);
	}

	public void createVariableSticker() {
		buttonHit = buttonList [3];
		createSticker (StickerType.Variable);
	}

	public void createEndSticker() {
		buttonHit = buttonList [4];
		createSticker (StickerType.End);
	}

	/// <summary>
	/// selectedSomething is raised on the StickerManager reached through IteratorUtilities for the
	/// create call, then cleared on sm. This path hides the menu without going through
	/// FinishedPopup, so cancelLine is not run.
	/// </summary>
	public void createSticker(StickerType stickerType) {
		IteratorUtilities.sm.selectedSomething = true;
		Vector3 stickerPos = getMousePos (0.0f);
		sm.createSticker (stickerPos, stickerType,lineExistsAfterPopup);
		sm.selectedSomething = false;
		gameObject.SetActive (false);
	}

	void Update() {
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			prepToClose = true;
		}
		if(prepToClose) {
			if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
				FinishedPopup ();
			}
		}
	}

	public void PopupAtMouse() {
		gameObject.SetActive(true);
		this.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		this.transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.transform.position.z);
		popingUp = true;
		prepToClose = false;
		Hashtable popupHash = new Hashtable();
		popupHash.Add ("scale", new Vector3 (1.0f, 1.0f, 1.0f));
		popupHash.Add ("time", 1);
		popupHash.Add ("oncomplete", "finishedPopup");
		iTween.ScaleTo(gameObject, popupHash);

	}

	public void FinishedPopup() {
		popingUp = false;
		gameObject.SetActive(false);
		prepToClose = false;
		sm.cancelLine ();
		lineExistsAfterPopup = false;
	}

	public void AllowPopUp() {
		canPopUp = true;
	}

	public void StopPopUp() {
		canPopUp = false;
	}

}
