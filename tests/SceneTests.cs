using System.IO;
using Xunit;

/// <summary>Each scene the scripts load opens from the host on a fresh data folder and shows its parts.</summary>
public class SceneTests
{
    /// <summary>A new project with one new scene, on the project screen.</summary>
    public static Play ProjectWithAScene()
    {
        var play = new Play();
        play.Do("click /Canvas/Projects/NewProjectButton(Clone)", "click /Canvas/Projects/ProjectButton(Clone)/Open",
            "click /Canvas/Scenes/Holder/NewSceneButton(Clone)");
        return play;
    }

    [Fact]
    public void TitleScreenListsTheProjectsOnDisk()
    {
        using var play = new Play();
        string folder = Path.Combine(play.Projects, "00_Garden");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "00_Garden.json"), "{\"description\": \"\", \"lastEdit\": \"2026-01-02 10:00:00\", \"initialSceneName\": \"\", \"globalVariables\": []}");
        play.Start();
        string show = play.Show();
        Assert.Contains("/Canvas/Projects/ProjectButton(Clone)/Title  text \"Garden\"", show);
        Assert.Contains("/Canvas/Projects/NewProjectButton(Clone)  button \"+ New Project\"", show);
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void ProjectScreenShowsTheProject()
    {
        using var play = ProjectWithAScene();
        string show = play.Show();
        Assert.Equal("projectScreen", play.Scene);
        Assert.Contains("/Canvas/Title  text \"New Project\"", show);
        Assert.Contains("/Canvas/Scenes/Holder/SceneButton(Clone)/Title  text \"Scene 1\"", show);
        Assert.Contains("/Canvas/Variables/List/AddVariableLine(Clone)  button \"+ Add Variable\"", show);
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void SceneCreatorShowsTheCatalogueAndLayers()
    {
        using var play = ProjectWithAScene();
        play.Do("click /Canvas/Scenes/Holder/SceneButton(Clone)/Layout");
        string show = play.Show();
        Assert.Equal("sceneCreator", play.Scene);
        Assert.Contains("/Canvas/ObjectPanel/ObjectButton(Clone)/Park", show);
        Assert.Contains("/Canvas/Layers/ToFront  button \"To Front\"", show);
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void ScriptEditorShowsTheStartCard()
    {
        using var play = ProjectWithAScene();
        play.Do("click /Canvas/Scenes/Holder/SceneButton(Clone)/Script");
        string show = play.Show();
        Assert.Equal("scriptor", play.Scene);
        Assert.Contains("/Canvas/Board/Moving/Stickers/Start/TopBar/Title  text \"Start\"", show);
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void RunnerShowsTheDialogueBox()
    {
        using var play = ProjectWithAScene();
        play.Do("click /Canvas/Scenes/Holder/SceneButton(Clone)/Play");
        string show = play.Show();
        Assert.Equal("ScenarioRunner", play.Scene);
        Assert.Contains("/DC/DialogBox/Next  button \"Next\"", show);
        Assert.Contains("/Canvas/Authoring/Restart  button \"Restart\"", show);
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void RePresentTitleShowsStartAndCredits()
    {
        using var play = new Play("RePresentTitle");
        string show = play.Show();
        Assert.Contains("/Canvas/Start  image start", show);
        Assert.Contains("/Canvas/Credits  image credits", show);
        Assert.Empty(play.Host.Errors);
    }
}
