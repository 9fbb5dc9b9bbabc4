/*
 * Loads furniture, backgrounds, images and sounds from fixed Resources folders once, and keeps
 * them in static lists and name-keyed dictionaries for lookup. Characters are not loaded here;
 * SetCharacters registers a list passed in by the caller. The getters report a hit through their
 * bool result and hand the object out through an out parameter, giving null on a miss. init must
 * run before any furniture lookup, because AllFurnitureDict is created only by SetStaticFurniture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public static class AllSceneProps
{
    /// <summary>
    /// Makes init run its loading only once; later calls do nothing.
    /// </summary>
    public static bool initialized = false;

    public static List<GameObject> AllFurnitureList;
    static Dictionary<string, GameObject> AllFurnitureDict;
    static Dictionary<string, Texture> AllBackgrounds;
    public static Dictionary<string, Sprite> CustomImages;
    public static Dictionary<string, AudioClip> CustomSounds;
    public static List<GameObject> AllCharacterList;
    public static Dictionary<string, GameObject> AllCharacterDict;
    static GameObject characterPrefab;

    public static List<GameObject> GetAllFurnitureGameObjects()
    {
        return AllFurnitureList;
    }

    public static void ClearAllChildren(GameObject par)
    {
        // Indexing by position works while destroying because Destroy is deferred to the end of
        // the frame, so childCount does not shrink during the loop.
        for (int i = 0; i < par.transform.childCount; i++)
        {
            Transform child = par.transform.GetChild(i);

            if (child.name != "Math" && child.name != "SoundBox")
            {
                if (child.gameObject != null)
                {
                    GameObject.Destroy(child.gameObject);
                }
                else
                {
                    Debug.Log("Unexpected null scene prop: " + child);
                }
            }
        }
    }

    public static void init(GameObject cp, Transform scene)
    {
        if (!initialized)
        {
            if (characterPrefab == null)
            {
                characterPrefab = cp;
            }
            var pallet = Resources.LoadAll("FunitureCreator/StaticFurniture");

            // Static furniture is loaded first because SetActionFurniture adds to the list and
            // dictionary that this call creates.
            SetStaticFurniture(pallet);

            pallet = Resources.LoadAll("FunitureCreator/ActionFurniture");
            SetActionFurniture(pallet);

            pallet = Resources.LoadAll("FunitureCreator/Backgrounds");
            SetBackgrounds(pallet);

            pallet = Resources.LoadAll("FunitureCreator/CustomImages");
            SetCustomImages(pallet);

            pallet = Resources.LoadAll("Sounds");
            SetCustomSounds(pallet);

             initialized = true;
        }
    }
    
    public static void SetStaticFurniture(UnityEngine.Object[] initArray)
    {
        AllFurnitureList = new List<GameObject>();
        AllFurnitureDict = new Dictionary<string, GameObject>();

        for (int i = 0; i < initArray.Length; i++)
        {
            // A name already registered is skipped, so the first asset with a given name wins.
            if (!AllFurnitureDict.ContainsKey(initArray[i].name))
            {
                SpriteRenderer tempSR = ((GameObject)initArray[i]).GetComponent<SpriteRenderer>();
                if (tempSR != null)
                {
                    // Registers a deactivated copy of the prefab rather than the prefab itself,
                    // with a BoxCollider2D and AdjustableObject added. Only prefabs that have a
                    // SpriteRenderer get this far.
                    GameObject asGO = (GameObject)UnityEngine.GameObject.Instantiate(initArray[i]);
                    // Removes the "(Clone)" suffix that Instantiate adds, so the copy is keyed
                    // under the prefab's own name.
                    asGO.name = asGO.name.Replace("(Clone)", string.Empty);
                    asGO.AddComponent<BoxCollider2D>();
                    asGO.AddComponent<AdjustableObject>();

                    asGO.SetActive(false); // hide the prefab
                    AllFurnitureList.Add(asGO);
                    var vName = asGO.name;
                    Debug.Log("Adding: " + vName);
                    AllFurnitureDict.Add(vName, asGO);
                }
            }
        }
    }
    public static void SetActionFurniture(UnityEngine.Object[] initArray)
    {
        for (int i = 0; i < initArray.Length; i++)
        {
            // Action furniture whose name matches static furniture is skipped, so the static
            // version is the one that stays registered.
            if (!AllFurnitureDict.ContainsKey(initArray[i].name))
            {
                GameObject animTest = initArray[i] as GameObject;
                if (animTest != null)
                {
                    // Unlike static furniture, the loaded prefab itself is deactivated and stored,
                    // without a copy or added components.
                    animTest.SetActive(false); // hide the prefab
                    AllFurnitureList.Add(animTest);
                    var rawName = animTest.name.Replace("Clone", string.Empty);
                    AllFurnitureDict.Add(rawName, animTest);
                }
            }
        }
    }

    public static void SetBackgrounds(UnityEngine.Object[] initArray)
    {
        AllBackgrounds = new Dictionary<string, Texture>();

        foreach (var backFurniture in initArray)
        {
            Texture asTex = backFurniture as Texture;
            if(asTex != null)
            {
                // Dictionary.Add throws if two textures share a name, so background names must be
                // unique. The same holds for custom images, sounds and characters below.
                AllBackgrounds.Add(asTex.name, asTex);
            }
        }
    }
    static void SetCustomImages(UnityEngine.Object[] initArray)
    {
        CustomImages = new Dictionary<string, Sprite>();
        foreach (var sp in initArray)
        {
            Sprite theSprite = sp as Sprite;
            if(theSprite != null)
            {
                CustomImages.Add(theSprite.name, theSprite);
            }
        }
    }

    public static void SetCustomSounds(UnityEngine.Object[] initArray)
    {
        CustomSounds = new Dictionary<string, AudioClip>();
        foreach (var sp in initArray)
        {
            AudioClip theClip = sp as AudioClip;
            if(theClip != null)
            {
                CustomSounds.Add(theClip.name, theClip);
            }
        }
    }

    public static void SetCharacters(List<GameObject> initArray)
    {
        AllCharacterList = new List<GameObject>();
        AllCharacterDict = new Dictionary<string, GameObject>();
        for (int i = 0; i < initArray.Count; i++)
        {
            GameObject go = initArray[i];
            AllCharacterList.Add(go);
            // Characters are keyed without "(Clone)", so an instantiated character is found by its
            // prefab name.
            AllCharacterDict.Add(go.name.Replace("(Clone)", string.Empty), go);
        }
    }

    public static bool getFurniture(string name, out GameObject go)
    {
        if (AllFurnitureDict.ContainsKey(name))
        {
            go = AllFurnitureDict[name];
            return true;
        }
        // A miss is logged as an error here. This also happens when getFurnitureOrCharacter later
        // finds the name among the characters.
        Debug.LogError("failed to get furniture: " + name);
        go = null;
        return false;
    }
    public static bool getCharacter(string name, out GameObject go)
    {
        if (AllCharacterDict.ContainsKey(name))
        {
            go = AllCharacterDict[name];
            return true;
        }
        go = null;
        return false;
    }
    public static GameObject getCharactereByIndex(int id)
    {
        // An id at or past the count gives null.
        if (AllCharacterList.Count > id)
        {
            return AllCharacterList[id];
        }
        return null;
    }
    public static bool getFurnitureOrCharacter(string name, out GameObject go)
    {
        GameObject goRef;
        // Furniture is searched before characters, so a name present in both resolves to the
        // furniture.
        if (getFurniture(name, out goRef))
        {
            go = goRef;
            return true;
        }
        else if (getCharacter(name, out goRef))
        {
            go = goRef;
            return true;

        }
        go = null;
        return false;
    }



}
