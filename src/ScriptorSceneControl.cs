/*
 * Plays an authored scene as a state machine, one step per frame in Update. Start registers the
 * controller in shared statics and chooses the save name. Update then asks SceneSaveLoad to load
 * that file once and waits until IteratorUtilities exposes the scene and its states. After that,
 * it alternates between running the current node until the node reports done and moving on to the
 * node that follows it. Choices are shown in shuffled order, and the chosen one is mapped back to
 * its original position before it is logged in scriptData. An end node sets endingScene, which
 * stops all further steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using System;
public class ScriptorSceneControl : MonoBehaviour {

	/// <summary>
	/// Log of choices made in this run. A new one is created whenever node index 0 is processed,
	/// and a resolved closed choice adds to it.
	/// </summary>
	ScriptData scriptData = null;	

	public DialogBox db;
    [HideInInspector]
    public bool onDetection;
    [HideInInspector]
    public bool switchToNext;
    [HideInInspector]
    public int nextChoice;
    public int currentNodeIndex;
    public VariableManager variableManager;
	public string JsonFileName;
	/// <summary>
	/// Once true, Update does nothing; only an end node sets it.
	/// </summary>
	private bool endingScene;
    [HideInInspector]
    public int currStateIndex = -1;
	public int choiceChosen;
	public string choiceChosenText;


    public Sprite dizzyHead;

    public GameObject choicesHolder;
    [HideInInspector]
    public int xmlIndex;
    public GameObject dialogueCanvas;
    public SceneStates sceneStates = null;
    MadScene scene;
    bool init;
    /// <summary>
    /// Choices now on screen, in shuffled display order; a non-empty list means a closed choice is
    /// waiting to be resolved.
    /// </summary>
    List<IndexAndContent> choices;
    public GameObject furnitureHolder;
    bool isSceneLoaded = false;
    public Dictionary<string, DetectableAndPlayable> actionFurniture;
    public Dictionary<string, GameObject> allFurniture;
    public GameObject blockerPanel;
    public GameObject authoringToolsUI;
    /// <summary>
    /// The same choices in the order AvailableChoices returned them, used to turn a display pick
    /// back into the scene's choice position.
    /// </summary>
    List<IndexAndContent> originalChoices;
    /// <summary>
    /// Time the choices were shown and the text of the last dialogue left; both are stored with the
    /// choice record.
    /// </summary>
    float choiceStartTime;
    string prevDialog;

    // Use this for initialization
    void Start() {
        db = dialogueCanvas.GetComponentInChildren<DialogBox>();
        // Registers this controller so code reaching through GameControl and IteratorUtilities
        // finds it.
        GameControl.instance.scriptorSceneControl = this;
        init = false;
        currentNodeIndex = 0;
        choiceChosen = 1;
        choices = new List<IndexAndContent>();


        AllSceneProps.initialized = false;
        // A name handed over through SceneSaveLoad replaces the JsonFileName set in the inspector.
        if (SceneSaveLoad.setScriptorName)
        {
            JsonFileName = SceneSaveLoad.scriptorSaveName;
        }
        IteratorUtilities.iterator = this;
        clearBlocker();
        authoringToolsUI.SetActive(true);
    }


    bool resourceListLoaded()
    {
        // Returns true unconditionally, so this check never holds back the loading step in Update.
        return true;
    }

    void addBlocker()
    {
        blockerPanel.SetActive(true);
        Debug.Log("Start the loading process");
    }

    void clearBlocker()
    {
        // Hides the blocker panel only when it is showing; Start calls this, and so does every
        // frame in which states are available.
        if (blockerPanel.activeSelf)
        {
            blockerPanel.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() {

        // The whole step is skipped until SceneSaveLoad has an instance, and it stays skipped once
        // endingScene is set.
        if (SceneSaveLoad.instance != null && !endingScene)
        {
            if(resourceListLoaded())
            {
                // init makes the load request happen only once; with an empty JsonFileName, no
                // load is requested.
                if (JsonFileName != string.Empty && !init)
                {
                    Debug.Log(JsonFileName);
                    SceneSaveLoad.instance.loadFromS(JsonFileName);
                    Debug.Log("loading json scene");
                    init = true;
                }
                // Loading results appear in IteratorUtilities, and nothing below runs until both
                // the scene and its states are set.
                if (IteratorUtilities.scene != null && IteratorUtilities.states != null)
                {
                    sceneStates = IteratorUtilities.states;
                    scene = IteratorUtilities.scene;
                    clearBlocker();
                    // Nodes advance only after the states have been started by the block at the
                    // end of this method and loading has finished.
                    if (sceneStates.started&&SceneSaveLoad.doneLoading)
                    {

                        if (Input.GetKeyUp(KeyCode.Tab))
                        {

                        }
                        if (sceneStates.currentState.getType() == "if")
                        {
                            // If nodes are marked done at once, so they go straight to the branch
                            // that evaluates them and picks the next node.
                            sceneStates.currentState.done = true;
                        }
                        // Advances when the current node has finished, or when it is node 0, which
                        // is moved past without being run.
                        if (sceneStates.currentState.done||sceneStates.currentState.index==0)
                        {
                            if (sceneStates.currentState.index==0)
                            {
                                // Variable values passed in from elsewhere are applied once at
                                // scene entry and then cleared, so they are not applied again.
                                if (IteratorUtilities.passedVariableValues!=null)
                                {
                                    foreach (string key in IteratorUtilities.passedVariableValues.Keys)
                                    {
                                        GameControl.instance.variableManager.SetNewValueForVariableAndUpdate(key, IteratorUtilities.passedVariableValues[key]);
                                    }
                                    IteratorUtilities.passedVariableValues = null;
                                }
                                choicesHolder.SetActive(false);
                                scriptData = new ScriptData();
                                scriptData.script = JsonFileName;
                            }


                            // meaning this sceneState is about to end, go to next sceneState
                            if (!choices.IsNullOrEmpty() && !(sceneStates.currentState.getType() == "choice" && (sceneStates.currentState as ChoiceStateNode).openResponseHuh))
                            {
                                // done with choice, go to next node following chosen choice
                                print ("choice done A");
                                // didn't actually choose
                                if (choices.Count <= choiceChosen) {
                                    // Example: choiceChosen starts at 1, so with a single choice
                                    // Count 1 <= 1 resets it to 0 and that only choice is taken.
                                    choiceChosen = 0;
                                }
                                if(choices.Count > choiceChosen)
                                {
                                    ChoiceStateNode currentChoiceState = (sceneStates.currentState as ChoiceStateNode);
                                    int sceneChoiceIndex = 0;
                                    int choiceIndex = -1;
                                    IndexAndContent selectedContent = choices[choiceChosen];

                                    // Shuffling lost the original positions, so the pick is
                                    // matched in originalChoices by content and target index;
                                    // choiceIndex stays -1 when nothing matches.
                                    foreach(IndexAndContent chi in originalChoices)
                                    {
                                        if(chi.content == selectedContent.content && chi.index == selectedContent.index)
                                        {
                                            choiceIndex = sceneChoiceIndex;
                                            break;
                                        }
                                        sceneChoiceIndex++;
                                    }
                                    scriptData.AddChoiceMade(new ChoiceData(prevDialog, choices[choiceChosen].content, choiceStartTime, Time.time, choiceIndex));
                                    (currentChoiceState.choices).SetChoiceAsPicked(choices[choiceChosen]);
                                    sceneStates.dictNodes[currentChoiceState.index] = currentChoiceState;
                                    // A choice's index field is the dictNodes key of the node that
                                    // the choice leads to.
                                    sceneStates.currentState = sceneStates.dictNodes[choices[choiceChosen].index];  // go to next node
                                    sceneStates.currentState.done = false;
                                    dialogueCanvas.GetComponentInChildren<DialogBox>().ClearChoices();
                                }
                                choicesHolder.SetActive(false);
                                // Clearing the list lets the next choice node build and shuffle a
                                // fresh set.
                                choices.Clear();
                            }
                            else if (sceneStates.currentState.getType() == "choice")
                            {
                                ChoiceStateNode choiceNode = ((ChoiceStateNode)sceneStates.currentState);
                                // An open-response choice has no list to resolve, so it simply
                                // follows next.
                                sceneStates.currentState = sceneStates.dictNodes[choiceNode.next];
                                sceneStates.currentState.done = false;
                                dialogueCanvas.GetComponentInChildren<DialogBox>().TurnOffOpenResponse();
                            }
                            else if (sceneStates.currentState.getType() == "if")
                            {
                                bool PrevIf = sceneStates.currentState.tru;
                                // run(null) evaluates the condition into tru. A false result goes
                                // to nextF; a true result goes to next if that key exists, and
                                // otherwise the error is logged and the node stays current.
                                sceneStates.currentState.run(null);
                                if(sceneStates.currentState.tru == false)
                                {
                                    IfStateNode currentIfState = (sceneStates.currentState as IfStateNode);
                                    sceneStates.currentState = sceneStates.dictNodes[currentIfState.nextF];
                                    sceneStates.currentState.done = false;
                                }
                                else if (sceneStates.dictNodes.ContainsKey(sceneStates.currentState.next))
                                {
                                    sceneStates.currentState = sceneStates.dictNodes[sceneStates.currentState.next];
                                    sceneStates.currentState.done = false;
                                }
                                else
                                {
                                    Debug.LogError("Missing state: " + sceneStates.currentState.next);
                                }
                            }
                            else
                            {
                                if (sceneStates.currentState.getType() == "dialogue")
                                {
                                    DialogStateNode dialog = sceneStates.currentState as DialogStateNode;
                                    // Resetting displayed lets the dialogue show again if the node
                                    // is revisited, and its text is kept for the next choice
                                    // record.
                                    dialog.displayed = false;

                                    sceneStates.currentState = dialog;
                                    prevDialog = dialog.content;
                                }
                                if (sceneStates.currentState.next == -1) {

                                }

                                // When next is not a key, for example -1, the node stays current
                                // and, still marked done, reaches this branch again on every later
                                // frame.
                                if (sceneStates.dictNodes.ContainsKey (sceneStates.currentState.next)) {
                                    sceneStates.currentState = sceneStates.dictNodes [sceneStates.currentState.next];
                                    sceneStates.currentState.done = false;
                                }
                            }
                            // Keeps currentNodeIndex in step with whatever node is current after
                            // advancing.
                            currentNodeIndex = sceneStates.currentState.index;
                            db.ClearChoices();
                        }
                        else
                        {

                            // A choice is set up only while no choices are held, so it is built
                            // and shuffled once rather than on every frame.
                            if (sceneStates.currentState.getType() == "choice" && choices.Count == 0)
                            {
                                ChoiceStateNode choiceNode = ((ChoiceStateNode)sceneStates.currentState);
                                choiceStartTime = Time.time;
                                if (!choiceNode.openResponseHuh) {
                                    dialogueCanvas.GetComponentInChildren<DialogBox>().TurnOffOpenResponse ();
                                    choicesHolder.SetActive (true);
                                    // The offered choices are copied unshuffled into
                                    // originalChoices before the display list is shuffled.
                                    choices = choiceNode.choices.AvailableChoices ();
                                    db.ClearDialog ();
                                    List<IndexAndContent> orderedChoices = new List<IndexAndContent>(choices);
                                    originalChoices = new List<IndexAndContent>(choices);
                                    orderedChoices.Shuffle();
                                    choices = new List<IndexAndContent> (orderedChoices);
                                    List<string> actualChoices = new List<string>();
                                    List<int> choiceIndices = new List<int>();
                                    db.ClearChoices();
                                    foreach (IndexAndContent content in choices) {
                                        // Display text goes through VariableParser.parseToString,
                                        // while choices keeps the raw content for matching the
                                        // pick later.
                                        actualChoices.Add(VariableParser.parseToString(content.content));
                                    }
                                    bool makeItSkipEntirely = false;
                                    // With makeItSkipEntirely false, this condition holds whenever
                                    // the code runs, so SetChoices receives the list.
                                    if (actualChoices.Count > 1 || !makeItSkipEntirely)
                                        db.SetChoices (actualChoices);
                                    else if (choices.Count == 1)
                                    {
                                        // Single-choice path: the target node is hidden afterwards
                                        // if it is marked once, and play jumps to its next without
                                        // showing anything.
                                        ChoiceStateNode onChoice = sceneStates.dictNodes[choices[0].index] as ChoiceStateNode;
                                        if (onChoice.once)
                                            onChoice.dontShow = true;
                                        sceneStates.currentState = sceneStates.dictNodes[onChoice.next];
                                        sceneStates.currentState.done = false;
                                        choices.Clear();
                                    }
                                }
                                else {
                                    dialogueCanvas.GetComponentInChildren<DialogBox>().TurnOnOpenResponse();
                                }
                            }
                            if (sceneStates.currentState.getType() == "dialogue")
                            {
                                // Dialogue nodes run on every frame until they are marked done,
                                // with the dialog box object as their target.
                                sceneStates.currentState.run(db.gameObject);
                            }
                            if (sceneStates.currentState.getType() == "action")
                            {
                                ActionStateNode action = (sceneStates.currentState as ActionStateNode);
                                // An action runs on the furniture mapped to its actionTarget; if
                                // the map, the target or the entry is missing, the node is marked
                                // done, so the scene skips it.
                                if(actionFurniture != null && action.actionTarget != null && actionFurniture.ContainsKey(action.actionTarget))
                                {
                                    DetectableAndPlayable mono = actionFurniture[action.actionTarget];
                                    sceneStates.currentState.run(mono.gameObject);
                                }
                                else
                                {
                                    sceneStates.currentState.done = true;
                                }
                            }

                            if (sceneStates.currentState.getType() == "end")
                            {
                                sceneStates.currentState.run(GameObject.Find("Scene"));
                                // Runs the end node against the object named Scene; endingScene
                                // then makes every later Update return at once.
                                endingScene = true; //stop things from moving
                            }

                            // Variable nodes run with the variable manager's object as their
                            // target.
                            if (sceneStates.currentState.getType() == "variable")
                            {
                                sceneStates.currentState.run(GameControl.instance.variableManager.gameObject);
                            }
                        }
                    }

                    // This runs after the step code in the same frame, so the first node is
                    // processed on the next frame. Variables are loaded before the states start.
                    if (!sceneStates.started)
                    {
                        variableManager.LoadVariables();
                        sceneStates.start();
                        GameControl.instance.transition.ShowMessageAndHide(GameControl.transitionText);
                    }
                }
            }
        }
    }

    public void RestartGame()
    {
        GameControl.instance.RestartGame();
    }

	public void OpenSurveyLink()
	{
		// Posts a message string to the hosting page through ExternalEval, then opens a web
		// address in a browser.
		Application.ExternalEval("parent.postMessage(\"GoToSurvey\",\"*\");");
		Application.OpenURL ("http://survey.example/s/playtest/");
    }

    public void OnDestroy()
    {
    }
}

public static class Extensions
{
    /// <summary>
    /// Returns true for a null list or an empty one; as an extension method, it can be called on a
    /// null reference without throwing.
    /// </summary>
    public static bool IsNullOrEmpty<T>(
        this List<T> enumerable)
    {
        return enumerable == null || enumerable.Count <= 0;
    }
}
