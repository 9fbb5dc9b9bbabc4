/*
 * Runs the title scene in the test host and checks its start flow and its visuals through the
 * host's Show text dump. The first test writes a one-dialogue scene, clicks Start and follows the
 * transition into the scenario runner. The second checks the curtain fade, sprite swaps on hover,
 * and the credits panel opening and closing.
 */
using System.IO;
using Xunit;

/// <summary>The RePresent title screen (RePresentTitleScene) from the host.</summary>
public class TitleSceneTests
{
    [Fact]
    public void StartPlaysTheFirstProjectsFirstScene()
    {
        using var play = Play.ProjectWithAScene();
        // Start node 0 leads to dialogue 1, so playing the scene should show its text at once.
        File.WriteAllText(Path.Combine(play.Projects, "00_New Project", "01_Scene 1.json"), "{\"background\": \"\", \"objects\": [], \"variables\": {}, \"nodes\": {"
            + "\"0\": {\"$type\": \"ActionStateNode, Assembly-CSharp\", \"index\": 0, \"next\": 1, \"done\": true, \"type\": \"action\", \"pList\": []},"
            + "\"1\": {\"$type\": \"DialogStateNode, Assembly-CSharp\", \"index\": 1, \"content\": \"Welcome back\", \"owner\": \"None\"}}}");
        play.Start("RePresentTitle");
        play.Do("frames 40", "click /Canvas/Start");
        var control = GameControl.instance;
        // Right after the click the transition panel is up while the title scene is still loaded.
        // After 40 more frames the runner is loaded and the panel is hidden.
        Assert.True(control.transition.panel.activeSelf);
        Assert.Equal("RePresentTitle", play.Scene);
        play.Do("frames 40");
        string show = play.Show();
        Assert.Equal("ScenarioRunner", play.Scene);
        Assert.Contains("/DC/DialogBox/Dialog  text \"Welcome back\"", show);
        Assert.False(control.transition.panel.activeSelf);
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void CurtainFadesHoverSwapsSpritesAndCreditsOpenAndClose()
    {
        using var play = new Play("RePresentTitle");
        Assert.Contains("/Canvas/Curtain  image - alpha 0.97", play.Show());
        play.Do("frames 40", "mouse 640 300");
        string show = play.Show();
        // The trailing space keeps "alpha 0" from matching a partly faded value such as 0.5.
        Assert.Contains("/Canvas/Curtain  image - alpha 0 ", show);
        Assert.Contains("/Canvas/Start  image startHover", show);
        play.Do("mouse 640 220");
        show = play.Show();
        // The trailing space keeps "start" from matching startHover.
        Assert.Contains("/Canvas/Start  image start ", show);
        Assert.Contains("/Canvas/Credits  image creditsHover", show);

        play.Do("click /Canvas/Credits", "frames 20");
        show = play.Show();
        Assert.DoesNotContain("/Canvas/CreditsPanel  image", show);
        Assert.Contains("/Canvas/CreditsPanel/Names  text \"Credits\"", show);
        play.Do("click /Canvas/CreditsPanel", "frames 20");
        Assert.Contains("/Canvas/CreditsPanel  image - fill 0 ", play.Show());
        Assert.Empty(play.Host.Errors);
    }
}
