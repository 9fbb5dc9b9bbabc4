/*
 * Tests the authoring screens and the SaveToPrefs rules behind them, checking both what the UI
 * shows and what ends up on disk under play.Projects. Garden writes a two-scene project by hand
 * and starts the host. The UI tests then click through the projects list, the project screen and
 * the variables panel, while the last three facts call SaveToPrefs directly for default names,
 * duplicate names, refused renames and the numbered folder and file layout. Folder and file names
 * carry a two-digit place prefix that is recomputed as items are added, duplicated or deleted,
 * which is why many assertions read the directory listing itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The projects list, the project screen and the project variables panel, and the rules they rest on.</summary>
public class ProjectTests
{
    /// <summary>
    /// Path prefixes of the projects list, the scene holder on the project screen and the variables
    /// panel.
    /// </summary>
    const string List = "/Canvas/Projects/", Scenes = "/Canvas/Scenes/Holder/", Vars = "/Canvas/Variables/";
    /// <summary>
    /// Intro's text is compared exactly after duplicating, copying and pasting, so those steps must
    /// keep the scene file text unchanged.
    /// </summary>
    const string Intro = "{\"background\": \"Park\", \"objects\": [], \"nodes\": {}, \"variables\": {}}";

    /// <summary>A saved project "Garden" with the scenes "Intro" (on the Park) and "End", End as its initial scene.</summary>
    static Play Garden()
    {
        var play = new Play();
        string folder = Path.Combine(play.Projects, "00_Garden");
        Directory.CreateDirectory(folder);
        // initialSceneName names End, the second scene, so Play can be seen to start from it
        // rather than from the first.
        File.WriteAllText(Path.Combine(folder, "00_Garden.json"), "{\"description\": \"\", \"lastEdit\": \"\", \"initialSceneName\": \"End\", \"globalVariables\": []}");
        File.WriteAllText(Path.Combine(folder, "01_Intro.json"), Intro);
        // End's content is the default scene file shipped in the test output's Resources folder.
        File.WriteAllText(Path.Combine(folder, "02_End.json"), File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "DefaultScene.json")));
        play.Start();
        return play;
    }

    static string Read(Play play, string file) => File.ReadAllText(Path.Combine(play.Projects, file));
    /// <summary>
    /// Sorting by name orders the folders by their two-digit prefix.
    /// </summary>
    static string[] Folders(Play play) => Directory.GetDirectories(play.Projects).Select(Path.GetFileName).OrderBy(n => n).ToArray();
    static string[] Files(Play play, string folder) => Directory.GetFiles(Path.Combine(play.Projects, folder)).Select(Path.GetFileName).OrderBy(n => n).ToArray();
    /// <summary>
    /// Keeps each title line up to a double space followed by a bracket, so anything after that
    /// does not affect the comparison of which titles sit where.
    /// </summary>
    static string Titles(string show) => string.Join("\n", show.Split('\n').Where(l => l.Contains("/Title  text")).Select(l => l.Split("  [")[0]));

    [Fact]
    public void ProjectsList_NewOpenDuplicateDeletePlayAndRestart()
    {
        using var play = Garden();
        Assert.Contains(List + "ProjectButton(Clone)/Title  text \"Garden\"", play.Show());
        // The second new project gets the suffix 1 because New Project is taken; the folders take
        // places 01 and 02 after Garden.
        play.Do("click " + List + "NewProjectButton(Clone)", "click " + List + "NewProjectButton(Clone)");
        string show = play.Show();
        Assert.Contains(List + "ProjectButton(Clone)[1]/Title  text \"New Project\"", show);
        Assert.Contains(List + "ProjectButton(Clone)[2]/Title  text \"New Project 1\"", show);
        Assert.Equal(new[] { "00_Garden", "01_New Project", "02_New Project 1" }, Folders(play));

        // The duplicate is inserted right after its source at place 1, so the later projects move
        // down one place.
        play.Do("click " + List + "ProjectButton(Clone)/Duplicate");
        Assert.Contains(List + "ProjectButton(Clone)[1]/Title  text \"Garden copy 1\"", play.Show());
        // Every scene file keeps its number and content, and the project file is renamed along
        // with its folder.
        Assert.Equal(new[] { "00_Garden copy 1.json", "01_Intro.json", "02_End.json" }, Files(play, "01_Garden copy 1"));
        Assert.Equal(Intro, Read(play, "01_Garden copy 1/01_Intro.json"));

        play.Do("click " + List + "ProjectButton(Clone)[1]/Delete");
        Assert.Contains("/Canvas/ConfirmPanel(Clone)/Question  text \"Delete \"Garden copy 1\"? This cannot be undone.\"", play.Show());
        // Declining the confirmation leaves all four folders.
        play.Do("click /Canvas/ConfirmPanel(Clone)/No");
        Assert.Equal(4, Folders(play).Length);
        // After confirming, the folders after the deleted one move back up a place.
        play.Do("click " + List + "ProjectButton(Clone)[1]/Delete", "click /Canvas/ConfirmPanel(Clone)/Yes");
        show = play.Show();
        Assert.DoesNotContain("Garden copy 1", show);
        Assert.Equal(new[] { "00_Garden", "01_New Project", "02_New Project 1" }, Folders(play));

        // A restart reads the same titles in the same slots from disk.
        play.Start();
        Assert.Equal(Titles(show), Titles(play.Show()));

        // Play starts the initial scene, or else the first one; a project without scenes stays.
        play.Do("click " + List + "ProjectButton(Clone)/Play");
        // Garden opens on End, its initial scene, not on its first.
        Assert.Equal(("ScenarioRunner", "End"), (play.Scene, GameControl.instance.sceneName));
        play.Start();
        // A project with no scenes does not start and the list stays open.
        play.Do("click " + List + "ProjectButton(Clone)[1]/Play");
        Assert.Equal("titleScreen", play.Scene);
        // With one new scene and no initial scene set, Play opens that first scene, Scene 1.
        play.Do("click " + List + "ProjectButton(Clone)[1]/Open", "click " + Scenes + "NewSceneButton(Clone)", "click /Canvas/Back",
            "click " + List + "ProjectButton(Clone)[1]/Play");
        Assert.Equal(("ScenarioRunner", "Scene 1"), (play.Scene, GameControl.instance.sceneName));
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void ProjectScreen_RenameDescribeScenesCopyPasteDeleteAndBack()
    {
        using var play = Garden();
        play.Do("click " + List + "NewProjectButton(Clone)", "click " + List + "ProjectButton(Clone)/Open");
        Assert.Equal("projectScreen", play.Scene);
        // The name of another project is refused, and both title and field go back to Garden.
        play.Do("type /Canvas/TitleInput New Project");
        string show = play.Show();
        Assert.Contains("/Canvas/Title  text \"Garden\"", show);
        Assert.Contains("/Canvas/TitleInput  field \"Garden\"", show);

        // The new scene is called Scene 3 because two exist; the duplicate of Intro goes in after
        // it, pushing End to 03 and Scene 3 to 04.
        play.Do("type /Canvas/TitleInput Park Walk", "type /Canvas/DescriptionInput A walk", "choose /Canvas/InitialScene 0",
            "click " + Scenes + "NewSceneButton(Clone)", "click " + Scenes + "SceneButton(Clone)/Duplicate");
        show = play.Show();
        Assert.Contains("/Canvas/Title  text \"Park Walk\"", show);
        Assert.Contains(Scenes + "SceneButton(Clone)[1]/Title  text \"Intro copy 1\"", show);
        Assert.Contains(Scenes + "SceneButton(Clone)[3]/Title  text \"Scene 3\"", show);
        Assert.Equal(new[] { "00_Park Walk.json", "01_Intro.json", "02_Intro copy 1.json", "03_End.json", "04_Scene 3.json" }, Files(play, "00_Park Walk"));
        Assert.Equal(Intro, Read(play, "00_Park Walk/01_Intro.json"));
        Assert.Equal(Intro, Read(play, "00_Park Walk/02_Intro copy 1.json"));
        // The initial scene is stored by title, and the choice is saved immediately.
        Assert.Contains("\"initialSceneName\": \"Intro\"", Read(play, "00_Park Walk/00_Park Walk.json"));

        // Pasting onto End replaces its content with Intro's text but keeps End's title and file
        // name; its thumbnail then shows the Park background.
        play.Do("click " + Scenes + "SceneButton(Clone)/Copy", "click " + Scenes + "SceneButton(Clone)[2]/Paste");
        Assert.Equal(Intro, Read(play, "00_Park Walk/03_End.json"));
        Assert.Contains(Scenes + "SceneButton(Clone)[2]/Thumbnail  image Park", play.Show());

        // Deleting Intro copy 1 moves End back to 02 and Scene 3 to 03.
        play.Do("click " + Scenes + "SceneButton(Clone)[1]/Delete");
        Assert.Contains("Delete \"Intro copy 1\"?", play.Show());
        play.Do("click /Canvas/ConfirmPanel(Clone)/Yes");
        Assert.Equal(new[] { "00_Park Walk.json", "01_Intro.json", "02_End.json", "03_Scene 3.json" }, Files(play, "00_Park Walk"));

        // Escape leaves for the title screen, and the description and initial scene are on disk
        // afterwards.
        play.Do("key Escape");
        Assert.Equal("titleScreen", play.Scene);
        string file = Read(play, "00_Park Walk/00_Park Walk.json");
        Assert.Contains("\"description\": \"A walk\"", file);
        Assert.Contains("\"initialSceneName\": \"Intro\"", file);
        play.Start();
        play.Do("click " + List + "ProjectButton(Clone)/Open");
        show = play.Show();
        Assert.Contains("/Canvas/DescriptionInput  field \"A walk\"", show);
        // After a restart the fields show the saved description, and the dropdown shows index 0,
        // Intro.
        Assert.Contains("/Canvas/InitialScene  dropdown 0 \"Intro\"", show);

        // Layout, script and play each open on the scene whose button was used, with the project screen's edits saved first.
        foreach (var (button, scene, initial, initialName) in new[] {
            ("Layout", "sceneCreator", 1, "End"), ("Script", "scriptor", 2, "Scene 3"), ("Play", "ScenarioRunner", 0, "Intro") })
        {
            play.Start();
            // Each round types a description equal to the button's name and opens the third scene,
            // Scene 3; the first round renames the project, and later rounds type the title it
            // already has.
            play.Do("click " + List + "ProjectButton(Clone)/Open", "type /Canvas/TitleInput Ghost Manor", "type /Canvas/DescriptionInput " + button,
                $"choose /Canvas/InitialScene {initial}", "click " + Scenes + "SceneButton(Clone)[2]/" + button);
            // The chosen screen opens with scriptorSaveName set to the scene whose button was
            // used.
            Assert.Equal((scene, "Scene 3"), (play.Scene, SceneSaveLoad.scriptorSaveName));
            file = Read(play, "00_Ghost Manor/00_Ghost Manor.json");
            // The file already holds this round's edits, so they are saved before the screen
            // changes.
            Assert.Contains($"\"description\": \"{button}\"", file);
            Assert.Contains($"\"initialSceneName\": \"{initialName}\"", file);
        }
        play.Start();
        play.Do("click " + List + "ProjectButton(Clone)/Open", "click /Canvas/Back");
        Assert.Equal("titleScreen", play.Scene);
        // Deleting from the project screen asks first, then returns to the list, leaving only New
        // Project, renumbered to 00.
        play.Do("click " + List + "ProjectButton(Clone)/Open", "click /Canvas/DeleteProject");
        Assert.Contains("Delete \"Ghost Manor\"?", play.Show());
        play.Do("click /Canvas/ConfirmPanel(Clone)/Yes");
        Assert.Equal("titleScreen", play.Scene);
        Assert.Equal(new[] { "00_New Project" }, Folders(play));
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void VariablesPanel_AddEditDeleteAreSavedAndComeBack()
    {
        using var play = Play.ProjectWithAScene();
        string line = "click " + Vars + "List/VariableLine(Clone)", editor = Vars + "Editor/";
        // Five lines are added, named var0 to var4 by default.
        play.Do(Enumerable.Repeat("click " + Vars + "List/AddVariableLine(Clone)", 5).ToArray());
        string show = play.Show();
        Assert.Contains(Vars + "List/VariableLine(Clone)  button \"var0\"", show);
        Assert.Contains(Vars + "List/VariableLine(Clone)[1]  button \"var1\"", show);

        // Each type, each kind, and a text with quotes.
        var atoms = new[] { ("score", 1, 1, "7"), ("half", 0, 0, "2.5"), ("flag", 3, 2, "True"), ("said", 2, 3, "a \"b\", c") };
        for (int i = 0; i < atoms.Length; i++)
        {
            var (name, type, kind, value) = atoms[i];
            play.Do(line + $"[{i + 1}]", "type " + editor + "Name " + name, $"choose {editor}Type {type}", $"choose {editor}Kind {kind}",
                "type " + editor + "Value " + value, "click " + editor + "Save");
        }
        string file = Read(play, "00_New Project/00_New Project.json");
        // Carriage returns are removed so the indented JSON matches whichever line endings the
        // save wrote.
        Assert.Contains("\"name\": \"score\",\n      \"type\": \"Int\",\n      \"kind\": \"Dependent\",\n      \"value\": \"7\"", file.Replace("\r", ""));

        // Deleting a line is saved to the project file at once.
        play.Do(line, "click " + editor + "Delete");
        Assert.DoesNotContain("var0", Read(play, "00_New Project/00_New Project.json"));

        play.Start();
        play.Do("click " + List + "ProjectButton(Clone)/Open");
        Assert.DoesNotContain("var0", play.Show());
        for (int i = 0; i < atoms.Length; i++)
        {
            var (name, type, kind, value) = atoms[i];
            play.Do(line + $"[{i}]");
            show = play.Show();
            Assert.Contains($"{editor}Name  field \"{name}\"", show);
            // The value with quotes and a comma comes back exactly as typed.
            Assert.Contains($"{editor}Value  field \"{value}\"", show);
            // The space after the index keeps, say, 1 from matching the start of a longer number.
            Assert.Contains($"{editor}Type  dropdown {type} ", show);
            Assert.Contains($"{editor}Kind  dropdown {kind} ", show);
        }
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void DefaultAndDuplicateNames()
    {
        using var play = new Play();
        Assert.Equal("New Project", SaveToPrefs.getDefaultProjectName());
        SaveToPrefs.createProject("New Project");
        SaveToPrefs.createProject("New Project 2");
        // The first free suffix is used: 1 is free even though 2 is taken.
        Assert.Equal("New Project 1", SaveToPrefs.getDefaultProjectName());

        // Scene names start at the count plus one and skip the taken ones.
        Assert.Equal("Scene 1", SaveToPrefs.getDefaultSceneName("New Project"));
        foreach (string title in new[] { "Intro", "Scene 5", "Intro copy 1", "Intro copy x" })
            SaveToPrefs.addScene("New Project", SaveToPrefs.createScene(title, Intro));
        // Four scenes make the start 5; Scene 5 is taken, so the answer is Scene 6.
        Assert.Equal("Scene 6", SaveToPrefs.getDefaultSceneName("New Project"));

        // Copy 1 is taken, so Intro gets copy 2; duplicating Intro copy 1 drops its copy suffix,
        // which leads to the same result.
        Assert.Equal("Intro copy 2", SaveToPrefs.getDuplicateSceneName("New Project", "Intro"));
        Assert.Equal("Intro copy 2", SaveToPrefs.getDuplicateSceneName("New Project", "Intro copy 1"));
        // A suffix that is not a number is kept as part of the base name.
        Assert.Equal("Intro copy x copy 1", SaveToPrefs.getDuplicateSceneName("New Project", "Intro copy x"));
        Assert.Equal("New Project copy 1", SaveToPrefs.getDuplicateProjectName("New Project"));
        // Park copy 4 drops its suffix to Park, and no Park copy 1 exists yet.
        Assert.Equal("Park copy 1", SaveToPrefs.getDuplicateProjectName("Park copy 4"));
    }

    [Fact]
    public void RenameTitleRules()
    {
        using var play = new Play();
        SaveToPrefs.createProject("Garden");
        SaveToPrefs.createProject("Park");
        // A rename is refused when the title is taken, unchanged or contains a slash; refusals
        // leave the list and its order as they were.
        Assert.False(SaveToPrefs.changeProjectTitle("Garden", "Park"));
        Assert.False(SaveToPrefs.changeProjectTitle("Garden", "Garden"));
        Assert.False(SaveToPrefs.changeProjectTitle("Garden", "Act 1/2"));
        Assert.Equal(new[] { "Garden", "Park" }, SaveToPrefs.projectList.Select(p => p.title));
        Assert.True(SaveToPrefs.changeProjectTitle("Garden", "Yard"));
        Assert.Equal(new[] { "Yard", "Park" }, SaveToPrefs.projectList.Select(p => p.title));

        // Scenes: no empty title, not the project's, not another scene's; the path follows the place.
        SaveToPrefs.addScene("Park", SaveToPrefs.createScene("01_Intro", Intro));
        SaveToPrefs.addScene("Park", SaveToPrefs.createScene("02_End", Intro));
        // Refused: an empty title, a slash, the project's own title and another scene's title.
        foreach (string refused in new[] { "", "Act 1/2", "Park", "Intro" })
            Assert.False(SaveToPrefs.changeSceneTitle("Park", "End", refused));
        Assert.True(SaveToPrefs.changeSceneTitle("Park", "End", "Finale"));
        // The path keeps the scene's place, 02, with the new title.
        Assert.Equal("02_Finale", SaveToPrefs.grabSceneByName("Park", "Finale").pathName);
    }

    [Fact]
    public void FolderAndFileNumbering()
    {
        using var play = new Play();
        // Eleven projects get two-digit folders from 00 to 10.
        for (int i = 0; i < 11; i++) SaveToPrefs.createProject("P_" + i);
        // The 00_ prefix is removed from each scene title, while the underscore inside the name
        // stays.
        for (int j = 0; j < 10; j++) SaveToPrefs.addScene("P_10", SaveToPrefs.createScene("00_My_Scene " + j, Intro));
        SaveToPrefs.saveAllToDisk();
        Assert.Equal(Enumerable.Range(0, 11).Select(i => i.ToString("00") + "_P_" + i), Folders(play));
        string[] files = Files(play, "10_P_10");
        // The project file always takes 00, so the ten scenes fill 01 to 10 and the last one is
        // 10_My_Scene 9.
        Assert.Equal("00_P_10.json", files[0]);
        Assert.Equal("10_My_Scene 9.json", files[10]);
        Assert.Equal("01_My_Scene 0", SaveToPrefs.projectList[10].sceneList[0].pathName);
        Assert.Equal("10_P_10", SaveToPrefs.projectList[10].pathName);

        // The save before is kept as the backup, and a restart reads the same projects in the same order.
        SaveToPrefs.saveAllToDisk();
        Assert.True(Directory.Exists(Path.Combine(play.Data, "NewProjectSystem_backup", "10_P_10")));
        // An extra folder with no project file inside is not loaded: after the restart the list
        // holds exactly the eleven projects, in their original order.
        Directory.CreateDirectory(Path.Combine(play.Projects, "BigShots"));
        play.Start();
        Assert.Equal(Enumerable.Range(0, 11).Select(i => "P_" + i), SaveToPrefs.projectList.Select(p => p.title));
        Assert.Equal(Enumerable.Range(0, 10).Select(j => "My_Scene " + j), SaveToPrefs.projectList[10].sceneList.Select(s => s.title));
    }
}
