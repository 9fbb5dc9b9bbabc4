using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen panel over every scene: covers a scene change, or shows a message for a while.
/// </summary>
public class TransitionControl : MonoBehaviour {
	public GameObject panel;
	public Text messageText;
	public float fadeTime = 0.5f;
	public float messageTime = 3f;

	void Start() {
		panel.SetActive(false);
	}

	/// <summary>
	/// Covers the screen, calls back once covered (e.g. to load a scene), then uncovers.
	/// </summary>
	public void Show(Action callback) {
		StartCoroutine(showRoutine(callback));
	}

	public void ShowMessageAndHide(string text) {
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		StartCoroutine(messageRoutine(text));
	}

	IEnumerator showRoutine(Action callback) {
		messageText.text = string.Empty;
		panel.SetActive(true);
		float end = Time.time + fadeTime;
		while (Time.time < end) {
			yield return null;
		}
		if (callback != null) {
			callback();
		}
		panel.SetActive(false);
	}

	IEnumerator messageRoutine(string text) {
		messageText.text = text;
		panel.SetActive(true);
		float end = Time.time + messageTime;
		while (Time.time < end) {
			yield return null;
		}
		panel.SetActive(false);
	}
}
