/*
 * Describes a scene step that starts a named action on the DetectableAndPlayable component that
 * offers it. The step counts as done only when that component's detection reports success, and the
 * dialog's Next button stays disabled until then. The target, action name and parameter strings
 * are saved through toDict and fromDict, where the parameters become one comma-joined string, or
 * loaded through the JSON constructor.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays a named action on an object in the scene and finishes once that action's detection succeeds.
/// </summary>
public class ActionStateNode : StateNode
{


    public string actionTarget;

    public string actionName;
   public List<string> pList;

    public ActionStateNode() 
    {
        actionName = string.Empty;
        pList = new List<string>();
        type = "action";
    }

    public ActionStateNode(string obj, string name)
    {
        actionTarget = obj;
        actionName = name;
        type = "action";
        this.name = "Action Sticker";
        pList = new List<string>();
    }


/// <summary>
/// Newtonsoft.Json calls this constructor when deserializing and matches its parameters to the
/// stored property names; the shared fields go to the base constructor.
/// </summary>
[Newtonsoft.Json.JsonConstructor]
        public ActionStateNode(string actionTarget, string actionName, List<string> pList, int next,
        bool els ,int index,  float posX, float posY, List<int> choices, bool done, string type, string name )
        : base(name, next, els , index, posX, posY, choices, done, type)
    {
        this.pList = pList;
        this.actionName = actionName;
        this.actionTarget = actionTarget;
    }  

    public override string getType()
    {
                return "action";
    }

    public override void run(GameObject info)
    {

        // The break only leaves the inner loop, so when several components offer the action, the
        // last one found is used.
        DetectableAndPlayable[] detectables = info.GetComponentsInChildren<DetectableAndPlayable>();
        DetectableAndPlayable dp = null; 
        foreach(DetectableAndPlayable d in detectables)
        {
            foreach(MadAction a in d.actions)
            {
                if (a.name == actionName)
                {
                    dp = d;
                    break;
                }
            }
        }
        
        DialogBox dBox = GameObject.Find("DC").GetComponentInChildren<DialogBox>();
        // Next is disabled on every call and is turned back on only when detection succeeds below.
        dBox.DisableNextButton();

        if (dp != null)
        {
            // The running flag makes the action start only once; later calls just poll
            // runDetection, and success clears the flag so the action can be played again.
            if (!dp.running)
            {
                List<string> passedParams = new List<string>();
                foreach (string s in pList)
                {
                    passedParams.Add(s.ToString());
                }
      
                dp.playAction(dp.getIndex(actionName), passedParams);
                dp.running = true;
            }

            if (dp.runDetection(dp.getIndex(actionName)))
            {
                dBox.EnableNextButton();
                done = true;
                dp.running = false;
            }
        }
        else
        {
            Debug.LogError("DP is null: " + info.name);
        }
    }


    public override Dictionary<string, string> toDict(Dictionary<string, string> dict)
    {
        dict.Add("actionTarget", actionTarget);
        dict.Add("actionName", actionName);
        // The parameters are joined with commas, so ["a","b"] becomes "a,b". Dictionary.Add throws
        // if dict already holds any of these keys.
        string pllist = string.Join(",", pList.ToArray());
        dict.Add("pList", pllist);
        return base.toDict(dict);
    }



    public override void fromDict(Dictionary<string, string> dict)
    {
        actionTarget = dict["actionTarget"];
        actionName = dict["actionName"];
        string plist = dict["pList"];

        pList = new List<string>();
        // A string with no comma becomes a single entry, so an empty list saved as "" loads back
        // as a list holding one empty string.
        if (plist.Contains(","))
        {
            string[] strList = plist.Split(',');

            foreach (string s in strList)
            {
                pList.Add(s);
            }
        }
        else
        {
            pList.Add(plist);
        }
        base.fromDict(dict);
    }

  
}
