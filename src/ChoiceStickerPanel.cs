/*
 * Declares one content field; Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiceStickerPanel : MonoBehaviour
{
    GameObject content;

    void Start()
    {
        
    }
}
