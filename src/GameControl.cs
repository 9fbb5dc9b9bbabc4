using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The one controller kept across scenes: the current project and scene, the shared services
/// (resources, sound, transition, variables) and the study data.
/// </summary>
public class GameControl : MonoBehaviour {
	public static GameControl instance;
	// Shown by the runner when the next scene starts; set by an end node.
	public static string transitionText;

	public ResourceLibrary resources;
	public SoundControl sound;
	public TransitionControl transition;
	public VariableManager variableManager;

	public string projectName;
	public string sceneName;
	public AnalyticsData analyticsData;
	public StickerManager stickerManager;
	public ScriptorSceneControl scriptorSceneControl;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		analyticsData = new AnalyticsData();
	}

	/// <summary>
	/// Writes each file with its text (same index in both lists) into folders that already exist.
	/// </summary>
	public void writeAListOfFiles(List<string> paths, List<string> contents) {
		for (int i = 0; i < paths.Count; i++) {
			File.WriteAllText(paths[i], contents[i] ?? string.Empty);
		}
	}

	/// <summary>
	/// Plays the scene being played again from its start.
	/// </summary>
	public void RestartGame() {
		if (IteratorUtilities.iterator != null) {
			sceneName = IteratorUtilities.iterator.JsonFileName;
		}
		transitionText = null;
		IteratorUtilities.passedVariableValues = null;
		SceneSaveLoad.playScene(sceneName);
	}
}
