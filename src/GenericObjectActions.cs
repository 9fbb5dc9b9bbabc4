using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every placed object has one: the name scripts know it by, and actions that work on any object.
/// Show and Hide switch its renderer (the object stays active so the runner still finds it); Move
/// glides it to x/y, which may use {variables}.
/// </summary>
public class GenericObjectActions : DetectableAndPlayable {
	public string refrenceName;
	public float moveSpeed = 5f;

	Vector3 moveTarget;
	bool moving;

	void Awake() {
		if (actions == null || actions.Count == 0) {
			actions = new List<MadAction> {
				new MadAction { name = "Show", paramNames = new string[0] },
				new MadAction { name = "Hide", paramNames = new string[0] },
				new MadAction { name = "Move", paramNames = new string[] { "x", "y" } }
			};
		}
	}

	void Update() {
		if (!moving) {
			return;
		}
		moveTarget.z = transform.position.z; // only x and y move
		Vector3 toGo = moveTarget - transform.position;
		float distance = (float)System.Math.Sqrt (toGo.sqrMagnitude);
		float step = moveSpeed * Time.deltaTime;
		if (distance <= step) {
			transform.position = moveTarget;
			moving = false;
		} else {
			transform.position = transform.position + toGo * (step / distance);
		}
	}

	public override void playAction(int actionIndex, List<string> pList) {
		base.playAction (actionIndex, pList);
		if (actionIndex < 0 || actionIndex >= actions.Count) {
			return;
		}
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();
		switch (actions [actionIndex].name) {
		case "Show":
			if (sr != null) sr.enabled = true;
			break;
		case "Hide":
			if (sr != null) sr.enabled = false;
			break;
		case "Move":
			Vector3 p = transform.position;
			moveTarget = new Vector3 (coordinate (pList, 0, p.x), coordinate (pList, 1, p.y), p.z);
			moving = true;
			break;
		}
	}

	public override bool runDetection(int detectionIndex) {
		if (detectionIndex < 0 || detectionIndex >= actions.Count) {
			return false;
		}
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();
		switch (actions [detectionIndex].name) {
		case "Show":
			return sr == null || sr.enabled;
		case "Hide":
			return sr == null || !sr.enabled;
		case "Move":
			return ((Vector2)(transform.position - moveTarget)).sqrMagnitude < 0.0001f;
		}
		return base.runDetection (detectionIndex);
	}

	// An empty parameter keeps the current coordinate.
	float coordinate(List<string> pList, int i, float current) {
		if (pList == null || i >= pList.Count || string.IsNullOrWhiteSpace (pList [i])) {
			return current;
		}
		return VariableParser.parseToFloat (pList [i]);
	}
}
