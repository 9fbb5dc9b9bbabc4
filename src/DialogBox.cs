/*
 * Shows the runner's current line and builds one button per choice from a template, hiding Next
 * while choices are up. Next and the choice buttons only mark the iterator's current state done. A
 * choice also records its index in choiceChosen. Next first stores the open-response text in the
 * choice node's variable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The runner's dialogue panel: the current line, the choice buttons and the open-response field.
/// Next and the choice buttons mark the current node done; the runner then moves on.
/// </summary>
public class DialogBox : MonoBehaviour {
	public Text speakerText;
	public Text dialogText;
	public Button nextButton;
	public Transform choicesHolder;
	public GameObject choiceButtonTemplate;
	public InputField openResponseField;

	/// <summary>
	/// The buttons made by SetChoices, kept so ClearChoices can remove them.
	/// </summary>
	List<GameObject> choiceButtons = new List<GameObject> ();

	public void ShowDialog(string speaker, string text) {
		speakerText.text = speaker;
		dialogText.text = text;
	}

	public void ClearDialog() {
		speakerText.text = string.Empty;
		dialogText.text = string.Empty;
	}

	public void SetChoices(List<string> choices) {
		// Clearing first makes a second call replace the earlier buttons rather than add to them.
		ClearChoices ();
		for (int i = 0; i < choices.Count; i++) {
			int index = i; // each listener keeps its own index
			GameObject choiceButton = Instantiate (choiceButtonTemplate);
			choiceButton.transform.SetParent (choicesHolder);
			choiceButton.transform.localScale = Vector3.one;
			choiceButton.SetActive (true);
			choiceButton.GetComponentInChildren<Text> ().text = choices [i];
			choiceButton.GetComponent<Button> ().onClick.AddListener (() => chooseThis (index));
			choiceButtons.Add (choiceButton);
		}
		// With no choices Next stays shown; with three choices it is hidden, so only a choice
		// button can advance.
		nextButton.gameObject.SetActive (choices.Count == 0);
	}

	public void ClearChoices() {
		foreach (GameObject choiceButton in choiceButtons) {
			choiceButton.SetActive (false); // gone now; destroyed at the end of the frame
			Destroy (choiceButton);
		}
		choiceButtons.Clear ();
		nextButton.gameObject.SetActive (true);
	}

	public void DisableNextButton() {
		nextButton.interactable = false;
	}

	public void EnableNextButton() {
		nextButton.interactable = true;
	}

	public void TurnOnOpenResponse() {
		openResponseField.gameObject.SetActive (true);
	}

	public void TurnOffOpenResponse() {
		// Emptying the text here means the next open response starts blank.
		openResponseField.text = string.Empty;
		openResponseField.gameObject.SetActive (false);
	}

	public void hitNext() {
		ScriptorSceneControl iterator = IteratorUtilities.iterator;
		// An active open-response field means the current state is taken to be a ChoiceStateNode;
		// the cast throws otherwise.
		if (openResponseField.gameObject.activeSelf) {
			ChoiceStateNode choiceNode = (ChoiceStateNode)iterator.sceneStates.currentState;
			GameControl.instance.variableManager.SetNewValueForVariableAndUpdate (choiceNode.variableToChange, openResponseField.text);
		}
		iterator.sceneStates.currentState.done = true;
	}

	public void chooseThis(int i) {
		// The index is the button's position in the list passed to SetChoices.
		IteratorUtilities.iterator.choiceChosen = i;
		IteratorUtilities.iterator.sceneStates.currentState.done = true;
	}
}
