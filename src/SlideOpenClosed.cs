using UnityEngine;

/// <summary>
/// Legacy slide-out part (the variable widget's get and set buttons): Toggle slides it open or closed.
/// </summary>
public class SlideOpenClosed : MonoBehaviour {
	public bool open;
	public Vector2 openPosition;
	public Vector2 closedPosition;

	public void Toggle() {
		open = !open;
		GetComponent<RectTransform> ().anchoredPosition = open ? openPosition : closedPosition;
	}
}
