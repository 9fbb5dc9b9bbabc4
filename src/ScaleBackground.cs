/*
 * Each frame, scales the object so its sprite fills the RectTransform size read at Start; a 200 by
 * 100 target over a 4 by 2 sprite gives a scale of 50, 50.
 */
using UnityEngine;

public class ScaleBackground : MonoBehaviour {

	Vector2 targetDimensions;
	SpriteRenderer sr;



	void Start () {
		targetDimensions = GetComponent<RectTransform> ().sizeDelta;
		sr = GetComponent<SpriteRenderer> ();
	}
	
	void Update () {
		if(sr.sprite != null) {
			Bounds b = sr.sprite.bounds;
			Vector2 size = new Vector2 (targetDimensions.x / b.size.x, targetDimensions.y / b.size.y);
			transform.localScale = new Vector3(size.x, size.y, 1.0f);
		}

	}
}
