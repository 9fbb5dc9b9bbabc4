/*
 * Drives whole plays through the runner. Each test writes a project folder to disk, restarts the
 * host on the projects list, sends it click, type, choose and frame commands, and reads the
 * results back from the text dump that play.Show returns. Scene files are written as single-quoted
 * JSON templates, and Project turns every apostrophe into a double quote, so no value in them may
 * contain an apostrophe. One test binds a local study server to a free port and waits for the
 * upload sent when a play ends. Another reads the analytics record in GameControl.instance across
 * restarts, and the last follows variable types across scenes and a restart.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Playing scenes in the runner, and the study upload at the end of a play.</summary>
public class PlayTests
{
    /// <summary>
    /// Node 0 is an action already marked done that leads to node 1, so every scene built by Scene
    /// begins its script at node 1.
    /// </summary>
    const string Start = "'0': {'$type': 'ActionStateNode, Assembly-CSharp', 'next': 1, 'done': true}";

    // One script node of the scene file (see SceneStates): index, kind, next, the kind's own fields.
    static string Node(int i, string kind, int next, string fields) =>
        $"'{i}': {{'$type': '{kind}StateNode, Assembly-CSharp', 'index': {i}, 'next': {next}, {fields}}}";

    /// <summary>
    /// Node keys are the indices as text; the play follows each node's next value, not the order
    /// listed, as the out-of-order list in the first test shows.
    /// </summary>
    static string Scene(string background, string objects, params string[] nodes) =>
        $"{{'background': '{background}', 'objects': [{objects}], 'variables': {{}}, 'nodes': {{{Start}, {string.Join(", ", nodes)}}}}}";

    /// <summary>
    /// Every variable written here has the kind Independent, and its value is stored as text
    /// whatever its type.
    /// </summary>
    static string Var(string name, string type, string value) =>
        $"{{'name': '{name}', 'type': '{type}', 'kind': 'Independent', 'value': '{value}'}}";

    /// <summary>Writes a project as SaveToPrefs lays it out, then starts the host again on the projects list.</summary>
    static void Project(Play play, string title, string variables, params (string title, string json)[] scenes)
    {
        // Names mirror the numbered layout: the project folder and its file take 00, and scene i
        // takes i + 1 in two digits, so the second scene is written as 02_Two.json.
        string folder = Path.Combine(play.Projects, "00_" + title);
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "00_" + title + ".json"),
            $"{{'description': '', 'lastEdit': '2026-01-02 10:00:00', 'initialSceneName': '', 'globalVariables': [{variables}]}}".Replace('\'', '"'));
        for (int i = 0; i < scenes.Length; i++)
            File.WriteAllText(Path.Combine(folder, $"{i + 1:00}_{scenes[i].title}.json"), scenes[i].json.Replace('\'', '"'));
        // Start runs after all files are written, so the host reads the new project when it loads.
        play.Start();
    }

    /// <summary>The path of the shown choice button with this text (choices are shown shuffled).</summary>
    static string Choice(Play play, string text) =>
        play.Show().Split('\n').First(l => l.Contains("  button \"" + text + "\"")).Split("  ")[0];

    [Fact]
    public void PlaysAScriptIntoTheNextSceneFromTheProjectsList()
    {
        using var play = new Play();
        Project(play, "Story", Var("name", "String", "Ada") + ", " + Var("score", "Int", "0"),
            ("One", Scene("Park", "{'resource': 'Sam', 'name': 'Sam', 'refrenceName': 'Sam', 'x': 1, 'y': 0, 'order': 0}",
                Node(1, "Dialog", 2, "'owner': 'Sam', 'content': 'Hello {name}'"),
                Node(2, "Choice", -1, "'choices': [{'index': 7, 'content': 'Win'}, {'index': 1, 'content': 'Again', 'once': true}, {'index': 4, 'content': 'Lose'}]"),
                Node(7, "Action", 8, "'actionTarget': 'Sam', 'actionName': 'Move', 'pList': ['3', '{score}']"),
                Node(8, "Choice", 3, "'openResponseHuh': true, 'variableToChange': 'name'"),
                Node(3, "Variable", 4, "'owner': 'score', 'newValue': '{score} + 5'"),
                Node(4, "If", 5, "'sym': '{score} > 3', 'nextF': 6"),
                Node(5, "End", -1, "'nextScript': 'Two', 'transitionText': 'Later that day'"),
                Node(6, "Dialog", -1, "'owner': 'Sam', 'content': 'Too bad'"))),
            ("Two", Scene("Kitchen", "",
                Node(1, "Dialog", 2, "'owner': 'None', 'content': '{name} scored {score}'"),
                Node(2, "End", -1, "'nextScript': 'None'"))));

        // Five frames give the runner time to pass the start node and show the first dialog.
        play.Do("click /Canvas/Projects/ProjectButton(Clone)/Play", "frames 5");
        string show = play.Show();
        Assert.Contains("/DC/DialogBox/Speaker  text \"Sam\"", show);
        Assert.Contains("/DC/DialogBox/Dialog  text \"Hello Ada\"", show);
        Assert.Matches("/Scene/Background  (Images/)?Park", show); // the art may still be loading
        // The object keeps the position from the scene file, x 1 and y 0.
        Assert.Matches(@"/SceneControl/Objects/Sam  \S+  at \(1, 0, 0\)", show);

        // The once-only option loops back to the choice once, then is gone.
        play.Do("click /DC/DialogBox/Next", "frames 2");
        // At the choice node the Next button is gone and the options are shown instead.
        Assert.DoesNotContain("/DC/DialogBox/Next", play.Show());
        // Again leads back to node 1, so the opening dialog shows again with the variable's
        // initial value.
        play.Do("click " + Choice(play, "Again"), "frames 5");
        Assert.Contains("/DC/DialogBox/Dialog  text \"Hello Ada\"", play.Show());
        play.Do("click /DC/DialogBox/Next", "frames 2");
        // The once-only option is not offered on the second visit.
        Assert.DoesNotContain("\"Again\"", play.Show());

        // The action moves Sam; the open response's answer goes into name.
        play.Do("click " + Choice(play, "Win"), "frames 40");
        Assert.Matches(@"/SceneControl/Objects/Sam  \S+  at \(3, 0, 0\)", play.Show());
        // Node 8 stores the typed answer in name, node 3 raises score from 0 to 5, and the If test
        // 5 > 3 holds, so node 5 ends the scene with its transition text.
        play.Do("type /DC/DialogBox/OpenResponse Bea", "click /DC/DialogBox/Next", "frames 5");
        show = play.Show();
        Assert.Contains("/GameControl/TransitionCanvas/Transition/Message  text \"Later that day\"", show);
        Assert.Matches("/Scene/Background  (Images/)?Kitchen", show);
        // The first scene's object is gone once the next scene loads, and the false branch's
        // dialog was never reached.
        Assert.DoesNotContain("/SceneControl/Objects/Sam", show);
        Assert.DoesNotContain("Too bad", show);

        // After the transition, the new scene's dialog substitutes the carried-over values: the
        // typed answer and 5.
        play.Do("frames 200");
        Assert.Contains("/DC/DialogBox/Dialog  text \"Bea scored 5\"", play.Show());
        play.Do("click /DC/DialogBox/Next", "frames 3");
        show = play.Show();
        // After the last End with nextScript None, Next stays shown but switched off and the
        // dialog line is gone.
        Assert.Contains("/DC/DialogBox/Next  button \"Next\" (off)", show);
        Assert.DoesNotContain("/DC/DialogBox/Dialog", show);
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void EndOfPlayUploadsTheChoicesToTheStudyServer()
    {
        // Binding port 0 lets the system pick a free port; the probe stops again so the study
        // server can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The play is told to send its study upload to the local server on that port.
        using var play = new Play(studyUrl: $"http://127.0.0.1:{port}/secphp/json_to_server.php?user=u&pass=p");
        string received = Path.Combine(play.Data, "study");
        // The server writes what it receives under the Data folder; the test expects the upload in
        // a studyproject folder below it.
        using var server = StudyServer.Start(port, received);
        Project(play, "Study", "",
            ("Ask", Scene("", "",
                Node(1, "Dialog", 2, "'owner': 'Sam', 'content': 'Ready?'"),
                Node(2, "Choice", -1, "'choices': [{'index': 3, 'content': 'Yes'}, {'index': 3, 'content': 'No'}]"),
                Node(3, "End", -1, "'nextScript': 'None'"))));
        // This time the project is opened and the scene started from the project screen rather
        // than with the list's Play.
        play.Do("click /Canvas/Projects/ProjectButton(Clone)/Open", "click /Canvas/Scenes/Holder/SceneButton(Clone)/Play",
            "frames 5", "click /DC/DialogBox/Next", "frames 2");
        // Picking an option leads to the End with nextScript None, which ends the play and sends
        // the upload.
        play.Do("click " + Choice(play, "No"), "frames 3");

        string folder = Path.Combine(received, "studyproject");
        var clock = Stopwatch.StartNew();
        // Until the server has written the file (its text comes in one write).
        while (!(Directory.Exists(folder) && Directory.GetFiles(folder).Any(f => new FileInfo(f).Length > 0)) && clock.ElapsedMilliseconds < 10000)
        {
            play.Host.Frames(1);
            Thread.Sleep(10);
        }
        string file = Assert.Single(Directory.GetFiles(folder));
        // The file name begins with the scene's title followed by a space and two underscores.
        Assert.StartsWith("Ask __", Path.GetFileName(file));
        var data = JObject.Parse(File.ReadAllText(file));
        Assert.Equal("Ask", (string)data["scripts"][0]["script"]);
        var choice = data["scripts"][0]["choicesMade"][0];
        // No is second in the authored list, so its index is 1 whatever order the buttons were
        // shown in.
        Assert.Equal(("Ready?", "No", 1), ((string)choice["prompt"], (string)choice["choice"], (int)choice["index"]));
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void EachPickIsRecordedWithItsPlaceInTheUnshuffledList()
    {
        using var play = new Play();
        Project(play, "Pick", "",
            ("Pick", Scene("", "",
                Node(1, "Dialog", 2, "'owner': 'Sam', 'content': 'Which?'"),
                Node(2, "Choice", -1, "'choices': [{'index': 3, 'content': 'A'}, {'index': 3, 'content': 'B'}, {'index': 3, 'content': 'C'}]"),
                Node(3, "End", -1, "'nextScript': 'None'"))));
        play.Do("click /Canvas/Projects/ProjectButton(Clone)/Play");
        // The shown order changes from play to play; the first shown option is picked each time.
        var expected = new List<int>();
        // Six rounds give the shuffle several chances to show a different first option.
        for (int i = 0; i < 6; i++)
        {
            // Each round shows the dialog, passes Next to reach the choice, then reads the first
            // choice button in the dump.
            play.Do("frames 5", "click /DC/DialogBox/Next", "frames 2");
            string first = play.Show().Split('\n').First(l => l.StartsWith("/DC/DialogBox/Choices/ChoiceButton(Clone) "));
            // The label is the text between the line's first pair of double quotes; its place in
            // ABC gives the authored index, A 0, B 1, C 2.
            expected.Add("ABC".IndexOf(first.Split('"')[1]));
            // A path without an index clicks the first shown button; Restart then starts the next
            // play.
            play.Do("click /DC/DialogBox/Choices/ChoiceButton(Clone)", "frames 2", "click /Canvas/Authoring/Restart");
        }
        // Each restarted play adds one script entry to the analytics record, which outlives the
        // restarts.
        var plays = GameControl.instance.analyticsData.scripts;
        Assert.Equal(6, plays.Count);
        Assert.All(plays, p => Assert.Equal("Pick", p.script));
        var made = plays.SelectMany(p => p.choicesMade).ToList();
        Assert.Equal(expected, made.Select(c => c.index));
        Assert.Equal(expected.Select(i => "ABC"[i].ToString()), made.Select(c => c.choice));
        // Each pick's times are positive and its start comes before its end.
        Assert.All(made, c => Assert.True(c.prompt == "Which?" && c.startTime > 0 && c.startTime < c.endTime));
    }

    [Fact]
    public void VariablesCarryOverWithTheirTypesAndARestartStartsFromTheInitialValues()
    {
        using var play = new Play();
        Project(play, "Carry", Var("s", "String", "Ada") + ", " + Var("f", "Float", "1.5") + ", " + Var("b", "Boolean", "true"),
            ("A", Scene("", "",
                Node(1, "Variable", 2, "'owner': 's', 'newValue': 'Bo'"),
                Node(2, "Variable", 3, "'owner': 'f', 'newValue': '{f} * 3'"),
                Node(3, "Variable", 4, "'owner': 'b', 'newValue': '{f} < 2'"),
                Node(4, "End", -1, "'nextScript': 'B', 'transitionText': ''"))),
            ("B", Scene("", "", Node(1, "Dialog", -1, "'owner': 'None', 'content': '{s} {f} {b}'"))));
        // f becomes 1.5 × 3 = 4.5, so the test {f} < 2 gives b false, while s takes the literal
        // Bo; all three carry into scene B.
        play.Do("click /Canvas/Projects/ProjectButton(Clone)/Play", "frames 20");
        // The boolean prints capitalised as False.
        Assert.Contains("/DC/DialogBox/Dialog  text \"Bo 4.5 False\"", play.Show());
        // Each variable keeps its declared type after being assigned.
        Assert.Equal((VarType.String, VarType.Float, VarType.Boolean),
            (VariableControl.getVariableType("s"), VariableControl.getVariableType("f"), VariableControl.getVariableType("b")));

        // Restart replays the current scene, B, with the project's initial values; rerunning A
        // would have shown the changed values again.
        play.Do("click /Canvas/Authoring/Restart", "frames 10");
        Assert.Contains("/DC/DialogBox/Dialog  text \"Ada 1.5 True\"", play.Show());
        Assert.Empty(play.Host.Errors);
    }
}
