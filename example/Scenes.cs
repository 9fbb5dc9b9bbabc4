// The Unity scenes, built in code as their scene files would hold them: objects, components,
// inspector values and the listeners of buttons, fields and pointer events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each builder sets every reference and listener first and only then calls Activate on its roots,
/// so a scene's roots are switched on once, after all wiring; new wiring belongs above that call.
/// </summary>
static class Scenes
{
    /// <summary>
    /// ScenarioRunner is registered under two names, bare and with the Scenes/ prefix, and both
    /// build the same scene, so a load by either name finds it.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("titleScreen", TitleScreen);
        EngineHost.RegisterScene("projectScreen", ProjectScreen);
        EngineHost.RegisterScene("sceneCreator", SceneCreator);
        EngineHost.RegisterScene("scriptor", Scriptor);
        EngineHost.RegisterScene("ScenarioRunner", ScenarioRunner);
        EngineHost.RegisterScene("Scenes/ScenarioRunner", ScenarioRunner);
        EngineHost.RegisterScene("RePresentTitle", RePresentTitle);
    }

    /// <summary>
    /// Only the roots' own active flags are set; a child switched off earlier, such as the sticker
    /// popup or the runner's authoring tools, stays off.
    /// </summary>
    static void Activate(params GameObject[] roots)
    {
        foreach (var root in roots) root.SetActive(true);
    }

    /// <summary>The controller object every scene shares; it keeps itself across scene loads.</summary>
    public static void BuildGameControl(string studyUrl)
    {
        // One root carries the controller and all its helpers. The library and the catalogue point
        // at each other, and the controller reaches the rest through its fields.
        var root = Kit.Root("GameControl");
        var control = root.AddComponent<GameControl>();
        var library = root.AddComponent<ResourceLibrary>();
        var catalogue = root.AddComponent<LoadJSONControl>();
        var images = root.AddComponent<LoadImageControl>();
        library.myLoadJSONControl = catalogue;
        library.myLoadImageControl = images;
        catalogue.library = library;
        control.resources = library;
        control.sound = root.AddComponent<SoundControl>();
        control.transition = root.AddComponent<TransitionControl>();
        control.variableManager = root.AddComponent<VariableManager>();
        root.AddComponent<AnalyticsDataCollector>().urlBase = studyUrl;
        // Because the transition canvas is parented under the controller root, it lives as long as
        // that root does.
        var canvas = Kit.Canvas("TransitionCanvas", root.transform);
        var panel = Kit.Panel("Transition", canvas, 0, 0, Screen.width, Screen.height, Color.black);
        // The full-screen black panel ignores UI raycasts, so it never blocks clicks on the scene
        // beneath it.
        panel.raycastTarget = false;
        control.transition.panel = panel.gameObject;
        // The message label starts empty at the panel's centre, 900 by 120.
        control.transition.messageText = Kit.Label("Message", panel.transform, "", 0, 0, 900, 120);
        Activate(root);
    }

    static void TitleScreen()
    {
        var events = Kit.EventSystem();
        var canvas = Kit.Canvas("Canvas");
        Kit.Label("Title", canvas, "Projects", 0, 320, 600, 40);
        // The project list starts 10 units tall at y 290 and stacks its children 6 apart. It is
        // handed to TitleScreenControl as buttonHolder.
        var list = Kit.UI("Projects", canvas, 0, 290, 900, 10, typeof(VerticalLayoutGroup));
        list.GetComponent<VerticalLayoutGroup>().spacing = 6;
        var control = Kit.Root("TitleScreen").AddComponent<TitleScreenControl>();
        // These casts assume Kit gives the list and the canvas RectTransforms; a plain Transform
        // would throw InvalidCastException here.
        control.buttonHolder = (RectTransform)list.transform;
        control.mainCanvas = (RectTransform)canvas;
        Activate(events, canvas.gameObject, control.gameObject);
    }

    /// <summary>The project variables panel (project screen and script editor).</summary>
    static VariablePanelControl VariablePanel(Transform canvas, float x, float y)
    {
        // The panel is 400 by 440 at the given position. The project screen places it at (420,
        // -60) and the script editor at (430, -90).
        var panel = Kit.Panel("Variables", canvas, x, y, 400, 440, Kit.Grey);
        var vpc = panel.gameObject.AddComponent<VariablePanelControl>();
        Kit.Label("Title", panel.transform, "Project Variables", 0, 205, 380, 24);
        // spotForButtons is a zero-height anchor on the panel's top edge (220 is half of 440),
        // just above the title label at 205.
        vpc.spotForButtons = Kit.UI("List", panel.transform, 0, 220, 380, 0).transform;
        // The editor is centred at -150 and 130 tall, so it spans -215 to -85, inside the panel's
        // lower edge at -220.
        var editor = Kit.Panel("Editor", panel.transform, 0, -150, 390, 130, Kit.Dark);
        vpc.variableEditor = editor.gameObject;
        Kit.Label("NameLabel", editor.transform, "Name", -150, 45, 70, 24);
        vpc.nameInput = Kit.Field("Name", editor.transform, -40, 45, 150, 24);
        Kit.Label("ValueLabel", editor.transform, "Value", 60, 45, 50, 24);
        vpc.valueInput = Kit.Field("Value", editor.transform, 140, 45, 100, 24);
        vpc.typeInput = Kit.Dropdown("Type", editor.transform, -95, 10, 180, 24);
        vpc.kindInput = Kit.Dropdown("Kind", editor.transform, 95, 10, 180, 24);
        // The handlers are named by strings, so renaming a method of VariablePanelControl means
        // changing the matching string here too.
        Kit.Button("Save", editor.transform, "Save", -120, -35, 100, 30, vpc, "setVariableFromEditPanel");
        Kit.Button("Delete", editor.transform, "Delete", 0, -35, 100, 30, vpc, "deleteVariableFromEditPanel");
        Kit.Button("Close", editor.transform, "Close", 120, -35, 100, 30, vpc, "closeVariableEditor");
        return vpc;
    }

    static void ProjectScreen()
    {
        var events = Kit.EventSystem();
        var canvas = Kit.Canvas("Canvas");
        var psc = Kit.Root("ProjectScreen").AddComponent<ProjectScreenControl>();
        psc.mainCanvas = (RectTransform)canvas;
        // The top row sits at y 330: Back on the left, the title text in the middle and Delete
        // Project on the right, each calling the named psc method.
        Kit.Button("Back", canvas, "Back", -580, 330, 100, 34, psc, "hitBackButton");
        psc.titleText = Kit.Label("Title", canvas, "", 0, 330, 600, 34);
        Kit.Button("DeleteProject", canvas, "Delete Project", 540, 330, 180, 34, psc, "hitDeleteProject");
        Kit.Label("TitleLabel", canvas, "Title", -560, 280, 100, 30);
        // The title and description fields report to projectTitleSet and projectDescriptionSet,
        // and the dropdown reports to initialSceneDropDownChanged.
        psc.titleInput = Kit.Field("TitleInput", canvas, -340, 280, 320, 30, psc, "projectTitleSet");
        Kit.Label("DescriptionLabel", canvas, "Description", -560, 240, 100, 30);
        psc.descriptionInput = Kit.Field("DescriptionInput", canvas, -340, 240, 320, 30, psc, "projectDescriptionSet");
        Kit.Label("InitialLabel", canvas, "Initial scene", -80, 280, 140, 30);
        psc.initialSceneDropdown = Kit.Dropdown("InitialScene", canvas, 90, 280, 180, 30, psc, "initialSceneDropDownChanged");
        var scroll = Kit.UI("Scenes", canvas, -200, 0, 820, 400, typeof(ScrollRect));
        psc.scrollRect = scroll.GetComponent<ScrollRect>();
        // The holder is centred at y 190, just under the scroll area's top edge at 200 (half of
        // 400), and stacks its entries 6 apart.
        var holder = Kit.UI("Holder", scroll.transform, 0, 190, 800, 10, typeof(VerticalLayoutGroup));
        holder.GetComponent<VerticalLayoutGroup>().spacing = 6;
        psc.buttonHolder = (RectTransform)holder.transform;
        psc.vpc = VariablePanel(canvas, 420, -60);
        // Covers the screen while a paste is on its way.
        psc.blockPanel = Kit.Panel("BlockPanel", canvas, 0, 0, Screen.width, Screen.height, new Color(0, 0, 0, 0.4f)).gameObject;
        Activate(events, canvas.gameObject, psc.gameObject);
    }

    static void SceneCreator()
    {
        // The event system object also carries AdjustmentPanelManager, which is fetched back here
        // so it can be linked to the book and the layer list.
        var adjustment = Kit.EventSystem(typeof(AdjustmentPanelManager)).GetComponent<AdjustmentPanelManager>();
        // The pointer's world position; it moves before the book reads it.
        var mouse = Kit.Root("mouse");
        mouse.AddComponent<FollowMouse>();
        var csv = Kit.Root("ObjectTags").AddComponent<CSVReaderWriter>();
        // The reader is pointed at the resource named objectTags.
        csv.fileName = "objectTags";
        var background = Kit.Root("Background");
        // A z of 1 puts the background behind objects left at z 0 for a camera looking along +z.
        background.transform.position = new Vector3(0, 0, 1);
        var backgroundRenderer = background.AddComponent<SpriteRenderer>();
        var sceneControl = Kit.Root("SceneControl");
        // Objects sits under SceneControl and later becomes the loader's objectHolder.
        var objects = Kit.Thing("Objects", sceneControl.transform);
        var furniture = Kit.Root("Furniture");

        var canvas = Kit.Canvas("Canvas");
        var book = Kit.Root("Book").AddComponent<BookNavigation>();
        adjustment.book = book;

        // The catalogue: tabs, ten buttons a page, page arrows.
        var panel = Kit.Panel("ObjectPanel", canvas, -520, 0, 220, 640, Kit.Grey);
        var opc = panel.gameObject.AddComponent<ObjectPanelControl>();
        // The button list starts empty here.
        opc.buttonList = new List<FurnitureButtonControl>();
        opc.bookNavigation = book;
        opc.bgObject = background;
        opc.blueTab = Kit.Sprite("blueTab");
        opc.yellowTab = Kit.Sprite("yellowTab");
        // The three tab buttons pass their category string to showCategory. Their Image components
        // are kept on opc, and their GameObjects go to the book as its tabs at 178 to 180.
        opc.backButton = Kit.Button("Backgrounds", panel.transform, "Backgrounds", -70, 295, 70, 30, opc, "showCategory", "background").image;
        opc.objButton = Kit.Button("Objects", panel.transform, "Objects", 0, 295, 70, 30, opc, "showCategory", "objects").image;
        opc.charButton = Kit.Button("Characters", panel.transform, "Characters", 70, 295, 70, 30, opc, "showCategory", "characters").image;
        // The page row at -290 sits just inside the panel's lower edge at -320 (half of 640).
        Kit.Button("Previous", panel.transform, "<", -60, -290, 40, 30, opc, "prevHit");
        opc.windowNumText = Kit.Label("Page", panel.transform, "", 0, -290, 60, 30);
        Kit.Button("Next", panel.transform, ">", 60, -290, 40, 30, opc, "nextHit");

        // Where a new object waits, with its reference name.
        var creator = Kit.Panel("Creator", canvas, -250, 300, 260, 60, Kit.Grey);
        // The reference-name field reports to the book's SetRefrenceNameInTube. The 10 by 10
        // CreatorPos marker at the panel's centre becomes the book's creatorPos.
        Kit.Field("ReferenceName", creator.transform, 0, 0, 240, 30, book, "SetRefrenceNameInTube");
        var creatorPos = Kit.UI("CreatorPos", creator.transform, 0, 0, 10, 10);

        // The layer list and the arranging tools.
        var layers = Kit.Panel("Layers", canvas, 520, 0, 230, 640, Kit.Grey);
        var list = Kit.UI("List", layers.transform, 0, 300, 210, 10, typeof(VerticalLayoutGroup));
        list.GetComponent<VerticalLayoutGroup>().spacing = 2;
        // This same list object is also the book's sceneItemListParent, set at 189.
        adjustment.contentPanel = list;
        Kit.Button("ToFront", layers.transform, "To Front", -55, -150, 100, 30, book, "moveToFront");
        Kit.Button("ToBack", layers.transform, "To Back", 55, -150, 100, 30, book, "moveToBack");
        Kit.Button("Forward", layers.transform, "Forward", -55, -185, 100, 30, book, "moveForward");
        Kit.Button("Backward", layers.transform, "Backward", 55, -185, 100, 30, book, "moveBackward");
        // Both lock toggles start off and report to the book's LockX and LockY.
        Kit.Toggle("LockX", layers.transform, "Lock X", -55, -220, 100, 30, false, book, "LockX");
        Kit.Toggle("LockY", layers.transform, "Lock Y", 55, -220, 100, 30, false, book, "LockY");
        // The Adjust button is kept so that its child named Text can be handed to the book at 190.
        // If that child is missing, Find returns null and that line throws.
        var adjust = Kit.Button("Adjust", layers.transform, "Adjust", -55, -255, 100, 30, book, "Adjusting");
        // The loader is created at this point so the Save button just below can target it.
        var loader = Kit.Root("SceneLoader").AddComponent<SceneSaveLoad>();
        loader.objectHolder = objects.transform;
        loader.backgroundRenderer = backgroundRenderer;
        loader.book = book;
        Kit.Button("Save", layers.transform, "Save", 55, -255, 100, 30, loader, "saveScene");

        // The older book pages: its tabs, extenders, grid and page buttons.
        var pages = Kit.UI("BookPages", canvas, -250, 0, 260, 400, typeof(GridLayoutGroup));
        var extender = Kit.UI("Extender", canvas, -250, -260, 10, 10).AddComponent<ExtendAndRetract>();
        // The retracted position is where the extender is created. The extended position, (-250,
        // 0), is where the BookPages grid sits.
        extender.retractedPosition = new Vector2(-250, -260);
        extender.extendedPosition = new Vector2(-250, 0);
        book.objectPanelControl = opc;
        book.pageButtons = Kit.UI("PageButtons", canvas, -250, -300, 10, 10).AddComponent<PageButtonsManager>();
        book.extenders = new[] { extender };
        book.objectPanel = pages.transform;
        book.layout = pages.GetComponent<GridLayoutGroup>();
        book.objectsTab = opc.objButton.gameObject;
        book.charactersTab = opc.charButton.gameObject;
        book.backgroundsTab = opc.backButton.gameObject;
        book.blueTab = opc.blueTab;
        book.yellowTab = opc.yellowTab;
        book.furnitureParent = furniture.transform;
        book.scene = sceneControl;
        book.creatorPos = creatorPos;
        // Resources.Load gives null for a path with no asset, and the cast passes that null
        // through, so a missing prefab leaves the book field null instead of throwing here.
        book.cornerPrefab = (GameObject)Resources.Load("UI/Corner");
        book.buttonPrefab = (GameObject)Resources.Load("UI/ObjectButton");
        book.sceneItemListPrefab = (GameObject)Resources.Load("UI/LayerEntry");
        book.sceneItemListParent = list;
        book.adjustText = adjust.transform.Find("Text").GetComponent<Text>();
        Activate(adjustment.gameObject, mouse, csv.gameObject, background, sceneControl, furniture, canvas.gameObject, book.gameObject, loader.gameObject);
    }

    static void Scriptor()
    {
        var events = Kit.EventSystem();
        var sceneControl = Kit.Root("SceneControl");
        // Objects carries ObjectListSimu, which the scriptor reads as its objectList, and its
        // transform is the loader's objectHolder.
        var objects = Kit.Thing("Objects", sceneControl.transform, typeof(ObjectListSimu));
        var canvas = Kit.Canvas("Canvas");
        var managers = Kit.Root("StickerManager");
        var sm = managers.AddComponent<StickerManager>();
        var drag = managers.AddComponent<ScriptorDrag>();
        var scriptor = managers.AddComponent<ScriptorControl>();
        var loader = managers.AddComponent<SceneSaveLoad>();
        // The sticker manager gets its own VariableManager, added on this object, unlike the
        // runner, which takes GameControl.instance's.
        sm.variableManager = managers.AddComponent<VariableManager>();
        loader.objectHolder = objects.transform;
        scriptor.objectList = objects.GetComponent<ObjectListSimu>();
        scriptor.stickerManager = sm;

        // The board: pressing empty space pans, a double click opens the sticker popup.
        var board = Kit.Panel("Board", canvas, 0, 0, Screen.width, Screen.height, new Color(0.9f, 0.92f, 0.95f));
        // Pressing the board calls the drag component's mouseDown through Kit.On.
        Kit.On(board.gameObject, t => t.pointerDown, drag, "mouseDown");
        // Lines and Stickers are both children of Moving, which the drag component moves, so they
        // pan and scale together. Lines is created first, so it draws beneath the stickers.
        var moving = Kit.UI("Moving", board.transform, 0, 0, Screen.width, Screen.height);
        sm.lineHolder = (RectTransform)Kit.UI("Lines", moving.transform, 0, 0, 0, 0).transform;
        sm.stickerHolder = (RectTransform)Kit.UI("Stickers", moving.transform, 0, 0, 0, 0).transform;
        sm.canvasRect = (RectTransform)canvas;
        sm.eventSystem = events.GetComponent<EventSystem>();
        // The list of focused stickers starts empty.
        sm.onFocusStickers = new List<GameObject>();
        drag.moveTransform = (RectTransform)moving.transform;
        drag.sm = sm;

        var toolbar = Kit.Panel("Toolbar", canvas, 0, 335, Screen.width, 50, Kit.Grey);
        Kit.Button("Save", toolbar.transform, "Save", -560, 0, 100, 34, sm, "generateStates");
        Kit.Label("ZoomLabel", toolbar.transform, "Zoom", 380, 0, 60, 30);
        // The zoom slider is built on an object with an Image and runs from 0.5 to 1.5.
        var zoom = Kit.UI("Zoom", toolbar.transform, 500, 0, 160, 20, typeof(Image)).AddComponent<Slider>();
        zoom.minValue = 0.5f;
        zoom.maxValue = 1.5f;
        // The slider itself is passed as the argument of setScaleFromSlider.
        zoom.onValueChanged.AddPersistentListener(drag, "setScaleFromSlider", zoom);
        drag.zoomSlider = zoom;
        sm.vpc = VariablePanel(canvas, 430, -90);

        // The popup of sticker types, in the order the popup's handlers index its buttons.
        var popup = Kit.UI("Popup", canvas, 0, 0, 160, 230, typeof(Image));
        var psm = popup.AddComponent<PopupStickerManager>();
        psm.sm = sm;
        sm.popUpSticker = psm;
        psm.buttonList = new List<GameObject>();
        // kinds and handlers are parallel arrays. The loop runs over kinds.Length, so a kind
        // without a handler throws IndexOutOfRangeException.
        string[] kinds = { "Action", "Dialogue", "Choice", "If", "End", "Variable" };
        string[] handlers = { "createActionSticker", "createDialogueSticker", "createChoiceSticker", "createIfSticker", "createEndSticker", "createVariableSticker" };
        for (int i = 0; i < kinds.Length; i++)
            psm.buttonList.Add(Kit.Button(kinds[i], popup.transform, kinds[i], 0, 90 - 36 * i, 140, 32, psm, handlers[i]).gameObject);
        // The popup stays off after Activate, because only the roots are switched on.
        popup.SetActive(false);
        Activate(events, sceneControl, canvas.gameObject, managers);
    }

    static void ScenarioRunner()
    {
        var events = Kit.EventSystem();
        var scene = Kit.Root("Scene");
        var background = Kit.Thing("Background", scene.transform, typeof(SpriteRenderer));
        // As in the scene creator, z 1 keeps the background behind objects at z 0.
        background.transform.position = new Vector3(0, 0, 1);
        var sceneControl = Kit.Root("SceneControl");
        var objects = Kit.Thing("Objects", sceneControl.transform);

        // The dialogue canvas "DC": speaker, line, Next, choices and the open-response field.
        var dc = Kit.Canvas("DC");
        var box = Kit.Panel("DialogBox", dc, 0, -250, 1000, 200, Kit.Grey);
        var db = box.gameObject.AddComponent<DialogBox>();
        db.speakerText = Kit.Label("Speaker", box.transform, "", -380, 75, 220, 30);
        db.dialogText = Kit.Label("Dialog", box.transform, "", 0, 20, 960, 80);
        db.nextButton = Kit.Button("Next", box.transform, "Next", 420, -70, 120, 36, db, "hitNext");
        var choices = Kit.UI("Choices", box.transform, 0, 60, 600, 10, typeof(VerticalLayoutGroup));
        choices.GetComponent<VerticalLayoutGroup>().spacing = 4;
        db.choicesHolder = choices.transform;
        // The choice template is built with no target or method, so it carries no listener of its
        // own. It is hidden and handed over as choiceButtonTemplate.
        var template = Kit.Button("ChoiceButton", box.transform, "", 0, 0, 600, 32);
        template.gameObject.SetActive(false);
        db.choiceButtonTemplate = template.gameObject;
        db.openResponseField = Kit.Field("OpenResponse", box.transform, -100, -70, 600, 34);
        // The open-response field starts hidden.
        db.openResponseField.gameObject.SetActive(false);

        var canvas = Kit.Canvas("Canvas");
        var runner = Kit.Root("Runner");
        var ssc = runner.AddComponent<ScriptorSceneControl>();
        // If GameControl.instance is null at this point, this line throws NullReferenceException.
        ssc.variableManager = GameControl.instance.variableManager;
        ssc.dialogueCanvas = dc.gameObject;
        // ssc gets the choices GameObject, and the dialog box got the transform of that same
        // object at 264.
        ssc.choicesHolder = choices;
        ssc.furnitureHolder = objects;
        ssc.dizzyHead = Kit.Sprite("dizzyHead");
        ssc.blockerPanel = Kit.Panel("Blocker", canvas, 0, 0, Screen.width, Screen.height, new Color(0, 0, 0, 0.4f)).gameObject;
        var tools = Kit.UI("Authoring", canvas, 0, 330, 400, 40);
        Kit.Button("Restart", tools.transform, "Restart", 0, 0, 120, 34, ssc, "RestartGame");
        // The authoring tools start hidden, and the Restart button inside them calls RestartGame.
        tools.SetActive(false);
        ssc.authoringToolsUI = tools;
        var loader = runner.AddComponent<SceneSaveLoad>();
        loader.objectHolder = objects.transform;
        loader.backgroundRenderer = background.GetComponent<SpriteRenderer>();
        // The loader sits on the runner object and is linked to the runner's ScriptorSceneControl.
        loader.scriptorSceneControl = ssc;
        Activate(events, scene, sceneControl, dc.gameObject, canvas.gameObject, runner);
    }

    static void RePresentTitle()
    {
        var events = Kit.EventSystem();
        var canvas = Kit.Canvas("Canvas");
        var title = Kit.Root("Title").AddComponent<RePresentTitleScene>();
        // The backdrop ignores raycasts, so pointer events reach the start and credits images
        // above it.
        Kit.Panel("Backdrop", canvas, 0, 0, Screen.width, Screen.height, Kit.Dark).raycastTarget = false;
        title.startSprite = Kit.Sprite("start");
        title.startSpriteHover = Kit.Sprite("startHover");
        title.creditsSprite = Kit.Sprite("credits");
        title.creditsSpriteHover = Kit.Sprite("creditsHover");
        title.startImage = Kit.Panel("Start", canvas, 0, -60, 240, 60, Color.white);
        title.startImage.sprite = title.startSprite;
        // The start and credits images take pointer enter, exit and click through Kit.On, each
        // going to a named method of RePresentTitleScene. Their normal and hover sprites are set
        // on the title component above.
        Kit.On(title.startImage.gameObject, t => t.pointerEnter, title, "OnStartHover");
        Kit.On(title.startImage.gameObject, t => t.pointerExit, title, "OnStartHoverEnd");
        Kit.On(title.startImage.gameObject, t => t.pointerClick, title, "OnStartPlayingRePresent");
        title.creditsImage = Kit.Panel("Credits", canvas, 0, -140, 240, 60, Color.white);
        title.creditsImage.sprite = title.creditsSprite;
        Kit.On(title.creditsImage.gameObject, t => t.pointerEnter, title, "OnCreditsHover");
        Kit.On(title.creditsImage.gameObject, t => t.pointerExit, title, "OnCreditsHoverEnd");
        Kit.On(title.creditsImage.gameObject, t => t.pointerClick, title, "OnCreditsOpen");
        // The credits fill in over the screen; a click on them closes them.
        title.creditsPanelImage = Kit.Panel("CreditsPanel", canvas, 0, 0, 900, 500, Kit.Grey);
        // The credits panel starts at a fillAmount of 0 and ignores raycasts.
        title.creditsPanelImage.fillAmount = 0;
        title.creditsPanelImage.raycastTarget = false;
        Kit.Label("Names", title.creditsPanelImage.transform, "Credits", 0, 0, 800, 400);
        Kit.On(title.creditsPanelImage.gameObject, t => t.pointerClick, title, "OnCreditsClose");
        // The curtain is created last, so it draws over the whole title screen. It ignores
        // raycasts, so clicks still pass through to the images beneath it.
        title.curtain = Kit.Panel("Curtain", canvas, 0, 0, Screen.width, Screen.height, Color.black);
        title.curtain.raycastTarget = false;
        Activate(events, canvas.gameObject, title.gameObject);
    }
}
