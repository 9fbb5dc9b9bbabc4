/*
 * Runs the project screen. Start resolves the current project, fills its title, description and
 * variables, then builds the scene list. populateScenes rebuilds one button per stored scene plus
 * a trailing new-scene button, refreshes the initial-scene dropdown from those buttons and saves
 * everything to disk; the delete, duplicate and new-scene actions all end by calling it. Opening a
 * scene sets static load flags on SceneSaveLoad and AllSceneProps before loading the target Unity
 * scene, so those flags must be set before the load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ProjectScreenControl : MonoBehaviour {
	public RectTransform mainCanvas;
	public string projectName;
	public Text titleText;
	public InputField titleInput, descriptionInput;
	public Dropdown initialSceneDropdown;
	public List<SceneButtonControl> sceneButtonList;
	public RectTransform buttonHolder;
	public ScrollRect scrollRect;
	public GameObject blockPanel;

	public SceneButtonControl javascriptTrigger;
	public VariablePanelControl vpc;

	void Start () {
		SaveToPrefs.setIt ();
		blockPanel.SetActive (false);
		projectName = GameControl.instance.projectName;
		// When GameControl hands over no project name, the first stored project is used, so at
		// least one project must exist.
		if(projectName == null || projectName == string.Empty) {
			projectName = SaveToPrefs.projectList [0].title;
		}

		titleText.text = projectName;
		titleInput.text = projectName;
		SaveToPrefs.editedProjectNow (projectName);
		ProjectInfo myPI = SaveToPrefs.grabProjectByName (projectName);
		descriptionInput.text = myPI.description;
		vpc.setIt();
		vpc.setToProject (projectName);

		populateScenes ();
	}

	void Update() {

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			hitBackButton ();
		}
	}

	/// <summary>
	/// Destroys buttons from the front until the list is empty; a null list, as on the first build,
	/// is skipped.
	/// </summary>
	void clearIt() {
		if (sceneButtonList != null) {
			while (sceneButtonList.Count > 0) {
				Destroy (sceneButtonList[0].gameObject);
				sceneButtonList.RemoveAt (0);
			}
		}
	}

	public void populateScenes() {
		clearIt ();
		sceneButtonList = new List<SceneButtonControl> ();

		List<SceneInfo> sceneInfoList = SaveToPrefs.grabSceneInfoList (projectName);

		for (int i = 0; i < sceneInfoList.Count; i++) {
			SceneButtonControl sceneButton = createSceneButton(sceneInfoList [i]);
			sceneButtonList.Add (sceneButton);
		}

		// add in the last one, always available so can press it to make new project
		SceneButtonControl sceneNewButton = createNewSceneButton();
		sceneButtonList.Add (sceneNewButton);

		populateInitialSceneDropdown ();

		SaveToPrefs.saveAllToDisk ();
	}

	public SceneButtonControl createSceneButton(SceneInfo myPI) {
		GameObject newButton = Instantiate (Resources.Load ("UI/SceneButton")) as GameObject;
		SceneButtonControl sceneButton = newButton.GetComponent<SceneButtonControl> ();
		sceneButton.myRect.SetParent (buttonHolder);
		newButton.SetActive (true);
		newButton.transform.localScale = Vector3.one;
		sceneButton.psc = this;
		sceneButton.setMe (myPI.title, myPI.lastEdit, myPI.thumbnail);
		return sceneButton;
	}

	public SceneButtonControl createNewSceneButton() {
		GameObject newNewButton = Instantiate (Resources.Load("UI/NewSceneButton")) as GameObject;
		SceneButtonControl sceneNewButton = newNewButton.GetComponent<SceneButtonControl> ();
		sceneNewButton.myRect.SetParent (buttonHolder);
		newNewButton.SetActive (true);
		newNewButton.transform.localScale = Vector3.one;
		sceneNewButton.psc = this;
		return sceneNewButton;
	}

	void centerOnScene(string projName) {
		for (int i = sceneButtonList.Count -1; i >= 0; i--) {

			if (sceneButtonList [i].titleText != null && sceneButtonList [i].titleText.text == projName) {
				break;
			}
		}
	}

	public void hitBackButton() {
		SaveToPrefs.editedProjectNow (projectName);
		SceneManager.LoadScene("titleScreen");
	}

	/// <summary>
	/// When SaveToPrefs refuses the rename, the input is reset to the current name and nothing else
	/// changes. On success GameControl is updated as well, so it carries the new name.
	/// </summary>
	public void projectTitleSet() {
		if (!SaveToPrefs.changeProjectTitle (projectName, titleInput.text)) {
			titleInput.text = projectName;
			return;
		}


		projectName = titleInput.text;
		GameControl.instance.projectName = projectName;
		titleText.text = projectName;
	}

	public void projectDescriptionSet() {
		SaveToPrefs.changeProjectDescription (projectName, descriptionInput.text);
	}

	/// <summary>
	/// The options follow the scene list's order and leave out the final button. With scenes A, B
	/// and C there are four buttons and i runs from 0 to 2. The selection is the index SaveToPrefs
	/// returns for the stored initial scene name.
	/// </summary>
	public void populateInitialSceneDropdown() {
		initialSceneDropdown.ClearOptions ();
		List<string> options = new List<string> ();
		for (int i = 0; i < sceneButtonList.Count -1; i++) { // dont go to last one because is NEW button
			options.Add (sceneButtonList [i].titleText.text);
		}
		string currentInitialSceneName = SaveToPrefs.grabProjectByName (projectName).initialSceneName;
		initialSceneDropdown.AddOptions (options);
		initialSceneDropdown.value = SaveToPrefs.grabSceneIntByName (projectName, currentInitialSceneName);
		initialSceneDropdown.RefreshShownValue ();
	}


	public void initialSceneDropDownChanged() {
		// Stores the chosen scene by its displayed caption, not by its index.
		SaveToPrefs.changeProjectInitialScene (projectName, initialSceneDropdown.captionText.text);
	}

	public void hitDeleteProject() {
		// The confirm panel is built from a resource and parented to the canvas. It is handed the
		// project name, with reallyDeleteProject as the callback it runs on confirmation.
		GameObject newConfirmPanel = Instantiate ( Resources.Load("UI/ConfirmPanel")) as GameObject;
		RectTransform newConfirmRect = newConfirmPanel.GetComponent<RectTransform> ();
		
		newConfirmRect.SetParent (mainCanvas);
		newConfirmRect.offsetMax = Vector2.zero; // reset to fill screen from resource
		newConfirmRect.offsetMin = Vector2.zero;
		
		newConfirmPanel.SetActive (true);
		newConfirmPanel.transform.localScale = Vector3.one;

		// go back to title screen
		newConfirmPanel.GetComponent<ConfirmPanelControl>().showIt(projectName, reallyDeleteProject);
	}

	/// <summary>
	/// Deletes the project named by the returned string, then goes to the title screen, since this
	/// screen's project no longer exists.
	/// </summary>
	public void reallyDeleteProject(string withString) { // not the onwly dude that calls confirmControl dont KNOW what called it, but WithString will tell us what
		ProjectInfo myPI = SaveToPrefs.grabProjectByName(withString);

		SaveToPrefs.deleteProject (myPI);

		SceneManager.LoadScene("titleScreen");
	}

	/// <summary>
	/// Sends the scene to the layout editor. The name goes to GameControl and SceneSaveLoad,
	/// loadScriptOnStart is set, and the isSceneLoaded and initialized flags are cleared before
	/// sceneCreator loads.
	/// </summary>
	public void hitThisScene_layout(string sceneName) {
		Debug.Log ("layout this Scene " + sceneName);
		SaveToPrefs.editedSceneNow (projectName, sceneName);

		GameControl.instance.sceneName = sceneName; // set scene to play for next
		SceneSaveLoad.scriptorSaveName = sceneName;
		SceneSaveLoad.loadScriptOnStart = true;
		SceneSaveLoad.isSceneLoaded = false;
		AllSceneProps.initialized = false;
		// The title, description and initial scene set here reach disk only on a save, and the
		// next scene never saves the project.
		SaveToPrefs.saveAllToDisk ();
		SceneManager.LoadScene("sceneCreator"); // when come back, already loaded
	}

	/// <summary>
	/// Same setup as the layout path, with dontLoadAssets also cleared.
	/// </summary>
	public void hitThisScene_scriptor(string sceneName) { // scriptor scene needs Stickers, not Blocks

		Debug.Log ("script this Scene " + sceneName);
		SaveToPrefs.editedSceneNow (projectName, sceneName);

		GameControl.instance.sceneName = sceneName; // set scene to play for next

		SceneSaveLoad.loadScriptOnStart = true  ;
		SceneSaveLoad.scriptorSaveName = sceneName;
		SceneSaveLoad.isSceneLoaded = false;
		SceneSaveLoad.dontLoadAssets = false;
		AllSceneProps.initialized = false;
		SaveToPrefs.saveAllToDisk ();
		SceneManager.LoadScene("scriptor");
	}

	/// <summary>
	/// Unlike the editing paths, playing does not mark the scene as edited. It also sets
	/// setScriptorName and loadSceneOnStart and clears doneLoading before loading ScenarioRunner.
	/// </summary>
	public void hitThisScene_play(string sceneName) {
		Debug.Log ("play this Scene " + sceneName);

		GameControl.instance.sceneName = sceneName;

		SceneSaveLoad.scriptorSaveName = sceneName;
		SceneSaveLoad.setScriptorName = true;
		SceneSaveLoad.loadSceneOnStart = true;
		SceneSaveLoad.isSceneLoaded = false;
		SceneSaveLoad.doneLoading = false;
		SceneSaveLoad.loadScriptOnStart = true;
		AllSceneProps.initialized = false;
		SaveToPrefs.saveAllToDisk ();
		SceneManager.LoadScene("ScenarioRunner");
	}

	public void deleteThisScene(string sceneName) {
		Debug.Log ("delete this scene "+sceneName);

		GameObject newConfirmPanel = Instantiate ( Resources.Load("UI/ConfirmPanel")) as GameObject;
		RectTransform newConfirmRect = newConfirmPanel.GetComponent<RectTransform> ();
		

		newConfirmRect.SetParent (mainCanvas);
		newConfirmRect.offsetMax = Vector2.zero; // reset to fill screen from resource
		newConfirmRect.offsetMin = Vector2.zero;
		
		newConfirmPanel.SetActive (true);
		newConfirmPanel.transform.localScale = Vector3.one;
		// On confirmation the panel calls reallyDeleteScene with this scene name.
		newConfirmPanel.GetComponent<ConfirmPanelControl>().showIt(sceneName, reallyDeleteScene);
	}

	public void reallyDeleteScene(string sceneName) { // not the onwly dude that calls confirmControl dont KNOW what called it, but WithString will tell us what
		SceneInfo myPI = SaveToPrefs.grabSceneByName(projectName, sceneName);
		SaveToPrefs.deleteScene (projectName, myPI);
		// Rebuilding also writes the deletion to disk, since populateScenes ends with
		// saveAllToDisk.
		populateScenes ();
	}
	
	public void duplicateThisScene(string sceneName) {
		Debug.Log ("duplicate this Scene " + sceneName);
		SceneInfo copySI = SaveToPrefs.grabSceneByName (projectName,sceneName);
		// The copy goes one place after the original: a scene at index 2 gets its copy at 3. Its
		// title is replaced by a duplicate name from SaveToPrefs before it is added.
		int copyInt = 1+ SaveToPrefs.grabSceneIntByName (projectName,sceneName);
		copySI.title = SaveToPrefs.getDuplicateSceneName (projectName, copySI.title);
		SaveToPrefs.addScene (projectName, copySI, copyInt);

		populateScenes ();
	}

	public void hitNewScene() {
		Debug.Log ("hit new project");
		string defaultScene = SaveToPrefs.getDefaultSceneName (projectName);


		// New scenes start from the DefaultScene text asset's content under a default name and are
		// appended without an index.
		TextAsset newText = Instantiate ( Resources.Load("DefaultScene")) as TextAsset;
		
		SceneInfo newSI = SaveToPrefs.createScene (defaultScene, newText.text);

		SaveToPrefs.addScene (projectName, newSI);
		
		populateScenes ();
	}

	/// <summary>
	/// Both JSON accessors find the scene by the button's shown title.
	/// </summary>
	public string grabSceneJSON(SceneButtonControl theSBC) {
		return SaveToPrefs.grabSceneByName(projectName, theSBC.titleText.text).jsonText;
	}

	public void setSceneJSON(SceneButtonControl theSBC, string newString) {
		SaveToPrefs.changeSceneJSON (projectName, theSBC.titleText.text, newString);
	}

	public void finishPaste_nope() { // not passing JSON back in on copy, reading from clipboard after JS passes back here
		blockPanel.SetActive(false);
	}

	/// <summary>
	/// Hides the input blocker and hands the pasted text to the scene button stored in
	/// javascriptTrigger.
	/// </summary>
	public void finishPaste(string retVal) {
		blockPanel.SetActive(false);
		javascriptTrigger.finishPaste (retVal);
	}
}
