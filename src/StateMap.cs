/*
 * Holds one static map from int keys to StateNode objects; it stays null until assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public static class StateMap
{
	public static Dictionary<int, StateNode> states;
}
