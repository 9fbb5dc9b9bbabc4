using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// The projects list: one button per saved project plus the new-project button, with new, open,
/// play, duplicate and delete.
/// </summary>
public class TitleScreenControl : MonoBehaviour {
	public RectTransform buttonHolder;
	public RectTransform mainCanvas;
	public List<ProjectButtonControl> projectButtonList;

	void Start () {
		SaveToPrefs.setIt ();
		populateProjects ();
	}

	void clearIt() {
		if (projectButtonList != null) {
			while (projectButtonList.Count > 0) {
				Destroy (projectButtonList [0].gameObject);
				projectButtonList.RemoveAt (0);
			}
		}
	}

	public void populateProjects() {
		clearIt ();
		projectButtonList = new List<ProjectButtonControl> ();
		foreach (ProjectInfo myPI in SaveToPrefs.grabProjectInfoList ()) {
			ProjectButtonControl projectButton = createButton ("UI/ProjectButton");
			projectButton.setMe (myPI.title, myPI.lastEdit, thumbnailOf (myPI));
			projectButtonList.Add (projectButton);
		}
		// The new-project button has no title text, so its hitMe calls hitNewProject.
		projectButtonList.Add (createButton ("UI/NewProjectButton"));
		// As ProjectScreenControl.populateScenes does: what the project screen changed without a
		// save of its own (title, description, initial scene, last edit) is written here, on Back.
		SaveToPrefs.saveAllToDisk ();
	}

	ProjectButtonControl createButton(string prefabName) {
		GameObject newButton = Instantiate (Resources.Load (prefabName)) as GameObject;
		ProjectButtonControl projectButton = newButton.GetComponent<ProjectButtonControl> ();
		projectButton.myRect.SetParent (buttonHolder);
		newButton.SetActive (true);
		newButton.transform.localScale = Vector3.one;
		projectButton.tsc = this;
		return projectButton;
	}

	/// <summary>
	/// The scene a project starts with: its initial scene, or else its first one; null when it has none.
	/// </summary>
	string startSceneOf(ProjectInfo myPI) {
		if (myPI.sceneList == null || myPI.sceneList.Count == 0) {
			return null;
		}
		int i = SaveToPrefs.grabSceneIntByName (myPI.title, myPI.initialSceneName);
		return myPI.sceneList [Mathf.Max (i, 0)].title;
	}

	string thumbnailOf(ProjectInfo myPI) {
		string sceneName = startSceneOf (myPI);
		if (sceneName == null) {
			return string.Empty;
		}
		return SaveToPrefs.grabSceneByName (myPI.title, sceneName).thumbnail ?? string.Empty;
	}

	public void hitNewProject() {
		SaveToPrefs.createProject (SaveToPrefs.getDefaultProjectName ());
		populateProjects ();
	}

	public void hitThisProject(string projName) {
		GameControl.instance.projectName = projName;
		SceneManager.LoadScene ("projectScreen");
	}

	/// <summary>
	/// Plays the project's initial scene, or else its first, through SceneSaveLoad.playScene; a
	/// project without scenes is not played.
	/// </summary>
	public void playThisProject(string projName) {
		string sceneName = startSceneOf (SaveToPrefs.grabProjectByName (projName));
		if (sceneName == null) {
			return;
		}
		GameControl.instance.projectName = projName;
		VariableControl.setToProject (); // the variables of this project, not of the last one shown
		SceneSaveLoad.playScene (sceneName);
	}

	/// <summary>
	/// The copy goes right after the original. ProjectInfo is a struct, so its lists are copied
	/// too; their elements are structs and are copied with them.
	/// </summary>
	public void duplicateThisProject(string projName) {
		int at = SaveToPrefs.grabProjectIntByName (projName);
		if (at < 0) {
			return;
		}
		ProjectInfo copyPI = SaveToPrefs.projectList [at];
		copyPI.title = SaveToPrefs.getDuplicateProjectName (projName);
		copyPI.sceneList = copyPI.sceneList == null ? new List<SceneInfo> () : new List<SceneInfo> (copyPI.sceneList);
		copyPI.globalVariables = copyPI.globalVariables == null ? new List<VariableAtom> () : new List<VariableAtom> (copyPI.globalVariables);
		SaveToPrefs.addProject (copyPI, at + 1);
		populateProjects ();
	}

	public void deleteThisProject(string projName) {
		GameObject newConfirmPanel = Instantiate (Resources.Load ("UI/ConfirmPanel")) as GameObject;
		RectTransform newConfirmRect = newConfirmPanel.GetComponent<RectTransform> ();
		newConfirmRect.SetParent (mainCanvas);
		newConfirmRect.offsetMax = Vector2.zero; // fill the screen
		newConfirmRect.offsetMin = Vector2.zero;
		newConfirmPanel.SetActive (true);
		newConfirmPanel.transform.localScale = Vector3.one;
		newConfirmPanel.GetComponent<ConfirmPanelControl> ().showIt (projName, reallyDeleteProject);
	}

	public void reallyDeleteProject(string projName) {
		SaveToPrefs.deleteProject (SaveToPrefs.grabProjectByName (projName));
		if (GameControl.instance.projectName == projName) {
			GameControl.instance.projectName = string.Empty;
		}
		populateProjects ();
	}
}
