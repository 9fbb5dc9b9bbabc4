using UnityEngine;

/// <summary>
/// A panel that slides between a retracted and an extended position.
/// </summary>
public class ExtendAndRetract : MonoBehaviour {
	public bool extended;
	public Vector2 retractedPosition;
	public Vector2 extendedPosition;

	public void Toggle() {
		extended = !extended;
		GetComponent<RectTransform> ().anchoredPosition = extended ? extendedPosition : retractedPosition;
	}
}
