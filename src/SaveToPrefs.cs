/*
 * Keeps all projects and their scenes in the static projectList and mirrors them to JSON files
 * under the streaming assets folder. On disk each project is a folder named "NN_title". It holds
 * "00_title.json" for the project itself and one "NN_title.json" per scene, and the two-digit
 * prefixes carry list order. setIt runs once and builds the list from disk through
 * loadAllFromDisk, which must run before any save because it sets the directory paths. Callers
 * then edit the list through the add, delete and change methods, which match projects and scenes
 * by title. saveAllToDisk rewrites the whole tree after moving the old one into a backup folder,
 * while changeSceneJSON writes a single scene file.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using SimpleJSON;

public class SaveToPrefs : ScriptableObject
{

    private static string webGL_projListSpot = "project_list_0";
    private static string webGL_sceneListSpot = "scene_list_0";

    /// <summary>
    /// List order is the order saved to disk and read back. setIt creates the list, so it is null
    /// until then.
    /// </summary>
    public static List<ProjectInfo> projectList;
    /// <summary>
    /// The first setIt call sets this, so later calls return without reloading.
    /// </summary>
    public static bool wasSet = false;

    /// <summary>
    /// Each directory path ends in a separator, so names are appended to it directly.
    /// </summary>
    public static string mainDirectory;
    public static string backupDirectory;
    public static string testDirectory;
    /// <summary>
    /// While true, saveAllToDisk logs and returns at once without writing.
    /// </summary>
    public static bool saveRunning = false;
    public static void loadAllFromDisk()
    {
        // Paths are rebuilt on each load. The temp folder is used only by saveAllToDisk, as a
        // probe that a folder can be created there.
        mainDirectory = Application.streamingAssetsPath + Path.DirectorySeparatorChar + "NewProjectSystem" + Path.DirectorySeparatorChar;
        backupDirectory = Application.streamingAssetsPath + Path.DirectorySeparatorChar + "NewProjectSystem_backup" + Path.DirectorySeparatorChar;
        testDirectory = Application.streamingAssetsPath + Path.DirectorySeparatorChar + "temp" + Path.DirectorySeparatorChar;
        if (!Directory.Exists(mainDirectory))
        {
            Directory.CreateDirectory(mainDirectory);
        }

        // Folder names come back ordinal-sorted, for example "00_Main" before "01_Side", so index
        // i matches the i-th folder.
        List<string> projNames = findListOfSubDirectories(mainDirectory);


        for (int i = 0; i < projNames.Count; i++)
        {
            // createProject appends, so projectList[i] is this project only if the list was empty
            // when loading began, as setIt arranges. For example, "03_My_Project" gives the title
            // "My_Project".
            createProject(removePrefix(projNames[i]));
            ProjectInfo thePI = projectList[i];
            thePI.pathName = projNames[i];
            // Names come without ".json" and sorted, so the "00_" project file comes first and the
            // scenes follow in prefix order.
            List<string> sceneNames = findListOfSubFiles(mainDirectory + projNames[i] + Path.DirectorySeparatorChar);
            for (int j = 0; j < sceneNames.Count; j++)
            {

                String fileName = mainDirectory + Path.DirectorySeparatorChar + projNames[i] + Path.DirectorySeparatorChar + sceneNames[j] + ".json";

                // A missing file reads as an empty string.
                string theContents = readFromFile(fileName);
                // Only the first sorted file is read as project data; every later file becomes a
                // scene.
                if (j == 0)
                {
                    thePI = putContentsIntoProject(theContents, thePI);

                }
                else
                {
                    // createScene keeps the prefixed name as pathName and strips the prefix for
                    // the title.
                    thePI.sceneList.Add(createScene(sceneNames[j], theContents));
                }
            }
            // Stores the filled entry back into its slot.
            projectList[i] = thePI;
        }
    }


    /// <summary>
    /// Drops everything up to and including the first underscore and rejoins the rest with
    /// underscores: "03_My_Project" becomes "My_Project", and "Plain" stays "Plain". The first part
    /// is dropped whether or not it is a number, so "My_Project" becomes "Project".
    /// </summary>
    private static string removePrefix(string incoming)
    {
        string retStr = string.Empty;
        string[] splitStr = incoming.Split('_');
        if (splitStr.Length == 1)
        {
            retStr = incoming;
        }
        else
        {

            for (int i = 1; i < splitStr.Length; i++)
            {
                if (i != 1)
                {
                    retStr += '_';
                }
                retStr += splitStr[i];

            }
        }

        return retStr;
    }

    public static void saveAllToDisk()
    {
        if (saveRunning)
        {
            Debug.Log("Hey, speedy, it was still saving.");
            return;
        }
        // Creating and then deleting the temp folder checks that a folder can be made here before
        // any existing data is touched.
        if (Directory.Exists(testDirectory))
        {
            Directory.Delete(testDirectory, true);
        }
        Directory.CreateDirectory(testDirectory);
        if (Directory.Exists(testDirectory))
        {
            Directory.Delete(testDirectory, true);
            Debug.Log("saving all");
        }
        else
        {
            Debug.Log("error: cannot save all");
            return;
        }
        // Only one backup generation is kept: the previous backup is deleted before the current
        // tree is moved into its place.
        if (Directory.Exists(backupDirectory))
        {
            Directory.Delete(backupDirectory, true);
        }
        if (Directory.Exists(mainDirectory))
        {
            // Moving rather than copying leaves a fresh main folder, so projects and scenes that
            // were deleted or renamed do not linger in it.
            Directory.Move(mainDirectory, backupDirectory);
        }
        Directory.CreateDirectory(mainDirectory);

        List<string> filePaths = new List<string>();
        List<string> fileContents = new List<string>();

        for (int i = 0; i < projectList.Count; i++)
        {
            // Index 3 gives "03_" and index 12 gives "12_". The padding keeps ordinal sorting in
            // list order for indexes below 100.
            string spot = i + "_";
            if (i < 10)
            {
                spot = "0" + i + "_";
            }
            string projDirectory = mainDirectory + Path.DirectorySeparatorChar + spot + projectList[i].title;
            Directory.CreateDirectory(projDirectory);
            // The new names are kept, so a later saveSceneToDisk writes where this save put the files.
            ProjectInfo savedPI = projectList[i];
            savedPI.pathName = spot + savedPI.title;
            projectList[i] = savedPI;
            // The project file always gets "00_", which sorts before every scene prefix. It is not
            // written here; it only goes into the list handed to writeAListOfFiles.
            filePaths.Add(projDirectory + Path.DirectorySeparatorChar + "00_" + projectList[i].title + ".json");
            fileContents.Add(projectList[i].recreateJSON());
            for (int j = 0; j < projectList[i].sceneList.Count; j++)
            {
                // Scene prefixes start at 1: scene index 0 titled "Intro" becomes "01_Intro.json".
                int count = j + 1;
                string sceneSpot = count + "_";
                if (count < 10)
                {
                    sceneSpot = "0" + count + "_";
                }
                SceneInfo savedSI = projectList[i].sceneList[j];
                savedSI.pathName = sceneSpot + savedSI.title;
                projectList[i].sceneList[j] = savedSI;
                // Scene files are written here directly and are also queued in the lists below.
                writeToFile(projDirectory + Path.DirectorySeparatorChar + sceneSpot + projectList[i].sceneList[j].title + ".json", projectList[i].sceneList[j].jsonText);
                filePaths.Add(projDirectory + Path.DirectorySeparatorChar + sceneSpot + projectList[i].sceneList[j].title + ".json");
                fileContents.Add(projectList[i].sceneList[j].jsonText);
            }
        }

        // Receives every path and its content in matching order: for each project, its project
        // file first and then its scenes.
        GameControl.instance.writeAListOfFiles(filePaths, fileContents);
    }
    /// <summary>
    /// Writes to the path formed by the two pathName values. A project's pathName comes from load
    /// or from the last saveAllToDisk, so a project renamed since then still writes into its old
    /// folder.
    /// </summary>
    public static void saveSceneToDisk(ProjectInfo thePI, SceneInfo theSI)
    {
        string projDirectory = mainDirectory + Path.DirectorySeparatorChar + thePI.pathName;
        string sceneName = theSI.pathName;
        writeToFile(projDirectory + Path.DirectorySeparatorChar + sceneName + ".json", theSI.jsonText);
    }
    /// <summary>
    /// GetDirectories returns full paths. Cutting off fullPath's length leaves just the folder
    /// name, because fullPath ends in a separator. A folder named "BigShots" is skipped.
    /// </summary>
    static List<string> findListOfSubDirectories(string fullPath)
    {
        List<string> retList = new List<string>();
        foreach (var theDir in Directory.GetDirectories(fullPath))
        {
            string str = theDir.Substring(fullPath.Length);
            if (str != "BigShots")
            {
                retList.Add(str);
            }
        }
        retList.Sort(StringComparer.Ordinal); // in "NN_" order, as loadAllFromDisk reads them
        return retList;
    }
    /// <summary>
    /// Keeps only names whose last dot-part is "json", minus the five characters of ".json". So
    /// "01_Intro.json" gives "01_Intro", "notes.txt" is skipped and "a.b.json" gives "a.b".
    /// </summary>
    static List<string> findListOfSubFiles(string fullPath)
    {
        List<string> retList = new List<string>();
        foreach (var theDir in Directory.GetFiles(fullPath))
        {
            string str = theDir.Substring(fullPath.Length);
            string[] foundExtension = str.Split('.');
            if (foundExtension[foundExtension.Length - 1] == "json")
            {
                str = str.Substring(0, str.Length - 5);
                if (str != "BigShots")
                {
                    retList.Add(str);
                }
            }
        }
        retList.Sort(StringComparer.Ordinal);
        return retList;
    }


    /// <summary>
    /// File.CreateText creates the file or overwrites an existing one. The folder must already
    /// exist.
    /// </summary>
    public static void writeToFile(string fileName, string theContents)
    {
        StreamWriter writer = File.CreateText(fileName);
        writer.Write(theContents);
        writer.Close();
    }
    /// <summary>
    /// A missing path gives an empty string instead of an exception.
    /// </summary>
    static string readFromFile(string whatPath)
    {
        if (File.Exists(whatPath))
        {
            return File.ReadAllText(whatPath);
        }
        return string.Empty;
    }

    /// <summary>
    /// Loads once per run, then points GameControl and SceneSaveLoad at the first project and its
    /// first scene, if they exist. The flags below depend on which Unity scene is active; for any
    /// other scene name none of them change.
    /// </summary>
    public static void setIt()
    {
        if (wasSet)
        {
            return;
        }
        wasSet = true;
        projectList = new List<ProjectInfo>();
        loadAllFromDisk();
        if (projectList.Count > 0)
        {
            GameControl.instance.projectName = projectList[0].title;

            if (projectList[0].sceneList.Count > 0)
            {
                GameControl.instance.sceneName = projectList[0].sceneList[0].title;
                SceneSaveLoad.scriptorSaveName = projectList[0].sceneList[0].title;
            }

            // Called only when at least one project was loaded.
            VariableControl.setToProject();
        }

        
        if (SceneManager.GetActiveScene().name == "sceneCreator")
        {
            SceneSaveLoad.loadScriptOnStart = true;
            SceneSaveLoad.isSceneLoaded = false;
            AllSceneProps.initialized = false;
          
        }
        if (SceneManager.GetActiveScene().name == "scriptor")
        {
            SceneSaveLoad.loadScriptOnStart = true;
            SceneSaveLoad.isSceneLoaded = false;
            SceneSaveLoad.dontLoadAssets = false;
            AllSceneProps.initialized = false;

        }
        // Besides the flags the other two scenes reset, this one also requests a scene load and
        // sets setScriptorName and doneLoading.
        if (SceneManager.GetActiveScene().name == "ScenarioRunner")
        {
            SceneSaveLoad.setScriptorName = true;
            SceneSaveLoad.loadSceneOnStart = true;
            SceneSaveLoad.isSceneLoaded = false;
            SceneSaveLoad.doneLoading = false;
            SceneSaveLoad.loadScriptOnStart = true;
            AllSceneProps.initialized = false;
        }


    }

    /// <summary>
    /// Appends a project with empty scene and variable lists, "Never" as lastEdit, and an empty
    /// description and initial scene. loadAllFromDisk relies on the append being at the end.
    /// </summary>
    public static void createProject(string title)
    {
        ProjectInfo pd = new ProjectInfo();
        pd.sceneList = new List<SceneInfo>();
        pd.globalVariables = new List<VariableAtom>();
        pd.title = title;
        pd.description = string.Empty;
        pd.lastEdit = "Never";
        pd.initialSceneName = string.Empty;
        projectList.Add(pd);

    }


    /// <summary>
    /// Description, initial scene and lastEdit are reset before setFromJSON reads the parsed
    /// contents, so any of them that setFromJSON does not set keep these defaults. The changed
    /// value is returned, and the caller stores it back.
    /// </summary>
    public static ProjectInfo putContentsIntoProject(string contents, ProjectInfo thePI)
    {

        thePI.jsonText = contents;
        thePI.initialSceneName = string.Empty;
        thePI.lastEdit = "Never";

        thePI.description = string.Empty;
        thePI.myJSON = JSON.Parse(contents);
        thePI.setFromJSON();
        return thePI;
    }
    /// <summary>
    /// title is the file name without ".json": "01_Intro" gives the title "Intro" and the pathName
    /// "01_Intro".
    /// </summary>
    public static SceneInfo createScene(string title, string contents)
    {
        SceneInfo newSI = new SceneInfo();
        newSI.title = removePrefix(title);
        newSI.pathName = title;
        newSI.description = string.Empty;
        newSI.lastEdit = "Never";
        newSI.jsonText = contents;
        newSI.myJSON = JSON.Parse(contents);
        newSI.setFromJSON();
        return newSI;

    }

    /// <summary>
    /// Returns the list itself rather than a copy, so changes made by callers affect what is saved.
    /// </summary>
    public static List<ProjectInfo> grabProjectInfoList()
    {
        return projectList;
    }

    public static void addProject(ProjectInfo newPI)
    {
        projectList.Add(newPI);
    }

    /// <summary>
    /// atI must lie between 0 and Count, as List.Insert requires.
    /// </summary>
    public static void addProject(ProjectInfo newPI, int atI)
    {
        projectList.Insert(atI, newPI);
    }

    public static void deleteProject(ProjectInfo newPI)
    {
        projectList.Remove(newPI);
    }

    /// <summary>
    /// The first match wins when titles repeat. With no match it returns a new ProjectInfo rather
    /// than null.
    /// </summary>
    public static ProjectInfo grabProjectByName(string titleIs)
    {
        for (int i = 0; i < projectList.Count; i++)
        {
            if (projectList[i].title == titleIs)
            {
                return projectList[i];
            }
        }
        return new ProjectInfo();
    }

    /// <summary>
    /// Returns -1 when no title matches.
    /// </summary>
    public static int grabProjectIntByName(string titleIs)
    {
        for (int i = 0; i < projectList.Count; i++)
        {
            if (projectList[i].title == titleIs)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Fails when newTitle is already in use, which includes renaming a project to its own title,
    /// or cannot be a folder or file name (such as "Act 1/2"). Every project titled origTitle is renamed.
    /// </summary>
    public static bool changeProjectTitle(string origTitle, string newTitle)
    {
        if (newTitle.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            return false;
        }
        for (int i = 0; i < projectList.Count; i++)
        {
            if (projectList[i].title == newTitle)
            {
                return false;
            }
        }
        // pathName is left as it is, so the files on disk keep the old name until the next
        // saveAllToDisk rebuilds the folders.
        for (int i = 0; i < projectList.Count; i++)
        {
            if (projectList[i].title == origTitle)
            {
                ProjectInfo temp = projectList[i];
                temp.title = newTitle;
                projectList[i] = temp;
            }
        }
        return true;
    }
    /// <summary>
    /// Updates every project with that title; an unknown name changes nothing.
    /// </summary>
    public static void changeProjectInitialScene(string projName, string initialScene)
    {
        for (int i = 0; i < projectList.Count; i++)
        {
            if (projectList[i].title == projName)
            {
                ProjectInfo temp = projectList[i];
                temp.initialSceneName = initialScene;
                projectList[i] = temp;
            }
        }
    }

    public static void changeProjectDescription(string projName, string description)
    {
        for (int i = 0; i < projectList.Count; i++)
        {
            if (projectList[i].title == projName)
            {
                ProjectInfo temp = projectList[i];
                temp.description = description;
                projectList[i] = temp;
            }
        }
    }

    /// <summary>
    /// The old variables are cleared and replaced by the dictionary's values, and then the whole
    /// tree is saved through saveAllToDisk.
    /// </summary>
    public static void changeProjectVariables(string projName, Dictionary<string, VariableAtom> variableList)
    {
        for (int i = 0; i < projectList.Count; i++)
        {
            if (projectList[i].title == projName)
            {
                ProjectInfo temp = projectList[i];
                temp.globalVariables.Clear();
                foreach (KeyValuePair<string, VariableAtom> atom in variableList)
                {
                    temp.globalVariables.Add(atom.Value);
                }
                projectList[i] = temp;
            }
        }
        saveAllToDisk();

    }

    /// <summary>
    /// Stores local time as "yyyy-MM-dd HH:mm:ss" on each project titled projName; the scene
    /// version further down uses UTC.
    /// </summary>
    public static void editedProjectNow(string projName)
    {
        DateTime time = System.DateTime.Now;

        string DateStr = time.ToString("yyyy-MM-dd");
        string TimeStr = time.ToString("HH:mm:ss");
        string DateAndTimeStr = time.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");

        for (int i = 0; i < projectList.Count; i++)
        {
            if (projectList[i].title == projName)
            {
                ProjectInfo temp = projectList[i];
                temp.lastEdit = DateStr + " " + TimeStr;
                projectList[i] = temp;
            }
        }

    }

    public static List<SceneInfo> grabSceneInfoList(string projName)
    {
        return grabProjectByName(projName).sceneList;
    }

    public static void addScene(string projName, SceneInfo newSI)
    {
        ProjectInfo temp = grabProjectByName(projName);
        temp.sceneList.Add(newSI);
        // An unknown projName makes grabProjectIntByName return -1, which is not a valid index for
        // this assignment.
        projectList[grabProjectIntByName(projName)] = temp;
    }

    public static void addScene(string projName, SceneInfo newSI, int atI)
    {
        ProjectInfo temp = grabProjectByName(projName);
        temp.sceneList.Insert(atI, newSI);
        projectList[grabProjectIntByName(projName)] = temp;
    }

    /// <summary>
    /// Removes the scene only from the list in memory. Its file disappears at the next
    /// saveAllToDisk, which rebuilds the folder.
    /// </summary>
    public static void deleteScene(string projName, SceneInfo newSI)
    {
        ProjectInfo temp = grabProjectByName(projName);
        temp.sceneList.Remove(newSI);
        projectList[grabProjectIntByName(projName)] = temp;
    }

    /// <summary>
    /// Returns a new SceneInfo when the project or the scene is not found.
    /// </summary>
    public static SceneInfo grabSceneByName(string projName, string sceneName)
    {
        ProjectInfo temp = grabProjectByName(projName);
        for (int i = 0; i < temp.sceneList.Count; i++)
        {
            if (temp.sceneList[i].title == sceneName)
            {
                return temp.sceneList[i];
            }
        }
        return new SceneInfo();
    }

    public static int grabSceneIntByName(string projName, string sceneName)
    {
        ProjectInfo temp = grabProjectByName(projName);
        for (int i = 0; i < temp.sceneList.Count; i++)
        {
            if (temp.sceneList[i].title == sceneName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Rejects an empty title, one that cannot be a file name, the project's own title, and any title
    /// already used by a scene. The path prefix is recomputed from the list position, so index 0 gets "01_".
    /// </summary>
    public static bool changeSceneTitle(string projName, string origTitle, string newTitle)
    {
        ProjectInfo temp = grabProjectByName(projName);
        if (newTitle == string.Empty || newTitle.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            return false;
        }
        if (newTitle == projName)
        {
            return false;
        }
        for (int i = 0; i < temp.sceneList.Count; i++)
        {
            if (temp.sceneList[i].title == newTitle)
            {
                return false;
            }
        }
        for (int i = 0; i < temp.sceneList.Count; i++)
        {
            if (temp.sceneList[i].title == origTitle)
            {
                SceneInfo temp2 = temp.sceneList[i];
                temp2.title = newTitle;

                // Index 9 gives "10_New" and index 11 gives "12_New".
                int count = i + 1;
                string pathStr = count + "_";
                if (count < 10)
                {
                    pathStr = "0" + count + "_";
                }
                temp2.pathName = pathStr + newTitle;
                temp.sceneList[i] = temp2;
            }
        }
        return true;
    }
    /// <summary>
    /// Every scene titled origTitle gets the new text, is reparsed and is written straight to its
    /// own file through saveSceneToDisk, without a full save.
    /// </summary>
    public static void changeSceneJSON(string projName, string origTitle, string newJSON)
    {
        ProjectInfo temp = grabProjectByName(projName);
        for (int i = 0; i < temp.sceneList.Count; i++)
        {
            if (temp.sceneList[i].title == origTitle)
            {
                SceneInfo temp2 = temp.sceneList[i];
                temp2.jsonText = newJSON;
                temp2.myJSON = JSON.Parse(newJSON);
                temp2.setFromJSON();
                saveSceneToDisk(temp, temp2);
                temp.sceneList[i] = temp2;
            }
        }

    }

    /// <summary>
    /// Stores UTC time as lastEdit in the form "yyyy-MM-ddTHH:mm:ssZ".
    /// </summary>
    public static void editedSceneNow(string projName, string sceneName)
    {
        DateTime time = System.DateTime.UtcNow;

        string DateStr = time.ToString("yyyy-MM-dd\\Z");
        string TimeStr = time.ToString("HH:mm:ss\\Z");
        string DateAndTimeStr = time.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");

        ProjectInfo temp = grabProjectByName(projName);
        for (int i = 0; i < temp.sceneList.Count; i++)
        {
            if (temp.sceneList[i].title == sceneName)
            {
                SceneInfo temp2 = temp.sceneList[i];
                temp2.lastEdit = DateAndTimeStr;
                temp.sceneList[i] = temp2;
            }
        }

    }

    /// <summary>
    /// Tries "New Project", then "New Project 1", "New Project 2" and so on, and returns the first
    /// title no project uses. With "New Project" and "New Project 1" taken, it returns "New Project
    /// 2".
    /// </summary>
    public static string getDefaultProjectName()
    {
        bool isValid = true;
        string baseName = "New Project";
        int count = 0;
        string defName = baseName;
        while (isValid)
        {
            //first assume we found an unused default name
            bool isUsed = false;

            for (int i = 0; i < projectList.Count; i++)
            {
                if (projectList[i].title == defName)
                {
                    //use is found, throw it away
                    isUsed = true;
                    break;
                }
            }
            //once we leave the loop check if it was used
            if (!isUsed)
            {
                //break from outer while loop, default name is unique
                return defName;
            }
            else
            {
                //try it plus one for the new loop
                count += 1;
                defName = baseName + " " + count;
            }
        }
        //this is never reached but needs to return something for code to compile
        return string.Empty;

    }

    /// <summary>
    /// Starts at one more than the scene count: with three scenes it tries "Scene 4", and if that
    /// is taken it tries "Scene 5".
    /// </summary>
    public static string getDefaultSceneName(string projName)
    {
        List<SceneInfo> sceneList = grabProjectByName(projName).sceneList;
        bool isValid = true;
        string baseName = "Scene";
        int count = sceneList.Count + 1;
        string defName = baseName + " " + count;
        while (isValid)
        {
            //first assume we found an unused default name
            bool isUsed = false;

            for (int i = 0; i < sceneList.Count; i++)
            {
                if (sceneList[i].title == defName)
                {
                    //use is found, throw it away
                    isUsed = true;
                    break;
                }
            }
            //once we leave the loop check if it was used
            if (!isUsed)
            {
                //break from outer while loop, default name is unique
                return defName;
            }
            else
            {
                //try it plus one for the new loop
                count += 1;
                defName = baseName + " " + count;
            }
        }
        //this is never reached but needs to return something for code to compile
        return string.Empty;
    }

    /// <summary>
    /// Word placed between the base name and the number in duplicate names.
    /// </summary>
    public static string copyBase = "copy";

    /// <summary>
    /// Strips a trailing "copy N" so copies of copies do not stack up: "Intro copy 2" gives
    /// "Intro". "Intro copy -1" and "Intro" come back unchanged, and a name of just "copy 3" gives
    /// an empty string.
    /// </summary>
    public static string getBaseName(string incomingName)
    {
        string[] nameSplit = incomingName.Split(' ');
        if (nameSplit.Length < 2)
        {
            return incomingName;
        }
        if (nameSplit[nameSplit.Length - 2] != copyBase)
        {
            return incomingName;
        }
        // A suffix that is not a number is kept: "Intro copy x" is its own base name.
        int testCheck = -1;
        if (!int.TryParse(nameSplit[nameSplit.Length - 1], out testCheck) || testCheck == (-1))
        {
            return incomingName;
        }
        string retStr = string.Empty;
        for (int i = 0; i < nameSplit.Length - 2; i++)
        {
            if (i != 0)
            {
                retStr += ' ';
            }
            retStr += nameSplit[i];
        }
        return retStr;
    }

    /// <summary>
    /// Counts from 1 on the base name: copying either "Intro" or "Intro copy 1" while "Intro copy
    /// 1" exists gives "Intro copy 2".
    /// </summary>
    public static string getDuplicateProjectName(string projName)
    {
        bool isValid = true;
        string baseName = getBaseName(projName);
        int count = 1;
        string defName = baseName + " " + copyBase + " " + count;
        while (isValid)
        {
            //first assume we found an unused default name
            bool isUsed = false;

            for (int i = 0; i < projectList.Count; i++)
            {
                if (projectList[i].title == defName)
                {
                    //use is found, throw it away
                    isUsed = true;
                    break;
                }
            }
            //once we leave the loop check if it was used
            if (!isUsed)
            {
                //break from outer while loop, default name is unique
                return defName;
            }
            else
            {
                //try it plus one for the new loop
                count += 1;
                defName = baseName + " " + copyBase + " " + count;
            }
        }
        //this is never reached but needs to return something for code to compile
        return string.Empty;
    }



    /// <summary>
    /// Works like the project version, but checks only against the scenes of projName.
    /// </summary>
    public static string getDuplicateSceneName(string projName, string sceneName)
    {

        List<SceneInfo> sceneList = grabProjectByName(projName).sceneList;
        bool isValid = true;
        string baseName = getBaseName(sceneName);
        int count = 1;
        string defName = baseName + " " + copyBase + " " + count;
        while (isValid)
        {
            //first assume we found an unused default name
            bool isUsed = false;

            for (int i = 0; i < sceneList.Count; i++)
            {
                if (sceneList[i].title == defName)
                {
                    //use is found, throw it away
                    isUsed = true;
                    break;
                }
            }
            //once we leave the loop check if it was used
            if (!isUsed)
            {
                //break from outer while loop, default name is unique
                return defName;
            }
            else
            {
                //try it plus one for the new loop
                count += 1;
                defName = baseName + " " + copyBase + " " + count;
            }
        }
        //this is never reached but needs to return something for code to compile
        return string.Empty;
    }
}
