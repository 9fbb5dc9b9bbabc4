using UnityEngine;

/// <summary>
/// Marks the catalogue's page buttons (shown or hidden by BookNavigation).
/// </summary>
public class PageButtonsManager : MonoBehaviour {
}
