using UnityEngine;

/// <summary>
/// Keeps this object under the pointer in world space (the scene creator's "mouse" object).
/// </summary>
public class FollowMouse : MonoBehaviour {
	void Update () {
		Vector3 p = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		transform.position = new Vector3 (p.x, p.y, transform.position.z);
	}
}
