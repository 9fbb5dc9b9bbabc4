/*
 * Contract: an object accepts an InventoryItem through drop and returns an int.
 */
using UnityEngine;
using SimpleJSON;

public interface Droppable
{
	int drop(InventoryItem invit);
}
