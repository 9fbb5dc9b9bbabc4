/*
 * Lets the user drag one entry of a layer list up or down with the mouse, and on release rebuilds
 * the list order and the scene's stacking from the entries' screen heights. GrabbedLayerItem
 * starts a drag by storing the entry in layerItem. Update then makes that entry follow the mouse's
 * y until the left button is released. PlacedLayerItem sorts the entries, sends each one's object
 * to the back in that order, and clears layerItem, which ends the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(EventSystem))]
public class AdjustmentPanelManager : MonoBehaviour {

    public GameObject contentPanel;
    /// <summary>
    /// Set only during a drag; Update moves it and PlacedLayerItem reorders around it.
    /// </summary>
    GameObject layerItem;

    public BookNavigation book;
    public static AdjustmentPanelManager instance;

    void Start ()
    {
        instance = this;

    }

    void Update() // drag based on mouse position
    {
        if (layerItem != null)
        {
            layerItem.transform.position = new Vector3(layerItem.transform.position.x, Input.mousePosition.y, layerItem.transform.position.z);
            if (Input.GetMouseButtonUp(0))
            {
                PlacedLayerItem();
            }
        }
    }


    public void GrabbedLayerItem(GameObject item)
    {
        BookNavigation.instance.GrabbedGO(item.GetComponent<SceneCreatorItemListEntry>().item, false);
        BookNavigation.instance.placedGameObject();
        BookNavigation.instance.UpdateSceneContentsList();
        BookNavigation.instance.adjustingObject = item.GetComponent<SceneCreatorItemListEntry>().item;
        // Takes the panel child at the item's index in book.sceneGOs, so the panel's children must
        // be in the same order as that list.
        layerItem = contentPanel.transform.GetChild(book.sceneGOs.IndexOf(BookNavigation.instance.adjustingObject)).gameObject;
    }

    public void PlacedLayerItem()
    {
        List<GameObject> all = new List<GameObject>();
        all.Add(layerItem);
        for (int i = 0; i < contentPanel.transform.childCount; i++)
        {
            all.Add(contentPanel.transform.GetChild(i).gameObject);            
        }
        if(all.Count > 1)
        {
            // Sorts by descending y, topmost first: entries at y 300, 100 and 200 end up ordered
            // 300, 200, 100.
            all.Sort(
                delegate (GameObject x, GameObject y) {
                if (x.transform.position.y == y.transform.position.y)
                {
                    return 0;
                }
                else if (x.transform.position.y < y.transform.position.y)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            });
        }

        foreach (GameObject go in all)
        {
            go.transform.SetParent(contentPanel.transform);
            go.transform.SetAsLastSibling();
            book.adjustingObject = go.GetComponent<SceneCreatorItemListEntry>().item;
            book.moveToBack();
        }
        // The loop leaves the last entry's item selected, so the dragged item is selected again
        // here.
        book.adjustingObject = layerItem.GetComponent<SceneCreatorItemListEntry>().item;
        layerItem = null;
    }

}
