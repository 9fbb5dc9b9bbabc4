using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A placed object in the scene creator. Pressing it hands it to the book, which drags it and
/// places it on release.
/// </summary>
public class AdjustableObject : MonoBehaviour {
	public BookNavigation book;
	public bool canMove = true;
	public bool held;
	public bool inBook;
	public bool inTube;
	public bool placed;
	public List<string> tags;

	void OnMouseDown() {
		if (enabled && book != null && canMove) {
			held = true;
			book.GrabbedGO (gameObject);
		}
	}
}
