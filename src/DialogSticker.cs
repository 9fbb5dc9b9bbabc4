using UnityEngine;
using UnityEngine.UI;

public class DialogSticker : MonoBehaviour {
    public InputField faceContent;

    public Text faceSpeaker;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Only the face is updated from the popup input.
    /// </summary>
    public void UpdateFaceContent(InputField uiInput)
    {
        faceContent.text = uiInput.text;
    }

    public void UpdatePopupContent(InputField faceInput)
    {
    }
}
