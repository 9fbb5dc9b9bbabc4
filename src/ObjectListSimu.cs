/*
 * Scans a level object's children and builds lookup tables from them: object names to reference
 * names, speaking characters, actions grouped by reference name, and variable names per object.
 * Those tables then fill UI dropdowns and list boxes. Start or StartUp must create the collections
 * first, because loadSceneVariables only clears and refills them. Each init method except
 * initCustomImagesList reloads from this component's own GameObject before building options, so
 * the lists match the scene at that moment. SetActionList and Parameters read the action table
 * that was built by the last load.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class ObjectListSimu : MonoBehaviour
{
    public List<string> charNameList;
    public List<string> ownerList;
    public List<string> allObjects;
    /// <summary>
    /// Maps a child's GameObject name to its GenericObjectActions reference name, keeping the first
    /// entry when names repeat.
    /// </summary>
    public Dictionary<string, string> IDNameToRefrenceName;

    /// <summary>
    /// Keyed by reference name; objects that share a reference name have their actions merged into
    /// a single list.
    /// </summary>
    public  Dictionary<string, List<MadAction>> actionDict;
    public Dictionary<string, List<string>> objParamDict;


    public Dictionary<string, NPCPD> speakingAssets;
    public bool hasntRun;

    public List<Sprite> heads;
    public Dictionary<string, Sprite> charHeadsDict;

    void Start()
    {
        hasntRun = true;
        charNameList = new List<string>();
        ownerList = new List<string>();
        IDNameToRefrenceName = new Dictionary<string, string>();
        actionDict = new Dictionary<string, List<MadAction>>();
        allObjects = new List<string>();
        speakingAssets = new Dictionary<string, NPCPD>();
        objParamDict = new Dictionary<string, List<string>>();
        charHeadsDict = new Dictionary<string, Sprite>();
    }

    public void StartUp()
    {
        hasntRun = true;
        charNameList = new List<string>();
        ownerList = new List<string>();
        IDNameToRefrenceName = new Dictionary<string, string>();
        actionDict = new Dictionary<string, List<MadAction>>();
        allObjects = new List<string>();
        speakingAssets = new Dictionary<string, NPCPD>();
        objParamDict = new Dictionary<string, List<string>>();
        charHeadsDict = new Dictionary<string, Sprite>();
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for a name that was not a direct child of the last
    /// loaded level.
    /// </summary>
    public string GetReferenceName(string IDname)
    {
        return IDNameToRefrenceName[IDname];
    }

    /// <summary>
    /// Finds the position of the first value equal to refrenceName, then returns the key at that
    /// same position. This relies on a Dictionary enumerating Keys and Values in matching order. If
    /// nothing matches, counter ends equal to Count, no key is reached and "none" is returned.
    /// </summary>
    public string GetIDName(string refrenceName)
    {
        int counter = 0;
        foreach (string val in IDNameToRefrenceName.Values)
        {
            if (val == refrenceName)
            {
                break;
            }
            counter++;
        }
        
        //now do the same but get the key
        int counter2 = 0;
        foreach (string key in IDNameToRefrenceName.Keys)
        {
            if (counter2 == counter)
            {
                return key;
            }
            counter2++;
        }
        return "none";
    }


    public void loadSceneVariables(GameObject lev)
    {
        hasntRun = false;
        objParamDict.Clear();
        charNameList.Clear();
        ownerList.Clear();
        speakingAssets.Clear();
        NPCPD[] peds = lev.GetComponentsInChildren<NPCPD>();


        allObjects.Clear();
        IDNameToRefrenceName.Clear();
        // Only direct children are registered, and each one needs a GenericObjectActions component
        // to supply its reference name.
        for (int i = 0; i < lev.transform.childCount; i++)
        {
            allObjects.Add(lev.transform.GetChild(i).name);
            if (!IDNameToRefrenceName.ContainsKey(lev.transform.GetChild(i).name))
            {
                IDNameToRefrenceName.Add(lev.transform.GetChild(i).name, lev.transform.GetChild(i).GetComponent<GenericObjectActions>().refrenceName);
            }
        }

        foreach(NPCPD npc in peds)
        {
            // Stores the GameObject name, which initOwnerList later passes to GetReferenceName, so
            // each NPC is expected to be a direct child of the level.
            charNameList.Add(npc.name);
            if (!speakingAssets.ContainsKey(npc.GetComponent<GenericObjectActions>().refrenceName))
            {
                speakingAssets.Add(npc.GetComponent<GenericObjectActions>().refrenceName, npc);
            }
        }

        DetectableAndPlayable[] dps = lev.GetComponentsInChildren<DetectableAndPlayable>();
        objParamDict = new Dictionary<string, List<string>>();
        actionDict.Clear();
        foreach (DetectableAndPlayable dp in dps)
        {
            // Throws unless this component sits on a direct child of lev, because only those names
            // are in the map.
            string refrenceName = GetReferenceName(dp.transform.name);
            
            // This is a fresh list, so merging other actions into it later leaves the component's
            // own actions collection untouched.
            List<MadAction> theActions = new List<MadAction>();
            if (dp.actions != null)
            {
                foreach (MadAction aAction in dp.actions)
                {
                    theActions.Add(aAction);
                }
            }

            Dictionary<string, ValueAndType> dvt = dp.getVariables();
            List<string> paramsForObject = new List<string>();
            foreach (string key in dvt.Keys)
            {
                paramsForObject.Add(key);
            }
            string objStr = string.Empty;
            objStr += dp.gameObject.name;
        
            if (!objParamDict.ContainsKey(objStr))
            {
                objParamDict.Add(objStr, new List<string>(paramsForObject));
            }

            // When a second object has the same reference name, only actions whose names are not
            // yet present are appended. For example, existing [Open, Close] plus incoming [Close,
            // Lock] gives [Open, Close, Lock].
            if (!actionDict.ContainsKey(refrenceName))
            {
                actionDict.Add(refrenceName, theActions);
            }
            else
            {
                List<MadAction> listToModify = actionDict[refrenceName];
                foreach (MadAction aAction in theActions)
                {
                    bool gotIt = false;
                    foreach (MadAction mad in listToModify)
                    {
                        if (mad.name == aAction.name)
                        {
                            gotIt = true;
                        }
                    }

                    if (!gotIt)
                    {
                        listToModify.Add(aAction);
                    }

                }
                actionDict[refrenceName] = listToModify;
            }

            //add owner
            if (!ownerList.Contains(refrenceName))
            {
                ownerList.Add(refrenceName);
            }
        }
    }

    public void initOwnerList(Dropdown lb, bool useHead=true)
    {
        if (lb != null)
        {
            lb.ClearOptions();
        }
        loadSceneVariables(this.gameObject);
        
        List<Dropdown.OptionData> opts = new List<Dropdown.OptionData>();
        // "None" takes option 0, so option i+1 stands for charNameList[i].
        opts.Add(new Dropdown.OptionData("None"));
        for (int i = 0; i < charNameList.Count; i++)
        {
            string refrenceName = GetReferenceName(charNameList[i]);
            // Looks the character up by reference name under the first child of SceneControl; if
            // it is not found, the option shows no image.
            Transform go = GameObject.Find("SceneControl").transform.GetChild(0).FindChild(refrenceName);
            Sprite sp = null;
            if (go != null)
            {
                PlayerPD pd = go.GetComponent<PlayerPD>();
                if (pd != null)
                {
                    sp = pd.speakerHead;
                }
                // Falls back to the object's SpriteRenderer sprite when there is no speaker head
                // or when useHead is false.
                if (sp == null || !useHead)
                {
                    sp = go.GetComponent<SpriteRenderer>().sprite;
                }
                
            }
            Dropdown.OptionData op = new Dropdown.OptionData(refrenceName,sp);
            opts.Add(op);
            
        }

        lb.AddOptions(opts);
    }

    public void initAllList(ListBox lb)
    {
        loadSceneVariables(this.gameObject);
        string[] items = new string[allObjects.Count];
        for (int i = 0; i < allObjects.Count; i++)
        {
            // Items follow the level's child order and show reference names rather than GameObject
            // names.
            items[i] = GetReferenceName(allObjects[i]);
        }

        lb.SetOptions(items);
    }
    public void initCustomImagesList(Dropdown lb)
    {
              // Option text comes from the resource names under "Custom", without reloading the
              // scene.
              string[] items = GameControl.instance.resources.GetStringList("Custom", "").ToArray();
 
       lb.ClearOptions();
       List<Dropdown.OptionData> opts = new List<Dropdown.OptionData>();
       foreach (string s in items)
       {
           opts.Add(new Dropdown.OptionData(s));
       }
       lb.AddOptions(opts);
    }


    public void initObjectList(Dropdown lb)
    {
        //This is a dropdown based list, setup to show actions only

        loadSceneVariables(this.gameObject);

        List<Dropdown.OptionData> opts = new List<Dropdown.OptionData>();
        lb.ClearOptions();
        opts.Add(new Dropdown.OptionData("None"));
        int counter = 0;
        // After "None", there is one option per reference name that owns actions, in the
        // dictionary's enumeration order.
        foreach (string key in actionDict.Keys)
        {
            Dropdown.OptionData op = new  Dropdown.OptionData(key);
            opts.Add(op);
            counter++;
        }

        lb.AddOptions(opts);
    }

    //sets up for a specific object
    public void SetActionList(string objectName, Dropdown dd)
    {
        // Reads the action table of ScriptorControl's shared objectList rather than this
        // instance's own table. An unknown or null name returns before ClearOptions, so the
        // dropdown keeps its old options.
        if (objectName == null || !ScriptorControl.instance.objectList.actionDict.ContainsKey(objectName))
        {
            return;
        }
        dd.ClearOptions();
        List<Dropdown.OptionData> opts = new List<Dropdown.OptionData>();
        opts.Add(new Dropdown.OptionData("None"));
        for (int i = 0; i < ScriptorControl.instance.objectList.actionDict[objectName].Count; i++)
        {
            opts.Add(new Dropdown.OptionData(ScriptorControl.instance.objectList.actionDict[objectName][i].name));
        }
        dd.AddOptions(opts);
        
    }

    //for variable sticker..


    public string[] Parameters(string objectName, string actionName)
    {
        if (objectName == null || !actionDict.ContainsKey(objectName))
        {
            return null;
        }
        // Returns the parameter names of the first action with a matching name, or null when
        // either the object or the action is unknown.
        foreach(MadAction aAction in actionDict[objectName])
        {
            if (aAction.name == actionName)
            {
                return  aAction.paramNames;
            }
        }

        return null;
    }
    
   
}
