/*
 * Draws one random integer on request; actionComplete is cleared first and set once randomNum
 * holds the result.
 */
using UnityEngine;

public class RandNum : MonoBehaviour {
	
	[HideInInspector]
	public int randomNum;
	int randMin, randMax;

	[HideInInspector]
	public bool actionComplete;

	void Start() {
		actionComplete = false;
	}
	
	void Update () {
	
	}

	public void GetRand(int min = 0, int max = 100) {
		actionComplete = false;
		randMin = min;
		randMax = max;
		// The int overload excludes max, so the defaults give 0 to 99.
		randomNum = Random.Range (randMin, randMax);
		actionComplete = true;
	}
}
