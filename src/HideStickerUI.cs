using UnityEngine;

public class HideStickerUI : MonoBehaviour {
    public Animator stickerUIAnim;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnMouseUp()
    {
        // The parameter name has to match the Animator exactly, including the question mark.
        stickerUIAnim.SetBool("isShowing?", false);
    }

}
