/*
 * Runs a scene editor built around a paged panel, the "book", whose buttons stand for objects,
 * characters and backgrounds. Clicking a book button makes a named copy that waits in the creation
 * slot (creatorPos); dragging it out and releasing commits it to sceneGOs. sceneGOs is the ordered
 * list from which both z depth and the layer panel are rebuilt. Page lists hold button transforms
 * ten at a time and are shown by toggling each button's active state, with three consecutive pages
 * visible when extended. Start creates the lists and the static instance that the other methods
 * rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BookNavigation : MonoBehaviour
{
	public ObjectPanelControl objectPanelControl;
	Transform bookCanvas;

	/// <summary>
	/// Every button added to each tab, in the order it was added. The search filters the list that
	/// matches pagesOn.
	/// </summary>
	List<Transform> allObjectsInBook;
	List<Transform> allCharactersInBook;
	List<Transform> allBackgrounds;

	/// <summary>
	/// Result of the last search. Start points it at the same list object as allObjectsInBook.
	/// </summary>
	public List<Transform> searchedObjects;

	/// <summary>
	/// Z step between neighbours in sceneGOs, used by arrangeGOZ and by CreateAndPlaceObject when
	/// it lowers maxZ.
	/// </summary>
	private float layerSize = 0.01f;

	public static BookNavigation instance;

	public PageButtonsManager pageButtons;
	public PopulateFromFolder backgroundOrganizer;
	public GameObject objectHolder;
	public GameObject backgroundHolder;
	public ExtendAndRetract[] extenders;
	/// <summary>
	/// Copied from extenders[0] after every toggle, so at least one extender must be assigned. When
	/// true, goToPage shows three pages at once.
	/// </summary>
	public bool extended { get; private set; }
	public Transform objectPanel;
	public Transform furnitureParent;
	/// <summary>
	/// Each inner list is one page of button transforms. The button order within a page is the
	/// display order.
	/// </summary>
	public List<List<Transform>> pages;
	public List<List<Transform>> characterPages;
	public List<List<Transform>> backgroundPages;
	/// <summary>
	/// Rebuilt from the active page list on every goToPage call.
	/// </summary>
	public List<MyKeyValue> pagesSeen;

	public Sprite blueTab;
	public Sprite yellowTab;
	public GameObject objectsTab;
	public GameObject charactersTab;
	public GameObject backgroundsTab;
	/// <summary>
	/// Page index remembered for each tab. It is saved when another tab opens and restored into
	/// currentPageNum when this tab reopens.
	/// </summary>
	int objectsPageOn;
	int backgroundsPageOn;
	int charactersPageOn;

	public List<GameObject> Furniture;

	public GameObject cornerPrefab;
	public GameObject buttonPrefab;
	GameObject currentPage;
	private int pageViewing;

	private GameObject leftG = null;
	private GameObject rightG = null;

	/// <summary>
	/// Index of the first visible page in the active tab.
	/// </summary>
	public int currentPageNum;
	List<GameObject> grabbedThisFrame;

	/// <summary>
	/// The copy waiting in the creation slot. Only one exists at a time, because CreateObject
	/// destroys any previous one.
	/// </summary>
	public GameObject created;
	/// <summary>
	/// The copy most recently committed to the scene. Update clears its inBook and held flags every
	/// frame.
	/// </summary>
	public GameObject created2;
	/// <summary>
	/// Current selection, whose "circle"-tagged children act as visible handles. It stays set after
	/// a drag ends, which is why Delete can remove it.
	/// </summary>
	public GameObject grabbedGO;
	public GameObject scene;
	public GameObject creatorPos;
	public GameObject characterPrefab;
	public bool alreadyGrabbedThisFrame;
	/// <summary>
	/// While true, Update performs no drag movement.
	/// </summary>
	public bool variablePanelUp;

	/// <summary>
	/// Transform of the scene object named "mouse", looked up in Start. Drags follow its position,
	/// not Input.mousePosition.
	/// </summary>
	Transform mouse;
	/// <summary>
	/// Offset subtracted from the mouse position when an object leaves the slot. Both creation
	/// methods reset it to zero.
	/// </summary>
	Vector2 diff;

	/// <summary>
	/// When set, drags leave that axis at its start value (see Update).
	/// </summary>
	public bool xLock;
	public bool yLock;

	/// <summary>
	/// Static, so names stay reserved across scene rebuilds until clearNames runs. It keeps the
	/// "(n)" suffixes from CreateObject and CreateAndPlaceObject distinct.
	/// </summary>
	public static List<string> usedNames = new List<string>();

	private UnityEngine.Object[] AllFurnitureL;
	private UnityEngine.Object[] AllCharacterL;
	private int count;
	public int totalPageNum;
	private int pageCount;
	int viewingPageNum;
	int endOfFurniturePages;
	/// <summary>
	/// Placed objects ordered front to back. arrangeGOZ gives index 0 the smallest z and the last
	/// index maxZ, and moveToFront inserts at index 0.
	/// </summary>
	public List<GameObject> sceneGOs;

	public bool grabbing;  //grabbing is setting the object in motion (click and hold). grabbed is once object is there (click and release)
	public bool grabbed;

	/// <summary>
	/// Whether the handles of every scene item are shown; toggled by Adjusting.
	/// </summary>
	public bool adjust;
	/// <summary>
	/// Set while a freshly created copy is held; cleared when it is committed or deleted.
	/// </summary>
	public bool holding;

	/// <summary>
	/// Target of the moveTo and move methods. Update sets it to whatever is being dragged.
	/// </summary>
	public GameObject adjustingObject;

	public Text adjustText;

	//Layer related stuff:
	private bool updateLayerPanel = true;

	public GameObject sceneItemListParent;
	public GameObject sceneItemListPrefab;

	/// <summary>
	/// UI rows in the layer panel, destroyed and recreated on every UpdateSceneContentsList call.
	/// </summary>
	private List<SceneCreatorItemListEntry> sceneItemListEntries = new List<SceneCreatorItemListEntry>();

	/// <summary>
	/// Object and mouse positions captured when a grab starts. Update moves the object by the
	/// mouse's displacement since then.
	/// </summary>
	Vector2 startPos;
	Vector2 mStartPos;

	float baseZ = 5;
	/// <summary>
	/// Gives a freshly placed item a provisional z just below the back item. arrangeGOZ then
	/// overwrites it.
	/// </summary>
	float gapZ = 0.01f;

	/// <summary>
	/// Active tab. It selects which page list RefreshPage, ReassignPages and the search work on.
	/// </summary>
	BookIn pagesOn;
	public GameObject backgroundButtonTemplate;
	/// <summary>
	/// GenericObjectActions of the copy in the slot, renamed through SetRefrenceNameInTube.
	/// GrabbedGO clears it once the copy leaves the slot.
	/// </summary>
	GenericObjectActions heldObjectsActions;
    public GridLayoutGroup layout;

	/// <summary>
	/// z of the last item in sceneGOs after arrangeGOZ. Only CreateAndPlaceObject lowers it.
	/// </summary>
	float maxZ;
	float minZ;

    /// <summary>
    /// Order matters here: the lists and instance must exist before objectPanelControl.setIt
    /// receives the resource names, and the "mouse" object must exist or Find returns null.
    /// </summary>
    void Start()
	{
		pagesOn = BookIn.Object;
		allObjectsInBook = new List<Transform>();
		allCharactersInBook = new List<Transform>();
		allBackgrounds = new List<Transform>();

		minZ = -5;
		maxZ = -5;
		extended = false;
		pageCount = 0;
		objectsPageOn = 0;
		backgroundsPageOn = 0;
		charactersPageOn = 0;
		grabbedThisFrame = new List<GameObject>();
		variablePanelUp = false;
		pageViewing = 1;
		currentPageNum = 0;
		pages = new List<List<Transform>>();
		characterPages = new List<List<Transform>>();
		endOfFurniturePages = 0;
		sceneGOs = new List<GameObject>();
		adjust = false;
		holding = false;

		grabbing = false;
		count = 0;
		xLock = false;
		yLock = false;
		grabbed = false;
		instance = this;
		Furniture = new List<GameObject>();
		mouse = GameObject.Find("mouse").transform;
		// Must run before CreateLoadedObject, which looks prefabs up through AllSceneProps.
		AllSceneProps.init(characterPrefab, scene.transform);

		// Names are read from three resource folders and handed to the panel control as
		// backgrounds, characters, then objects.
		List<string> assetBundleObjects = GameControl.instance.resources.GetStringList("Embrace/Actors", "");
		List<string> assetBundleCharacters = GameControl.instance.resources.GetStringList("Characters", "");
		List<string> assetBundleBackgrounds = GameControl.instance.resources.GetStringList("Backgrounds", "");
		objectPanelControl.setIt(assetBundleBackgrounds, assetBundleCharacters, assetBundleObjects);
		searchedObjects = allObjectsInBook;

		TurnAllOff();

		goToPage(0, pages);

		// With no argument, ReassignPages regroups whatever pages holds into pages of ten for the
		// Object tab and shows the current page.
		ReassignPages();

		currentPageNum = 0;

		CSVReaderWriter.instance.SaveCSV();
	}

	/// <summary>
	/// Matches only the active tab, then replaces that tab's page list with the matches in pages of
	/// ten and shows page 0. An empty string matches every button, because every name starts with
	/// "".
	/// </summary>
	public void SearchObjects(string s)
	{
		searchedObjects = ObjectsStartingWithString(s);
		TurnAllOff();
		ReassignPages(searchedObjects);

		if (pagesOn == BookIn.Object)
			goToPage(0, pages);

		if (pagesOn == BookIn.Background)
			goToPage(0, backgroundPages);

		if (pagesOn == BookIn.Character)
			goToPage(0, characterPages);
	}

	/// <summary>
	/// Rebuilds the layer panel from scratch, one row per sceneGOs item. SetSiblingIndex makes row
	/// i match list index i. Every scene item must carry an AdjustableObject, since its canMove is
	/// read unchecked.
	/// </summary>
	public void UpdateSceneContentsList()
	{
		foreach (SceneCreatorItemListEntry entry in sceneItemListEntries)
		{
			Destroy(entry.gameObject);
		}
		sceneItemListEntries.Clear();

		for (int i = 0; i < sceneGOs.Count; i++)
		{
			GameObject item = sceneGOs[i];
			GameObject entryGO = Instantiate(sceneItemListPrefab);
			SceneCreatorItemListEntry entry = entryGO.GetComponent<SceneCreatorItemListEntry>();
			entry.nameText.text = item.name;
			entry.item = item;
			entry.visibilityToggle.isOn = item.activeInHierarchy;
			if (grabbedGO != null && grabbedGO.GetInstanceID() == item.GetInstanceID())
				entry.nameText.color = new Color(255, 0, 0);
			// The movement toggle is on when the item can not move.
			entry.movementToggle.isOn = !item.GetComponent<AdjustableObject>().canMove;
			entryGO.transform.SetParent(sceneItemListParent.transform);

			entryGO.GetComponent<RectTransform>().SetSiblingIndex(i);

			sceneItemListEntries.Add(entry);

		}
	}

	/// <summary>
	/// Set by the hover handlers below; nothing in this class reads it.
	/// </summary>
	public bool backIsHovered = false;

	public void hoverBackground()
	{
		backIsHovered = true;
	}

	public void unHoverBackground()
	{
		backIsHovered = false;
	}

	/// <summary>
	/// The order of steps matters here. Placement is attempted before the drag code runs.
	/// Delete/Backspace removes grabbedGO, which is whatever was selected last, even when nothing
	/// is being dragged, unless the key is editing the creation panel's name field.
	/// </summary>
	void Update()
	{
		alreadyGrabbedThisFrame = false;
		// The committed copy is pushed out of its book and held states on every frame, not just
		// once.
		if (created2 != null)
		{
			created2.GetComponent<AdjustableObject>().inBook = false;
			created2.GetComponent<AdjustableObject>().held = false;
		}
		if (holding)
		{
			if (created != null)
				created.GetComponent<AdjustableObject>().inBook = false;
		}

		// While created waits in the creation slot ("tube") it is held there, so it can be renamed;
		// it is placed when dragged out and released.
		if (created != null)
		{
			if (created.GetComponent<AdjustableObject>().inTube)
			{
				created.transform.position = creatorPos.transform.position;
			}
		}

		// Releasing the left button during a drag commits. placedGameObject commits only a copy
		// that has left the slot; otherwise it just ends the drag.
		if (grabbing && grabbed)
		{
			if (Input.GetMouseButtonUp(0))
			{
				placedGameObject();
			}
		}

		// The includeInactive search is needed because GrabbedGO hides the creation panel, and a
		// plain GetComponentInChildren would then find no InputField.
		if((Input.GetKeyUp(KeyCode.Delete) || Input.GetKeyUp(KeyCode.Backspace)) && !creatorPos.transform.parent.GetComponentInChildren<InputField>(true).isFocused)
        {
			DeleteLastFocusedObject();
        }

		grabbedThisFrame.Clear();

		// Position is startPos plus the mouse displacement, keeping z. Example: startPos (1,2),
		// grab at mouse (0,0), mouse now (3,1) gives (4,3); with xLock set it gives (1,3).
		if (grabbing && !variablePanelUp)
		{
			if (grabbed)
			{
				if (grabbedGO != null)
				{
					// Keeps the layer buttons (moveToFront and the others) pointed at the dragged
					// item.
					adjustingObject = grabbedGO;

					Vector2 newDiff = (Vector2)mouse.position - mStartPos;

					Vector3 newP = new Vector3(startPos.x, startPos.y, grabbedGO.transform.position.z);
					if (!xLock)
						newP.x += newDiff.x;
					if (!yLock)
						newP.y += newDiff.y;
					grabbedGO.transform.position = newP;
				}
			}

		}
	}

	/// <summary>
	/// Empties the list without destroying the objects. ResetAdjust then finds no items whose
	/// handles it could hide.
	/// </summary>
	public void clearFurnitureList()
    {
		sceneGOs.Clear();
		ResetAdjust();
    }

	/// <summary>
	/// Commits the item being held once it has left the creation slot. It swaps in a fresh copy,
	/// puts that copy at the front of sceneGOs where it was dropped, lays out z again, and moves the
	/// "circle" handles from the previous selection to the new one.
	/// </summary>
	public void placedGameObject()
	{
		// GrabbedGO clears inTube, so this branch runs only after the copy has been dragged out of
		// the slot.
		if (created != null && !created.GetComponent<AdjustableObject>().inTube)
		{
			// The clone takes over the scene slot and the dragged copy is destroyed. Destroyed
			// Unity objects compare equal to null afterwards, so created stops counting as a
			// pending copy.
			created2 = Instantiate(created);
			created2.name = created.name;
			if (sceneGOs.Contains(created))
				sceneGOs.Remove(created);
			Destroy(created);

			// Provisional z: the back item's z minus gapZ, e.g. -5 becomes -5.01. arrangeGOZ
			// overwrites it at once, so the list order decides the final depth.
			float gPosZ = 0;
			if (sceneGOs.Count > 0)
				gPosZ = sceneGOs[sceneGOs.Count - 1].transform.position.z - gapZ;

			// A new item always enters at the front.
			sceneGOs.Insert(0, created2);

			created2.transform.parent = scene.transform.GetChild(0);
			grabbed = false;
			grabbing = false;
			holding = false;
			created2.transform.position = new Vector3(created2.transform.position.x, created2.transform.position.y, gPosZ);
			arrangeGOZ();

			AdjustableObject adjustable = created2.GetComponent<AdjustableObject>();
			adjustable.placed = true;
			// The handles of the previous selection are hidden before the selection moves to the
			// new copy.
			if (grabbedGO != null)
			{
				for (int i = 0; i < grabbedGO.transform.childCount; i++)
				{
					var child = grabbedGO.transform.GetChild(i).gameObject;
					if (child.CompareTag("circle"))
					{
						child.SetActive(false);
					}
				}
			}
			grabbedGO = created2;
		}
		else
		{
			// Releasing an item already in the scene lands here. grabbing stays true, but Update's
			// drag needs grabbed as well, so movement stops.
			grabbed = false;
		}

		// The selection's handles are shown whether it was just created or grabbed from the scene.
		if (grabbedGO != null)
		{
			for (int i = 0; i < grabbedGO.transform.childCount; i++)
			{
				var child = grabbedGO.transform.GetChild(i).gameObject;
				if (child.CompareTag("circle"))
				{
					child.SetActive(true);
				}
			}
		}

		// The flag is left by the last GrabbedGO call. A false value skips this one rebuild, and
		// the flag is then restored to true.
		if (updateLayerPanel)
			UpdateSceneContentsList();

		updateLayerPanel = true;
	}

	/// <summary>
	/// Clears holding even when nothing is selected. The remaining items keep their z values, since
	/// arrangeGOZ is not called.
	/// </summary>
	void DeleteLastFocusedObject()
    {
		holding = false;
        if (grabbedGO != null)
        {
			Debug.Log("Deleting: " + grabbedGO);
			if (sceneGOs.Contains(grabbedGO))
			{
				sceneGOs.Remove(grabbedGO);
			}
			Destroy(grabbedGO);
		}
		UpdateSceneContentsList();
	}

	/// <summary>
	/// Clicking the open tab only toggles the extenders. Clicking from another tab saves that tab's
	/// page, recolours the tabs and restores the objects tab's page. Each tab sets its own cell
	/// height.
	/// </summary>
	public void ExtendOrRetractObjects()
	{
        layout.cellSize = new Vector2(layout.cellSize.x, 55);

		if (pagesOn == BookIn.Object)
		{
			foreach (ExtendAndRetract extender in extenders)
				extender.Toggle();
		}
		else
		{
			// Change color from other one
			objectsTab.GetComponent<Image>().sprite = yellowTab;
			charactersTab.GetComponent<Image>().sprite = blueTab;
			backgroundsTab.GetComponent<Image>().sprite = blueTab;

			if (pagesOn == BookIn.Character)
				charactersPageOn = currentPageNum;

			if (pagesOn == BookIn.Background)
				backgroundsPageOn = currentPageNum;

			currentPageNum = objectsPageOn;
		}

		// totalPageNum must match the active list, or NextPage and PreviousPage wrap at the wrong
		// count.
		totalPageNum = pages.Count;
		extended = extenders[0].extended;
		TurnAllOff();
		pagesOn = BookIn.Object;
		RefreshPage();

	}

	/// <summary>
	/// Same tab switch as ExtendOrRetractObjects, for backgrounds and with a shorter cell height.
	/// </summary>
	public void ExtendOrRetractBackgrounds()
	{
        layout.cellSize = new Vector2(layout.cellSize.x, 38);

		if (pagesOn == BookIn.Background)
		{
			foreach (ExtendAndRetract extender in extenders)
				extender.Toggle();
		}
		else
		{
			// Change color from other one
			objectsTab.GetComponent<Image>().sprite = blueTab;
			charactersTab.GetComponent<Image>().sprite = blueTab;
			backgroundsTab.GetComponent<Image>().sprite = yellowTab;
			if (pagesOn == BookIn.Character)
				charactersPageOn = currentPageNum;

			if (pagesOn == BookIn.Object)
				objectsPageOn = currentPageNum;

			currentPageNum = backgroundsPageOn;
		}
		totalPageNum = backgroundPages.Count;
		pagesOn = BookIn.Background;
		extended = extenders[0].extended;
		TurnAllOff();
		RefreshPage();

	}

	/// <summary>
	/// Toggles every extender without changing tabs, then redraws, so goToPage picks up the
	/// one-page or three-page view.
	/// </summary>
	public void ToggleExtenders()
	{
		foreach (ExtendAndRetract extender in extenders)
			extender.Toggle();

		extended = extenders[0].extended;
		RefreshPage();
	}
	
	/// <summary>
	/// Same tab switch as ExtendOrRetractObjects, for characters.
	/// </summary>
	public void ExtendOrRetractCharacters()
	{
        layout.cellSize = new Vector2(layout.cellSize.x, 55);

		if (pagesOn == BookIn.Character)
		{
			foreach (ExtendAndRetract extender in extenders)
				extender.Toggle();
		}
		else
		{
			// Change color from other one
			objectsTab.GetComponent<Image>().sprite = blueTab;
			charactersTab.GetComponent<Image>().sprite = yellowTab;
			backgroundsTab.GetComponent<Image>().sprite = blueTab;
			if (pagesOn == BookIn.Background)
				backgroundsPageOn = currentPageNum;

			if (pagesOn == BookIn.Object)
				objectsPageOn = currentPageNum;

			currentPageNum = charactersPageOn;
		}

		totalPageNum = characterPages.Count;
		pagesOn = BookIn.Character;
		extended = extenders[0].extended;
		TurnAllOff();
		RefreshPage();
	}

	public void TurnAllOff()
	{
	}

	/// <summary>
	/// Index 0 is the front. arrangeGOZ renumbers every z from the new order and rebuilds the
	/// panel, which then runs again below.
	/// </summary>
	public void moveToFront()
	{
		if (adjustingObject != null)
		{
			sceneGOs.Remove(adjustingObject);
			sceneGOs.Insert(0, adjustingObject);
			arrangeGOZ();
		}
		UpdateSceneContentsList();
	}

	/// <summary>
	/// The last index is the back and receives maxZ.
	/// </summary>
	public void moveToBack()
	{
		if (adjustingObject != null)
		{
			sceneGOs.Remove(adjustingObject);
			sceneGOs.Add(adjustingObject);
			arrangeGOZ();
		}
		UpdateSceneContentsList();
	}

	/// <summary>
	/// Ascending z matches arrangeGOZ, so sorting and then arranging keeps the current visual
	/// order.
	/// </summary>
	public void sortGOsList()
	{
		sceneGOs.Sort((go1, go2) => go1.transform.position.z.CompareTo(go2.transform.position.z));
	}

	/// <summary>
	/// z = maxZ - layerSize * (Count - i - 1). With three items, maxZ -5 and layerSize 0.01: index
	/// 0 gets -5.02, index 1 gets -5.01 and index 2 gets -5.
	/// </summary>
	public void arrangeGOZ()
	{
		Debug.Log("arranging goz...");
		for (int i = 0; i < sceneGOs.Count; i++)
		{
			sceneGOs[i].transform.position = new Vector3(sceneGOs[i].transform.position.x, sceneGOs[i].transform.position.y, maxZ - (layerSize * (sceneGOs.Count - i - 1)));
		}
		UpdateSceneContentsList();
	}

	/// <summary>
	/// Moves one step toward the back. The target index is clamped to the count after removal.
	/// Example: with four items, the one at index 3 targets 4, is clamped to 3 and stays last.
	/// </summary>
	public void moveBackward()
	{
		if (adjustingObject != null)
		{
			int tmp = sceneGOs.IndexOf(adjustingObject) + 1;
			sceneGOs.Remove(adjustingObject);
			sceneGOs.Insert(Mathf.Min(sceneGOs.Count, tmp), adjustingObject);
			arrangeGOZ();
		}
		UpdateSceneContentsList();
	}

	/// <summary>
	/// Moves one step toward the front. An item at index 0 targets Max(0, -1) = 0 and stays put.
	/// </summary>
	public void moveForward()
	{
		if (adjustingObject != null)
		{
			int tmp = sceneGOs.IndexOf(adjustingObject);
			sceneGOs.Remove(adjustingObject);
			sceneGOs.Insert(Mathf.Max(0, tmp - 1), adjustingObject);
			arrangeGOZ();
		}
		UpdateSceneContentsList();
	}

	public static void clearNames()
	{
		usedNames.Clear();
	}

	/// <summary>
	/// count is the size of the chosen list's last page. A full page (more than 9, so 10) or no
	/// page at all starts a new one. A null furn can still add that page, but gets no button.
	/// </summary>
	public void AddFurnitureToBook(GameObject furn, bool characterBook = false)
	{
		if (characterBook)
		{
			if (characterPages.Count == 0)
			{
				count = 0;
			}
			else
				count = characterPages[characterPages.Count-1].Count;
		}
		else
		{
			if (pages.Count == 0)
				count = 0;
			else
				count = pages[pages.Count - 1].Count;
		}

		if (count > 9)
		{
			count = 0;
		}

		if (count == 0)
		{

			if (characterBook)
			{
				characterPages.Add(new List<Transform>());
			}
			else
			{
				pages.Add(new List<Transform>());
			}
		}

		if (furn != null)
		{
            furn.SetActive(true);
			var b = Instantiate(buttonPrefab);
            if (characterBook)
			{
				// Only characters receive the NPCPD and PlayerPD components.
				NPCPD npc = furn.AddComponent<NPCPD>();

				PlayerPD player = furn.AddComponent<PlayerPD>();
			}
			// Behaviour is disabled on the preview inside the book; CreateObject enables it again
			// on the copies it makes.
			DetectableAndPlayable[] all = furn.GetComponentsInChildren<DetectableAndPlayable>();
			if (all != null)
			{

				foreach (DetectableAndPlayable dp in all)
				{
					dp.enabled = false;
				}
			}
			// The lambda captures furn, so each button creates a copy of its own preview.
			b.GetComponent<Button>().onClick.AddListener(delegate { CreateO(furn); });

			// furn must have a SpriteRenderer, whose sprite becomes the button face.
			b.GetComponent<Button>().image.sprite = furn.GetComponent<SpriteRenderer>().sprite;
			b.GetComponentInChildren<Image>().preserveAspect = true;
			GameObject pic = null;
			// Looks for a child named "ObjectPicture", inactive ones included. Without one, the
			// button is left unparented and is added to no page or list.
			Transform[] all2 = b.transform.GetComponentsInChildren<Transform>(true);
			foreach (Transform t in all2)
			{
				if (t.gameObject.name == "ObjectPicture")
					pic = t.gameObject;
			}
			if (pic == null)
				return;
			pic.GetComponentInChildren<Image>().preserveAspect = true;
			// The preview becomes a child of the button, so it is shown and hidden together with
			// its page.
			furn.transform.SetParent(b.transform);
			if (furn.GetComponent<AdjustableObject>() == null)
			{
				furn.AddComponent<AdjustableObject>();
			}
			furn .GetComponent<AdjustableObject>().book = this;
			// Unknown names get a new CSV row with no tags. Known names copy their stored tags
			// onto the preview.
			int indexOf = CSVReaderWriter.instance.NameIndex(furn.gameObject.name);
			if (indexOf == -1)
			{
				CSVReaderWriter.instance.AddNewObject(furn.gameObject.name, new List<string>());
			}
			else
			{
				furn.GetComponent<AdjustableObject>().tags = new List<string>(CSVReaderWriter.instance.GetObjectsTags(furn.gameObject.name));
			}
			if (b.GetComponentInChildren<DetectableAndPlayable>() != null)
			{
				// GetComponentInChildren includes the object itself, so this scales the picture to
				// 0.75.
				pic.GetComponentInChildren<Transform>().localScale = new Vector3(0.75f,0.75f, 1f);
			}
			
			b.transform.SetParent(objectPanel);
			// Starts hidden; goToPage activates it when its page is shown.
			b.SetActive(false);
			if (characterBook)
			{
				characterPages[characterPages.Count - 1].Add(b.transform);
			}
			else
			{
				pages[pages.Count - 1].Add(b.transform);
			}
			Furniture.Add(furn);
			b.transform.localScale = new Vector3(1,1,1);
			if (characterBook)
			{
				allCharactersInBook.Add(b.transform);
			}
			else
				allObjectsInBook.Add(b.transform);
		}
	}

	private void removeAllFromCurrentPage()
	{
	}

	/// <summary>
	/// Hides every object button, shows only the first character page and hides the page buttons.
	/// characterPages must hold at least one page.
	/// </summary>
	public void SwitchToCharacters()
	{
        foreach (Transform t in allObjectsInBook)
		{
			t.gameObject.SetActive(false);
		}
		foreach (Transform t in characterPages[0])
		{
			t.gameObject.SetActive(true);
		}

		pageButtons.gameObject.SetActive(false);
		
		totalPageNum = characterPages.Count;

    }

	/// <summary>
	/// Shows the object page at currentPageNum only if it exists, and brings the page buttons back.
	/// </summary>
	public void SwitchToObjects()
    {
		foreach (Transform t in allCharactersInBook)
		{
			t.gameObject.SetActive(false);
		}
		if (pages.Count > currentPageNum)
		{
			foreach (Transform t in pages[currentPageNum])
			{
				t.gameObject.SetActive(true);
			}
		}

		pageButtons.gameObject.SetActive(true);

        totalPageNum = pages.Count;
    }

    /// <summary>
    /// Wrapper that the book buttons call; it always uses the doubled book scale.
    /// </summary>
    public void CreateO(GameObject g)
    {
        CreateObject(g);
    }

    /// <summary>
    /// Builds a fresh copy by name through the resources, not from g, which only supplies the name
    /// and the scale. It adds hidden corner markers, parks the copy in the slot at maxZ with inTube
    /// set and shows its name in the slot's InputField.
    /// </summary>
    public GameObject CreateObject(GameObject g, bool fromBook = true)
	{
		if (created != null)
		{
			Destroy(created);
		}
		
		
		created = GameControl.instance.resources.CreateGameObject(g.gameObject.name);
		if (created.GetComponent<AdjustableObject>() == null)
		{
			created.AddComponent<AdjustableObject>();
		}
		created.GetComponent<AdjustableObject>().book = this;

		// The scale is used only for fallback bounds when the collider reports zero width.
		// Example: box size (1, 0.5) and book scale 0.5 doubled to 1 give bounds of 1 by 0.5.
		Vector3 newScale = g.transform.localScale;
		if (fromBook)
		{
			newScale *= 2;
		}

        int i = 1;
		// "(Clone)" is stripped and the lowest unused "(n)" appended. Example: "Chair(Clone)" with
		// "Chair(1)" taken becomes "Chair(2)". The name is reserved at once.
		string newName = created.gameObject.name.Replace("(Clone)", string.Empty) + "(" + i + ")";
		while (usedNames.Contains(newName))
		{
			i++;
			newName = created.gameObject.name.Replace("(Clone)", string.Empty) + "(" + i + ")";
		}
		usedNames.Add(newName);
		created.name = newName;
		created.transform.parent = furnitureParent;
		DetectableAndPlayable[] all = created.GetComponentsInChildren<DetectableAndPlayable>();
		if (all != null)
		{

			foreach (DetectableAndPlayable dp in all)
			{
				dp.enabled = true;
			}
		}

		// Neither a BoxCollider2D nor a SpriteRenderer leaves zero-size bounds at the origin, so
		// all four markers share one point.
		Bounds myBounds = new Bounds();
		holding = true;

		BoxCollider2D boxC = created.GetComponent<BoxCollider2D>();
		if (boxC != null)
		{
			myBounds = boxC.bounds;
			if (myBounds.size.x == 0)
			{
				myBounds = new Bounds(created.transform.position, new Vector2(boxC.size.x * newScale.x, boxC.size.y * newScale.y));
			}
		}
		else
		{
			SpriteRenderer sr = created.GetComponent<SpriteRenderer>();
			if (sr != null)
			{
				myBounds = sr.bounds;
			}
		}

		Vector3 min = myBounds.min;
		Vector3 max = myBounds.max;

		// Corners 0 to 3 are bottom-left, bottom-right, top-left and top-right. Each is placed in
		// world space, parented, then given local z -0.005, so it moves with the copy when the
		// copy jumps to the slot.
		for (i = 0; i < 4; i++)
		{
			GameObject corner = Instantiate(cornerPrefab);
			Vector3 cornerP = new Vector3(0, 0, 0.01f);
			if (i == 0)
			{
				cornerP.x = min.x;
				cornerP.y = min.y;
			}
			if (i == 1)
			{
				cornerP.x = max.x;
				cornerP.y = min.y;
			}
			if (i == 2)
			{
				cornerP.x = min.x;
				cornerP.y = max.y;
			}
			if (i == 3)
			{
				cornerP.x = max.x;
				cornerP.y = max.y;
			}
			corner.transform.position = cornerP;
			corner.transform.parent = created.transform;
			corner.transform.localPosition = new Vector3(corner.transform.localPosition.x, corner.transform.localPosition.y, -0.005f);
			corner.SetActive(false);
		}
		diff = Vector3.zero;
		created.transform.position = new Vector3(creatorPos.transform.position.x, creatorPos.transform.position.y, maxZ);
		created.SetActive(true);
		created.GetComponent<AdjustableObject>().enabled = true;
		created.GetComponent<AdjustableObject>().inTube = true;

		// The reference name starts as the object's name. SetRefrenceNameInTube writes later edits
		// from the input field into it.
		GenericObjectActions genericObjectActions = created.AddComponent<GenericObjectActions>();
		genericObjectActions.refrenceName = genericObjectActions.name;
		creatorPos.transform.parent.GetComponentInChildren<InputField>().text = genericObjectActions.name;
		heldObjectsActions = genericObjectActions;

		return created;
	}

	/// <summary>
	/// Runs the same creation steps as CreateObject but skips the slot. It commits straight to the
	/// front of sceneGOs at (0,0), selects the copy and shows its handles.
	/// </summary>
	public void CreateAndPlaceObject(string nameIs)
	{
		created = GameControl.instance.resources.CreateGameObject(nameIs);
		if (created.GetComponent<AdjustableObject>() == null)
		{
			created.AddComponent<AdjustableObject>();
		}
		created.GetComponent<AdjustableObject>().book = this;

		Vector3 newScale = Vector3.one;
		newScale *= 2;

		int i = 1;
		string newName = created.gameObject.name.Replace("(Clone)", string.Empty) + "(" + i + ")";
		while (usedNames.Contains(newName))
		{
			i++;
			newName = created.gameObject.name.Replace("(Clone)", string.Empty) + "(" + i + ")";
		}
		usedNames.Add(newName);
		created.name = newName;
		created.transform.parent = furnitureParent;
		DetectableAndPlayable[] all = created.GetComponentsInChildren<DetectableAndPlayable>();
		if (all != null)
		{

			foreach (DetectableAndPlayable dp in all)
			{
				dp.enabled = true;
			}
		}

		Bounds myBounds = new Bounds();
		holding = true;

		BoxCollider2D boxC = created.GetComponent<BoxCollider2D>();
		if (boxC != null)
		{
			myBounds = boxC.bounds;
			if (myBounds.size.x == 0)
			{
				myBounds = new Bounds(created.transform.position, new Vector2(boxC.size.x * newScale.x, boxC.size.y * newScale.y));
			}
		}
		else
		{
			SpriteRenderer sr = created.GetComponent<SpriteRenderer>();
			if (sr != null)
			{
				myBounds = sr.bounds;
			}
		}

		Vector3 min = myBounds.min;
		Vector3 max = myBounds.max;

		for (i = 0; i < 4; i++)
		{
			GameObject corner = Instantiate(cornerPrefab);
			Vector3 cornerP = new Vector3(0, 0, 0.01f);
			if (i == 0)
			{
				cornerP.x = min.x;
				cornerP.y = min.y;
			}
			if (i == 1)
			{
				cornerP.x = max.x;
				cornerP.y = min.y;
			}
			if (i == 2)
			{
				cornerP.x = min.x;
				cornerP.y = max.y;
			}
			if (i == 3)
			{
				cornerP.x = max.x;
				cornerP.y = max.y;
			}
			corner.transform.position = cornerP;
			corner.transform.parent = created.transform;
			corner.transform.localPosition = new Vector3(corner.transform.localPosition.x, corner.transform.localPosition.y, -0.005f);
			corner.SetActive(false);
		}
		diff = Vector3.zero;
		created.transform.position = new Vector3(creatorPos.transform.position.x, creatorPos.transform.position.y, maxZ);
		created.SetActive(true);
		created.GetComponent<AdjustableObject>().enabled = true;
		created.GetComponent<AdjustableObject>().inTube = false;

		GenericObjectActions genericObjectActions = created.AddComponent<GenericObjectActions>();
		genericObjectActions.refrenceName = genericObjectActions.name;
		creatorPos.transform.parent.GetComponentInChildren<InputField>().text = genericObjectActions.name;
		heldObjectsActions = genericObjectActions;

		// The copy is handed to created2 and created is cleared, so Update no longer pins it to
		// the slot.
		created2 = created;
		created = null;

		float gPosZ = 0;
		if (sceneGOs.Count > 0)
			gPosZ = sceneGOs[sceneGOs.Count - 1].transform.position.z - gapZ;
		sceneGOs.Insert(0, created2);
		created2.transform.parent = scene.transform.GetChild(0);
		grabbed = false;
		grabbing = false;
		holding = false;
		created2.transform.position = new Vector3(0, 0, gPosZ);
		// Lowering maxZ by one layer before arrangeGOZ shifts the whole stack, e.g. from -5 to
		// -5.01 at the back.
		maxZ -= layerSize;
		arrangeGOZ();
		AdjustableObject adjustable = created2.GetComponent<AdjustableObject>();
		adjustable.placed = true;
		if (grabbedGO != null)
		{
			for (i = 0; i < grabbedGO.transform.childCount; i++)
			{
				var child = grabbedGO.transform.GetChild(i).gameObject;
				if (child.CompareTag("circle"))
				{
					child.SetActive(false);
				}
			}
		}
		grabbedGO = created2;

		if (grabbedGO != null)
		{
			for (i = 0; i < grabbedGO.transform.childCount; i++)
			{
				var child = grabbedGO.transform.GetChild(i).gameObject;
				if (child.CompareTag("circle"))
				{
					child.SetActive(true);
				}
			}
		}

		if (updateLayerPanel)
			UpdateSceneContentsList();

		updateLayerPanel = true;
	}

	/// <summary>
	/// Does nothing once the copy has left the slot, because GrabbedGO clears heldObjectsActions.
	/// </summary>
	public void SetRefrenceNameInTube(string nam)
	{
		if (heldObjectsActions != null)
		{
			heldObjectsActions.refrenceName = nam;
		}
	}

	/// <summary>
	/// Discards the slot copy. Its name stays in usedNames.
	/// </summary>
	public void ClosedPanel()
	{
		if (created != null)
		{
			Destroy(created);
		}

	}

	/// <summary>
	/// Same corner geometry as object creation, using the subject's own scale. Sprites are flipped
	/// per corner: bottom-left on X, top-left on both axes, top-right on Y and bottom-right not at
	/// all.
	/// </summary>
	public void AddCornerHandles(GameObject subject)
	{
		Vector3 newScale = subject.transform.localScale;

		Bounds myBounds = new Bounds();

		BoxCollider2D boxC = subject.GetComponent<BoxCollider2D>();
		if (boxC != null)
		{
			myBounds = boxC.bounds;
			if (myBounds.size.x == 0)
			{
				myBounds = new Bounds(subject.transform.position, new Vector2(boxC.size.x * newScale.x, boxC.size.y * newScale.y));
			}
		}
		else
		{
			SpriteRenderer sr = subject.GetComponent<SpriteRenderer>();
			if (sr != null)
			{
				myBounds = sr.bounds;
			}
		}

		Vector3 min = myBounds.min;
		Vector3 max = myBounds.max;

		for (int i = 0; i < 4; i++)
		{
			GameObject corner = Instantiate(cornerPrefab);
			Vector3 cornerP = new Vector3(0, 0, 0.01f);
			if (i == 0)
			{
				cornerP.x = min.x;
				cornerP.y = min.y;
				corner.GetComponent<SpriteRenderer>().flipX = true;
				
			}
			if (i == 1)
			{
				cornerP.x = max.x;
				cornerP.y = min.y;
			}
			if (i == 2)
			{
				cornerP.x = min.x;
				cornerP.y = max.y;
				corner.GetComponent<SpriteRenderer>().flipX = true;
				corner.GetComponent<SpriteRenderer>().flipY = true;
			}
			if (i == 3)
			{
				cornerP.x = max.x;
				cornerP.y = max.y;
				corner.GetComponent<SpriteRenderer>().flipY = true;
			}
			corner.transform.position = cornerP;
			corner.transform.parent = subject.transform;
			corner.transform.localPosition = new Vector3(corner.transform.localPosition.x, corner.transform.localPosition.y, -0.005f);
			corner.SetActive(false);
		}
	}

	/// <summary>
	/// Case-insensitive prefix match on the active tab. Backgrounds match on the button's name.
	/// Other tabs match on the name of the AdjustableObject parented under the button, inactive
	/// ones included.
	/// </summary>
	public List<Transform> ObjectsStartingWithString(string start)
	{
		List<Transform> newObjects = new List<Transform>();

		List<Transform> allObjects = allObjectsInBook;
		if (pagesOn == BookIn.Background)
		{
			allObjects = allBackgrounds;
		}
		if (pagesOn == BookIn.Character)
		{
			allObjects = allCharactersInBook;
		}

		foreach (Transform thing in allObjects)
		{
			if (pagesOn == BookIn.Background)
			{
				if (thing.name.ToLower().StartsWith(start.ToLower()))
				{
					newObjects.Add(thing);
				}
			}
			else
            {
				AdjustableObject adjustableObj = thing.GetComponentInChildren<AdjustableObject>(true);
				if (adjustableObj != null && adjustableObj.name.ToLower().StartsWith(start.ToLower()))
                {
					newObjects.Add(thing);
                }
			}
			
		}
		return newObjects;
	}

	/// <summary>
	/// Rebuilds a saved object from its prefab, checking characters before furniture. It takes the
	/// first unused "(n)" name without reserving it and copies g's position. AdjustableObject stays
	/// disabled, so the copy can not be edited.
	/// </summary>
	public static GameObject CreateLoadedObject(GameObject g, Transform furnitureParent, bool fromBook = true)
	{
		GameObject prefab;
		bool isCharacter = AllSceneProps.getCharacter(g.name.Replace("(Clone)", string.Empty), out prefab);
		if (!isCharacter)
		{
			AllSceneProps.getFurniture(g.name.Replace("(Clone)", string.Empty), out prefab);
		}

		GameObject loaded = Instantiate(prefab);

		int i = 1;
		string newName = loaded.name.Replace("(Clone)", string.Empty) + "(" + i + ")";
		while (usedNames.Contains(newName))
		{
			i++;
			newName = loaded.name.Replace("(Clone)", string.Empty) + "(" + i + ")";
		}
		loaded.name = newName;
		loaded.transform.parent = furnitureParent;
		DetectableAndPlayable[] all = loaded.GetComponentsInChildren<DetectableAndPlayable>();
		if (all != null)
		{
			foreach (DetectableAndPlayable dp in all)
			{
				dp.enabled = true;
			}
		}

		loaded.transform.position = g.transform.position;
		loaded.SetActive(true);
		loaded.GetComponent<AdjustableObject>().enabled = false;
		loaded.GetComponent<AdjustableObject>().inTube = false;
		return loaded;
	}

	/// <summary>
	/// Example with five pages: single view goes 3, 4, then wraps to 0. Extended view from 1 goes
	/// to 4. From 3 it goes to 6, is capped at 5 and then wraps to 0.
	/// </summary>
	public void NextPage()
	{
		if (!extended)
		{
			currentPageNum++;
		}
		else
		{
			currentPageNum += 3;
			if (currentPageNum > totalPageNum)
			{
				currentPageNum = totalPageNum;
			}
		}
		if (currentPageNum >= totalPageNum)
		{
			currentPageNum = 0;
		}
		RefreshPage();
	}

	/// <summary>
	/// Redraws whichever page list matches the active tab.
	/// </summary>
	public void RefreshPage()
	{
		if (pagesOn == BookIn.Object)
		{
			goToPage(currentPageNum, pages);
		}
		if (pagesOn == BookIn.Background)
		{
			goToPage(currentPageNum, backgroundPages);
		}
		if (pagesOn == BookIn.Character)
		{
			goToPage(currentPageNum, characterPages);
		}
	}

	/// <summary>
	/// Going back from page 0 wraps to the end first. Example with five pages: single view 0
	/// becomes 4; extended view 0 becomes 2, showing pages 2 to 4. Extended view from 2 clamps to
	/// 0.
	/// </summary>
	public void PreviousPage()
	{
		if (currentPageNum == 0)
		{
			currentPageNum = totalPageNum;
		}
		if (!extended)
		{
			currentPageNum--;
		}
		else
		{
			currentPageNum -= 3;
		}
		if (currentPageNum < 0)
		{
			currentPageNum = 0;
		}

		RefreshPage();
	}

	/// <summary>
	/// Remainder that is never negative: mod(-1, 5) is 4.
	/// </summary>
	int mod(int x, int m)
	{
		return (x % m + m) % m;
	}

	/// <summary>
	/// Starts a drag by recording the object and mouse positions. A copy leaving the slot snaps to
	/// the mouse, claims its name, hides the creation panel and stops taking rename edits. The new
	/// selection's handles appear only on release, in placedGameObject.
	/// </summary>
	public void GrabbedGO(GameObject f, bool updateLayrPanel = true)
	{
		startPos = f.transform.position;
		mStartPos = mouse.position;
		if (f.GetComponent<AdjustableObject>().inTube)
		{
			Vector3 newP = new Vector3(mStartPos.x, mStartPos.y, f.transform.position.z) - new Vector3(diff.x,diff.y,0);
			f.transform.position = newP;
			startPos = newP;

			usedNames.Add(f.gameObject.name);
			f.GetComponent<AdjustableObject>().inTube = false;
			creatorPos.transform.parent.gameObject.SetActive(false);
			heldObjectsActions = null;
		}
		grabbing = true;
		grabbed = true;
		if (grabbedGO != null)
		{
			for (int i = 0; i < grabbedGO.transform.childCount; i++)
			{
				var child = grabbedGO.transform.GetChild(i).gameObject;
				if (child.CompareTag("circle"))
				{
					child.SetActive(false);
				}
			}
		}
		grabbedGO = f;
		

		if (updateLayrPanel)
			UpdateSceneContentsList();

		// Stored so that placedGameObject's rebuild on release follows the same choice.
		updateLayerPanel = updateLayrPanel;
	}

	/// <summary>
	/// Swaps the selection and hides the old handles, without showing new ones or touching the drag
	/// state.
	/// </summary>
	public void ChangeGrabbed(GameObject newGrabbed)
	{
		if (grabbedGO != null)
		{
			for (int i = 0; i < grabbedGO.transform.childCount; i++)
			{
				var child = grabbedGO.transform.GetChild(i).gameObject;
				if (child.CompareTag("circle"))
				{
					child.SetActive(false);
				}
			}
		}
		grabbedGO = newGrabbed;
		return;
	}

	public void LockX(bool b)
	{
		xLock = b;
	}

	public void LockY(bool b)
	{
		yLock = b;
	}

	public void Grabbing()
	{
		grabbing = !grabbing;
	}

	/// <summary>
	/// Turns adjust mode off and hides the handles on every scene item.
	/// </summary>
	public void ResetAdjust()
    {
		adjust = false;
		adjustText.text = "Adjust";

		foreach (var item in sceneGOs)
		{
			for (var i = 0; i < item.transform.childCount; i++)
			{
				var child = item.transform.GetChild(i).gameObject;
				if (child.CompareTag("circle"))
				{
					child.SetActive(adjust);
				}
			}

		}
	}

	/// <summary>
	/// Toggles the handles on every scene item together with the button label.
	/// </summary>
	public void Adjusting()
	{
		adjust = !adjust;

		if (adjust)
		{
			adjustText.text = "Add...";
		}
		else
		{
			adjustText.text = "Adjust";
		}

		foreach (var item in sceneGOs)
		{
			for (var i = 0; i < item.transform.childCount; i++)
			{
				var child = item.transform.GetChild(i).gameObject;
				if (child.CompareTag("circle"))
				{
					child.SetActive(adjust);
				}
			}

		}
	}

	/// <summary>
	/// Sets every button in pgs active only on page i, plus i+1 and i+2 when extended. Example:
	/// extended, i = 3 and five pages shows pages 3 and 4. Buttons outside pgs are not touched.
	/// </summary>
	public void goToPage(int i, List<List<Transform>> pgs)
	{
		for (int j = 0; j < pgs.Count; j++)
		{
			List<Transform> pg = pgs[j];
			bool isCurrentPage = i == j;
			if (extended)
			{
				if (j == i + 1 || j == i + 2)
				{
					isCurrentPage = true;
				}
			}

			foreach (Transform fur in pg)
			{
				fur.gameObject.SetActive(isCurrentPage);
			}
		}
		pagesSeen = pgs.ToDisplayable();
	}

	/// <summary>
	/// Regroups the active tab into pages of ten, from the given buttons or from its current pages
	/// flattened. Example: 23 buttons give pages of 10, 10 and 3. No buttons give one empty page,
	/// so totalPageNum is 1.
	/// </summary>
	public void ReassignPages(List<Transform> objects = null)
	{
		int count = 0;
		int pageCount = 0;
		List<List<Transform>> newPages = new List<List<Transform>>();

		if (pagesOn == BookIn.Character)
		{
			newPages = characterPages;
		}

		if (pagesOn == BookIn.Object)
		{
			newPages = pages;
		}

		
		if (pagesOn == BookIn.Background)
		{
			newPages = backgroundPages;
		}

		// The flattened copy is taken before Clear, because newPages is the live page list and
		// clearing it first would empty the source.
		List<Transform> allOfThem = new List<Transform>(newPages.Condense());

		List<Transform> nP = new List<Transform>();
		if (objects == null)
		{
			objects = allOfThem;
		}
		int pageSize = 10;
		newPages.Clear();
		foreach (Transform t in objects)
		{
			if (count >= pageSize)
			{
				newPages.Add(new List<Transform>(nP));
				nP = new List<Transform>();
				count = 0;
			}
			nP.Add(t);
			count++;

		}
		newPages.Add(nP);

		totalPageNum = newPages.Count;
		// A page index past the end falls back to page 0 in the display step below.
		if (currentPageNum > newPages.Count)
		{
			currentPageNum = newPages.Count;
		}
		if (pagesOn == BookIn.Character)
		{
			characterPages = new List<List<Transform>>(newPages);
		}

		if (pagesOn == BookIn.Object)
		{
			pages = new List<List<Transform>>(newPages);
		}
		if (pagesOn == BookIn.Background)
		{
			backgroundPages = new List<List<Transform>>(newPages);
		}
		if (currentPageNum < newPages.Count)
		{
			goToPage(currentPageNum, newPages);
		}
		else
		{
			goToPage(0, newPages);
		}

	}

	/// <summary>
	/// Which book tab is active; selects the page list most methods work on.
	/// </summary>
	private enum BookIn
	{
		Character,
		Background,
		Object
	}
}
