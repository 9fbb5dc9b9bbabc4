using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A drawn link from an output StringNode to an input StringNode. setIt is the one place a link
/// is recorded on both nodes, and deleteThisConnection undoes it. With no input end the line
/// follows the mouse while a link is dragged.
/// </summary>
public class LineControl : MonoBehaviour {
	public StringNode from;
	public StringNode to;
	public Image myImage;
	public float thickness = 4f;
	public Color normalColor = new Color (1f, 1f, 1f);
	public Color highlightColor = new Color (1f, 0.6f, 0f);

	bool normal = true;

	public void setIt(StringNode fromNode, StringNode toNode) {
		from = fromNode;
		to = toNode;
		if (to != null) {
			// addConnection clears the output's old lines, so this line is added after it.
			from.addConnection (to);
			from.connectedLines.Add (this);
			to.connectedLines.Add (this);
		}
		setColor (true);
		updatePosition ();
	}

	void Update() {
		// The highlight lasts while a drag from one of the ends is under way.
		if (!normal && (Input.GetMouseButtonUp (0) || Input.GetMouseButtonUp (1))) {
			setColor (true);
		}
	}

	public void updatePosition() {
		if (from == null) {
			return;
		}
		RectTransform myRT = GetComponent<RectTransform> ();
		Vector3 a = from.myRT.position;
		Vector3 b = to != null ? to.myRT.position : Input.mousePosition;
		// The holder may be zoomed, and sizeDelta is in its local units.
		float scale = 1f;
		for (Transform t = myRT.parent; t != null; t = t.parent) {
			scale *= t.localScale.x;
		}
		float length = (float)System.Math.Sqrt ((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
		myRT.position = new Vector3 ((a.x + b.x) * 0.5f, (a.y + b.y) * 0.5f, myRT.position.z);
		myRT.sizeDelta = new Vector2 (scale != 0 ? length / scale : length, thickness);
	}

	public void setColor(bool isNormal) {
		normal = isNormal;
		myImage.color = isNormal ? normalColor : highlightColor;
	}

	public void deleteThisConnection() {
		if (from != null) {
			from.connectedLines.Remove (this);
			from.connectedNodes.Remove (to);
			from.sc.updateNodeConnection (from, null);
			from.setColor ();
		}
		if (to != null) {
			to.connectedLines.Remove (this);
			to.connectedNodes.Remove (from);
			to.setColor ();
		}
		Destroy (gameObject);
	}
}
