using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Asks before a deletion; yes hands the subject back to whoever asked.
/// </summary>
public class ConfirmPanelControl : MonoBehaviour {
	public Text questionText;
	public string question = "Delete \"{0}\"? This cannot be undone.";

	string subject;
	Action<string> callback;

	public void showIt(string text, Action<string> whenConfirmed) {
		subject = text;
		callback = whenConfirmed;
		questionText.text = string.Format (question, text);
	}

	public void hitYes() {
		if (callback != null) {
			callback (subject);
		}
		Destroy (gameObject);
	}

	public void hitNo() {
		Destroy (gameObject);
	}
}
