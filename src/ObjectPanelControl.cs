/*
 * Builds a paged grid of furniture buttons and fills it from one of three name lists: background,
 * objects or characters. setIt must run first, because it stores the lists, creates the buttons
 * and shows the first page of backgrounds. showCategory maps one page of the chosen list onto the
 * buttons and highlights the matching tab, and nextHit and prevHit step through the pages with
 * wraparound. A button click comes back through hitObjectButton, which hands the name to
 * bookNavigation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ObjectPanelControl : MonoBehaviour {

	public List<FurnitureButtonControl> buttonList;
	public BookNavigation bookNavigation;

	public	int windowNum;
	public string shownCat;

	public List<string> backgroundList;
	public List<string> characterList;
	public List<string> objectList;

	public Text windowNumText;
	public Image charButton;
	public Image objButton;
    public Image backButton;

	public Sprite blueTab;
	public Sprite yellowTab;
    public GameObject bgObject;

	// Use this for initialization
	public void setIt(List<string> bList, List<string> charList, List<string> objList) {

		backgroundList = bList;
		characterList = charList;
		objectList = objList;

		float xx = 0f;
		float yy = 0f;

		float buttonSize = 30f;
		float ystep = 30f;
		float numPerLine = 2f;

		// Lays the buttons out two per row, 30 units apart: i=0 sits at (0,0) and i=1 at (30,0),
		// then xx resets and yy becomes 30, so i=2 sits at (0,30). Buttons are appended to
		// buttonList, and its count sets the page size below.
		for (int i=0;i<10;i++) {
			GameObject go = GameObject.Instantiate(bookNavigation.buttonPrefab);
			RectTransform rt = go.GetComponent<RectTransform>();

			FurnitureButtonControl bbc = go.GetComponent<FurnitureButtonControl>();
			bbc.objectPanelControl = this;
			
			rt.SetParent(this.transform);
			go.transform.localScale = Vector3.one;

      rt.anchoredPosition = new Vector2(xx, yy);
			
			buttonList.Add (bbc);

			xx += buttonSize;
			if (((i+1f)%numPerLine) == 0) {
				xx -= buttonSize*numPerLine;
				yy += ystep;
			}
		}

		showCategory("background");
	}


	public void nextHit() {
		showCategory(shownCat, windowNum+1);

	}

	public void prevHit() {
		showCategory(shownCat, windowNum-1);
	}

  public void showCategory(string whichCat) {
    showCategory(whichCat,0);
  }


  public void showCategory(string whichCat, int windowNumber) {
    shownCat = whichCat;
	  windowNum = windowNumber;

		// Any category other than the three known names keeps the background list and leaves the
		// tab sprites unchanged.
		List<string> ls = backgroundList;

	  if ( shownCat == "background") {
			charButton.sprite = blueTab;
			objButton.sprite = blueTab;
      backButton.sprite = yellowTab;
		}

	  if ( shownCat == "objects") {
			charButton.sprite = blueTab;
			objButton.sprite = yellowTab;
      backButton.sprite = blueTab;

			ls = objectList;
		}

	  if ( shownCat == "characters") {
			charButton.sprite = yellowTab;
			objButton.sprite = blueTab;
      backButton.sprite = blueTab;
			ls = characterList;
		}

		// Example: 23 names over 10 buttons give 3 pages, so windowNum 3 wraps to 0 and -1 wraps
		// to 2. An empty list gives 0 pages, windowNum ends at 0 and every button is blanked.
		int numWindows = Mathf.CeilToInt( ls.Count*1f / buttonList.Count );

		if (windowNum >= numWindows) { windowNum = 0; }
		if (windowNum < 0) { windowNum = numWindows-1; }

		int si =  windowNum * buttonList.Count;

		for (int i=0;i<buttonList.Count;i++) {
			
			if (si+i < ls.Count) {
				// Only background entries pass true as the second argument, and unused slots get
				// an empty name and false.
				buttonList[i].setIt(ls[si+i], shownCat == "background");
			} else {
				buttonList[i].setIt(string.Empty, false);
			}
		}
		
		Debug.Log (windowNum);

    // The label is 1-based, so page index 0 is shown as 1.
    windowNumText.text = (windowNum+1) + string.Empty;

    GameControl.instance.resources.myLoadImageControl.clearUnusedSprites();
	}

	public void hitObjectButton(string objName) {
		Debug.Log ("hit " + objName);

    bookNavigation.CreateAndPlaceObject(objName);
	}
}
