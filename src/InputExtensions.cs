using UnityEngine;

/// <summary>
/// Mouse helpers.
/// </summary>
public static class InputExtensions {
	public const float doubleClickTime = 0.3f;

	static float lastPressTime = float.NegativeInfinity;
	static bool doubled;

	/// <summary>
	/// True when this frame's left press comes within doubleClickTime of the previous press.
	/// Several callers in one frame get the same answer.
	/// </summary>
	public static bool DoubleClicked() {
		if (!Input.GetMouseButtonDown(0)) {
			return false;
		}
		if (Time.time != lastPressTime) {
			doubled = Time.time - lastPressTime <= doubleClickTime;
			lastPressTime = Time.time;
		}
		return doubled;
	}
}

public static class VectorExtensions {
	// z = 0
	public static Vector3 XYZ(Vector2 v) {
		return new Vector3(v.x, v.y, 0f);
	}
}
