using UnityEngine;

/// <summary>
/// Marks the organizer of the backgrounds catalogue.
/// </summary>
public class PopulateFromFolder : MonoBehaviour {
}
