/*
 * Holds references to an If sticker's face texts, the matching popup texts and four operand input
 * fields; the component itself has no logic.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IfSticker : MonoBehaviour {

    /// <summary>
    /// Four variable slots, two conditions and one connector appear on both the face and the popup.
    /// </summary>
    public Text faceVar1;
    public Text faceVar2;
    public Text faceVar3;
    public Text faceVar4;

    public Text faceCondition1;
    public Text faceCondition2;

    public Text faceConnector;

    public Text uiVar1;
    public Text uiVar2;
    public Text uiVar3;
    public Text uiVar4;

    public Text uiCond1;
    public Text uiCond2;

    public Text uiConnect;

    public InputField left1;
    public InputField right1;
    public InputField left2;
    public InputField right2;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
