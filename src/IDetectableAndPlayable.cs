/*
 * Runs indexed actions and detections and exposes a string-to-string variable map.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IDetectableAndPlayable
{
	void playAction(int actionIndex, List<string> pList);

	bool runDetection(int detectionIndex);
	
	Dictionary<string, string> getVariables();
}
