using UnityEngine;

/// <summary>
/// A panel that slides between a retracted and an extended position, and/or shows a target only
/// while extended.
/// </summary>
public class ExtendAndRetract : MonoBehaviour {
	public bool extended;
	public bool slide = true;
	public Vector2 retractedPosition;
	public Vector2 extendedPosition;
	public GameObject shownWhenExtended;

	public void Toggle() {
		extended = !extended;
		if (slide) {
			GetComponent<RectTransform> ().anchoredPosition = extended ? extendedPosition : retractedPosition;
		}
		if (shownWhenExtended != null) {
			shownWhenExtended.SetActive (extended);
		}
	}
}
