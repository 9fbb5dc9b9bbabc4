using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// deals with state machine operations, and state Nodes
public class StateIterator {
	/// <summary>
	/// Holds the node list, the choice map and detection state for moving between nodes.
	/// </summary>
	List<StateNode> nodeList;
	public bool onDetection;
	public bool switchToNext = true;
	public int nextChoice;
	Dictionary<int, StateNode> choiceMap;
	StateNode currState;
	public bool isIterEnd;
	List<string> choiceStrs;
	List<int> detectionList;
	GameObject player;
}
