using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

/// <summary>
/// Loads a scene of the current project into the open editor or runner (background, objects,
/// script) and saves the layout edited in the scene creator. The static flags are set by the
/// scene that opens this one, to say what to load.
/// </summary>
public class SceneSaveLoad : MonoBehaviour {
	public static SceneSaveLoad instance;

	public static bool doneLoading;
	public static bool dontLoadAssets;
	public static bool isSceneLoaded;
	public static bool loadSceneOnStart;
	public static bool loadScriptOnStart;
	public static bool setScriptorName;
	public static string scriptorSaveName;
	public static StickerManager stickerManager;

	public string background = string.Empty;
	public string currentScriptorSaveName;
	public List<GameObject> sceneStuff = new List<GameObject>();

	public Transform objectHolder;
	public SpriteRenderer backgroundRenderer;
	public BookNavigation book;
	public ScriptorSceneControl scriptorSceneControl;

	// Saved objects sit this far apart in z, front (order 0) nearest.
	const float layerGap = 0.01f;

	/// <summary>
	/// Plays a scene of the current project: the hand-over flags ProjectScreenControl.hitThisScene_play
	/// sets, then the runner.
	/// </summary>
	public static void playScene(string sceneTitle) {
		GameControl.instance.sceneName = sceneTitle;
		scriptorSaveName = sceneTitle;
		setScriptorName = true;
		loadSceneOnStart = true;
		isSceneLoaded = false;
		doneLoading = false;
		loadScriptOnStart = true;
		AllSceneProps.initialized = false;
		SceneManager.LoadScene("ScenarioRunner");
	}

	void Awake() {
		instance = this;
		SaveToPrefs.setIt();
	}

	// The runner loads through its own Update; other scenes load here once.
	void Update() {
		if (loadScriptOnStart && !isSceneLoaded && IteratorUtilities.iterator == null) {
			loadFromS(scriptorSaveName);
		}
	}

	public void loadFromS(string sceneTitle) {
		currentScriptorSaveName = sceneTitle;
		JObject json = SaveToPrefs.grabSceneByName(GameControl.instance.projectName, sceneTitle).parsedJSON();

		background = (string)json["background"] ?? string.Empty;
		if (backgroundRenderer != null) {
			backgroundRenderer.sprite = background == string.Empty ? null : GameControl.instance.resources.GetBackgroundSprite(background);
		}

		sceneStuff = new List<GameObject>();
		if (book != null) {
			BookNavigation.clearNames();
		}
		// Back to front, so each object is placed in front of the ones before it.
		IEnumerable<JToken> objects = json["objects"] is JArray ? (JArray)json["objects"] : new JArray();
		foreach (JToken saved in objects.OrderByDescending(o => (int?)o["order"] ?? 0)) {
			GameObject go = placeObject((string)saved["resource"], (string)saved["name"], (float?)saved["x"] ?? 0f, (float?)saved["y"] ?? 0f, (int?)saved["order"] ?? 0);
			if (go != null) {
				go.GetComponent<GenericObjectActions>().refrenceName = (string)saved["refrenceName"] ?? go.name;
				sceneStuff.Insert(0, go); // front first, as the book keeps them
			}
		}
		if (book != null) {
			book.ChangeGrabbed(null);
			book.arrangeGOZ();
		}

		Dictionary<string, ValueAndType> variables = CustomVariables.fromJSON(json["variables"]);
		MadScene scene = new MadScene();
		scene.SetVariables(variables);
		SceneStates states = new SceneStates(scene);
		states.dictNodes = SceneStates.readNodes(json["nodes"]);
		states.customVariables = new CustomVariables(variables);
		IteratorUtilities.scene = scene;
		IteratorUtilities.states = states;

		if (scriptorSceneControl != null) {
			scriptorSceneControl.actionFurniture = new Dictionary<string, DetectableAndPlayable>();
			foreach (GameObject go in sceneStuff) {
				GenericObjectActions actions = go.GetComponent<GenericObjectActions>();
				if (!scriptorSceneControl.actionFurniture.ContainsKey(actions.refrenceName)) {
					scriptorSceneControl.actionFurniture.Add(actions.refrenceName, actions);
				}
			}
		}

		isSceneLoaded = true;
		doneLoading = true;

		if (stickerManager != null) {
			stickerManager.setName(sceneTitle);
			stickerManager.loadJson();
		}
	}

	GameObject placeObject(string resource, string objectName, float x, float y, int order) {
		if (resource == null || !GameControl.instance.resources.Has(resource)) {
			Debug.LogError("Scene object with an unknown resource: " + resource);
			return null;
		}
		if (string.IsNullOrEmpty(objectName)) {
			objectName = resource;
		}
		GameObject go;
		if (book != null) {
			// The book names it anew and puts it in front; it keeps its saved name instead.
			book.CreateAndPlaceObject(resource);
			go = book.grabbedGO;
			BookNavigation.usedNames.Remove(go.name);
			if (!BookNavigation.usedNames.Contains(objectName)) {
				BookNavigation.usedNames.Add(objectName);
			}
			go.transform.position = new Vector3(x, y, go.transform.position.z);
		} else {
			go = GameControl.instance.resources.CreateGameObject(resource);
			if (go == null) {
				return null;
			}
			go.transform.SetParent(objectHolder);
			go.transform.position = new Vector3(x, y, objectHolder.position.z + layerGap * order);
			go.AddComponent<GenericObjectActions>();
		}
		go.name = objectName;
		return go;
	}

	/// <summary>
	/// Saves the background and the placed objects (front first) into the scene's file; its
	/// nodes and variables stay.
	/// </summary>
	public void saveScene() {
		string projectName = GameControl.instance.projectName;
		string sceneTitle = string.IsNullOrEmpty(currentScriptorSaveName) ? scriptorSaveName : currentScriptorSaveName;
		JObject json = SaveToPrefs.grabSceneByName(projectName, sceneTitle).parsedJSON();
		json["background"] = background ?? string.Empty;

		JArray objects = new JArray();
		foreach (GameObject go in (book != null ? book.sceneGOs : sceneStuff)) {
			if (go == null) {
				continue;
			}
			GenericObjectActions actions = go.GetComponent<GenericObjectActions>();
			objects.Add(new JObject {
				{ "resource", Regex.Replace(go.name, @"\(\d+\)$", string.Empty) },
				{ "name", go.name },
				{ "refrenceName", actions != null ? actions.refrenceName : go.name },
				{ "x", go.transform.position.x },
				{ "y", go.transform.position.y },
				{ "order", objects.Count } });
		}
		json["objects"] = objects;
		SaveToPrefs.changeSceneJSON(projectName, sceneTitle, json.ToString());
	}
}
