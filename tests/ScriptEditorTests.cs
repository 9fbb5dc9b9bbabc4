/*
 * Drives the script editor through the test host's scripted input (mouse moves, presses, drags,
 * typing, keys, frame waits) and checks both the live sticker objects and the nodes JSON that Save
 * writes to the scene file. The helpers either start from an empty scene or overwrite the scene
 * file with hand-written nodes before the host starts, so a test can begin from a known graph.
 * Stickers are addressed by hierarchy path under S. Assertions read back through StickerManager,
 * through the count of finished LineControl lines, and through the parsed nodes object.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The script editor (scriptor): stickers made, edited, linked, deleted, saved and loaded again.</summary>
public class ScriptEditorTests
{
    /// <summary>
    /// Path prefix of every sticker. The sticker's own name follows it: the kind alone for a new
    /// sticker, or kind and name for a named loaded dialogue, as in "Dialogue: A".
    /// </summary>
    const string S = "/Canvas/Board/Moving/Stickers/";

    /// <summary>A double click on the board at (x, y), then a click on the popup's button for kind once it has grown.</summary>
    static string[] Pop(float x, float y, string kind) =>
        new[] { $"mouse {x} {y}", "press", "release", "press", "release", "frames 70", "click /Canvas/Popup/" + kind };

    /// <summary>
    /// Takes the first project folder and the first file in it ending in "_Scene 1.json". Indexing
    /// throws if either is missing, so the project must already exist on disk.
    /// </summary>
    static string SceneFile(Play play) => Directory.GetFiles(Directory.GetDirectories(play.Projects)[0], "*_Scene 1.json")[0];

    /// <summary>
    /// Re-reads the file on every call, so it sees only what the last Save wrote.
    /// </summary>
    static JObject Nodes(Play play) => (JObject)JObject.Parse(File.ReadAllText(SceneFile(play)))["nodes"];

    /// <summary>Opens the script of a scene whose file holds these nodes (world positions: x in ±8, y in ±5).</summary>
    static Play Open(string nodes)
    {
        var play = Play.ProjectWithAScene();
        // The file is overwritten before Start so the host loads these nodes instead of the blank
        // scene. Every single quote becomes a double quote, so node text written here cannot
        // contain an apostrophe.
        File.WriteAllText(SceneFile(play), "{\"background\": \"\", \"objects\": [], \"nodes\": " + nodes.Replace('\'', '"') + ", \"variables\": {}}");
        play.Start();
        play.Do("click /Canvas/Projects/ProjectButton(Clone)/Open", "click /Canvas/Scenes/Holder/SceneButton(Clone)/Script");
        return play;
    }

    /// <summary>Opens a script of a choice sticker (index 2, with these fields) and the dialogues D (3) and E (4).</summary>
    static Play OpenChoice(string choiceFields) => Open("{'0': {'$type': 'ActionStateNode, Assembly-CSharp', 'done': true, 'index': 0, 'next': -1, 'posY': -3.5}," +
        "'2': {'$type': 'ChoiceStateNode, Assembly-CSharp', " + choiceFields + "'index': 2, 'posX': -6, 'posY': 3}," +
        "'3': {'$type': 'DialogStateNode, Assembly-CSharp', 'name': 'D', 'index': 3, 'posX': 0, 'posY': 2}," +
        "'4': {'$type': 'DialogStateNode, Assembly-CSharp', 'name': 'E', 'index': 4, 'posX': 3, 'posY': -2}}");

    /// <summary>
    /// Single throws unless exactly one sticker carries the index, so every lookup also checks that
    /// indices stay unique.
    /// </summary>
    static StateNode Node(int index) => StickerManager.instance.stickers.Single(s => s.myStateNode.index == index).myStateNode;

    /// <summary>
    /// Counts only lines that have an end, that is, finished links; a line whose to is null is not
    /// counted.
    /// </summary>
    static int Links() => Object.FindObjectsOfType<LineControl>().Count(l => l.to != null);

    static void DropOnEmpty(Play play, string node, float x, float y, string kind)
    {
        // Presses at the node's on-screen centre, drags to the empty board point (x, y) and
        // releases. The popup then makes a sticker of the given kind already linked from that
        // node, as the first test shows when option Yes points at the new If.
        var at = EngineHost.ScreenCenter(play.Host.Find(node));
        play.Do($"mouse {at.x} {at.y}", "press", $"mouse {x} {y}", "release", "frames 70", "click /Canvas/Popup/" + kind);
    }

    /// <summary>
    /// Builds Start → Dialogue → Choice, with option Yes feeding a new If whose TRUE goes back to
    /// Dialogue and FALSE to Choice. The test then saves, reloads and saves again.
    /// </summary>
    [Fact]
    public void BuildLinkSaveAndReopenAGraph()
    {
        using var play = Play.ProjectWithAScene();
        play.Do("click /Canvas/Scenes/Holder/SceneButton(Clone)/Script");
        play.Do(Pop(150, 400, "Dialogue"));
        play.Do(Pop(150, 100, "Choice"));
        // Two clicks on the choice's Button make two options, whose fields are
        // InputField(Clone)[2] and [3].
        play.Do("type " + S + "Dialogue/Content/InputField(Clone) Hello",
            "click " + S + "Choice/Content/Button(Clone)", "click " + S + "Choice/Content/Button(Clone)",
            "type " + S + "Choice/Content/InputField(Clone)[2] Yes", "type " + S + "Choice/Content/InputField(Clone)[3] No",
            "drag " + S + "Start/OutputNode " + S + "Dialogue", "drag " + S + "Dialogue/OutputNode " + S + "Choice");
        DropOnEmpty(play, S + "Choice/Content/InputField(Clone)[2]/StringNode(Clone)", 700, 200, "If");
        // In the If sticker, Text(Clone)[2] holds the TRUE output and Text(Clone)[4] the FALSE
        // one, matching next and nextF below.
        play.Do("type " + S + "If/Then/Content/InputField(Clone) {x} > 1", "drag " + S + "If/Then/Content/Text(Clone)[2]/StringNode(Clone) " + S + "Dialogue",
            "drag " + S + "If/Then/Content/Text(Clone)[4]/StringNode(Clone) " + S + "Choice", "click /Canvas/Toolbar/Save");

        var nodes = Nodes(play);
        // Saved nodes are keyed by index, and the new stickers' keys are not known in advance, so
        // each is found by its type.
        var dialogue = nodes.Properties().Single(p => (string)p.Value["type"] == "dialogue").Value;
        var choice = nodes.Properties().Single(p => (string)p.Value["type"] == "choice").Value;
        var test = nodes.Properties().Single(p => (string)p.Value["type"] == "if").Value;
        Assert.Equal((int)dialogue["index"], (int)nodes["0"]["next"]);
        Assert.Equal("Hello", (string)dialogue["content"]);
        Assert.Equal((int)choice["index"], (int)dialogue["next"]);
        Assert.Equal(new[] { "Yes", "No" }, choice["choices"].Select(c => (string)c["content"]));
        // Only Yes is linked; the unlinked No keeps -1.
        Assert.Equal(new[] { (int)test["index"], -1 }, choice["choices"].Select(c => (int)c["index"]));
        Assert.Equal("{x} > 1", (string)test["sym"]);
        Assert.Equal(((int)dialogue["index"], (int)choice["index"]), ((int)test["next"], (int)test["nextF"]));

        play.Start();
        play.Do("click /Canvas/Projects/ProjectButton(Clone)/Open", "click /Canvas/Scenes/Holder/SceneButton(Clone)/Script");
        string show = play.Show();
        Assert.Contains(S + "Dialogue/Content/InputField(Clone)  field \"Hello\"", show);
        Assert.Contains(S + "Choice/Content/InputField(Clone)[3]  field \"No\"", show);
        Assert.Contains(S + "If/Then/Content/InputField(Clone)  field \"{x} > 1\"", show);
        // Five lines: Start→Dialogue, Dialogue→Choice, Yes→If, If TRUE→Dialogue and If
        // FALSE→Choice.
        Assert.Equal(5, Links());
        play.Do("click /Canvas/Toolbar/Save");
        // Identical JSON text after a reload shows that loading and saving round-trip without
        // drift.
        Assert.Equal(nodes.ToString(), Nodes(play).ToString());
        // A test passes only if the host logged no errors along the way.
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void AnOutputHoldsOneLinkAndLinksGoWithTheirSticker()
    {
        using var play = Open("{'0': {'$type': 'ActionStateNode, Assembly-CSharp', 'done': true, 'index': 0, 'next': -1, 'posY': -3.5}," +
            "'2': {'$type': 'DialogStateNode, Assembly-CSharp', 'name': 'A', 'index': 2, 'posX': -6, 'posY': 2}," +
            "'3': {'$type': 'DialogStateNode, Assembly-CSharp', 'name': 'B', 'index': 3, 'posX': -6, 'posY': -2.5}," +
            "'4': {'$type': 'IfStateNode, Assembly-CSharp', 'index': 4, 'posX': -1, 'posY': 2}}");
        string a = S + "Dialogue: A", b = S + "Dialogue: B", test = S + "If/Then";
        string isTrue = test + "/Content/Text(Clone)[2]/StringNode(Clone)", isFalse = test + "/Content/Text(Clone)[4]/StringNode(Clone)";
        play.Do($"drag {S}Start/OutputNode {a}", $"drag {S}Start/OutputNode {b}", $"drag {b}/OutputNode {test}",
            $"drag {isTrue} {a}", $"drag {isFalse} {b}");
        // Start was dragged to A and then to B; it keeps only the latest link, index 3.
        Assert.Equal(3, Node(0).next);
        Assert.Equal((2, 3), (Node(4).next, ((IfStateNode)Node(4)).nextF));
        // Start→B, B→If, TRUE→A, FALSE→B.
        Assert.Equal(4, Links());

        // Dropped back on its own sticker, the FALSE output lets go; TRUE keeps its link.
        play.Do($"drag {isFalse} {test}");
        Assert.Equal((2, -1), (Node(4).next, ((IfStateNode)Node(4)).nextF));
        Assert.Equal(3, Links());

        // Dropped on Start, which takes no input, A's output links nowhere.
        play.Do($"drag {a}/OutputNode {S}Start");
        // A had no link before, so the line count stays at 3.
        Assert.Equal((-1, 3), (Node(2).next, Links()));

        // Delete removes the selected sticker with its lines, but not the Start card nor while typing.
        play.Do($"click {test}", "key Delete", $"click {S}Start", "key Delete", $"type {a}/Content/InputField(Clone) Hi", "key Delete", "click /Canvas/Toolbar/Save");
        var nodes = Nodes(play);
        // Deleting the If leaves nodes 0, 2 and 3, and Start survives its own Delete.
        Assert.Equal(new[] { "0", "2", "3" }, nodes.Properties().Select(p => p.Name).OrderBy(n => n));
        // B's link into the deleted If is cleared to -1.
        Assert.Equal(-1, (int)nodes["3"]["next"]);
        // The Delete pressed while typing neither removed A nor changed its text.
        Assert.Equal("Hi", (string)nodes["2"]["content"]);
        // Only Start→B is left, since the If took B→If and TRUE→A with it.
        Assert.Equal(1, Links());
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void ChoiceOptionsKeepOneChoicePerLineThroughDeletes()
    {
        using var play = OpenChoice("");
        string c = S + "Choice/Content/";
        play.Do($"click {c}Button(Clone)", $"click {c}Button(Clone)", $"click {c}Button(Clone)");
        // Each Button click adds one choice to the node.
        Assert.Equal(3, ((ChoiceStateNode)Node(2)).choices.Count);
        play.Do($"type {c}InputField(Clone)[2] one", $"type {c}InputField(Clone)[3] two", $"type {c}InputField(Clone)[4] three",
            $"click {c}Toggle(Clone)[2]", $"drag {c}InputField(Clone)[4]/StringNode(Clone) {S}Dialogue: D");

        // Deleting option 1 renumbers the others; each remaining line still drives its own choice.
        play.Do($"click {c}Text(Clone)[4]/DeleteNode(Clone)");
        string show = play.Show();
        // After the delete the labels renumber, so Text(Clone)[4] now reads Option 1 and no Option
        // 3 remains.
        Assert.Contains(c + "Text(Clone)[4]  text \"Option 1:\"", show);
        Assert.Contains(c + "Text(Clone)[5]  text \"Option 2:\"", show);
        Assert.DoesNotContain("Option 3:", show);
        // The line that was InputField(Clone)[4], option three linked to D, is now [3]. Dragging
        // it to E replaces D, because an output holds one link.
        play.Do($"drag {c}InputField(Clone)[3]/StringNode(Clone) {S}Dialogue: E", "click /Canvas/Toolbar/Save");
        var choices = Nodes(play)["2"]["choices"];
        Assert.Equal(new[] { "two", "three" }, choices.Select(x => (string)x["content"]));
        // two was never linked (-1); three now points at E, index 4.
        Assert.Equal(new[] { -1, 4 }, choices.Select(x => (int)x["index"]));
        // The once flags stay with their own options after the delete: two is true, three false.
        Assert.Equal(new[] { true, false }, choices.Select(x => (bool)x["once"]));
        // One line, three→E; D lost its link when three moved.
        Assert.Equal(1, Links());
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void ALinkedChoiceSwitchesBetweenChoicesAndOpenResponse()
    {
        // Starts as an open response whose next, 3, already links it to D.
        using var play = OpenChoice("'openResponseHuh': true, 'next': 3, ");
        string c = S + "Choice/Content/";
        var choice = (ChoiceStateNode)Node(2);
        Assert.Equal(1, Links());

        // Open Response to Choices: with no option to keep it, the open response's link goes.
        play.Do($"choose {c}Dropdown(Clone) 0");
        Assert.Contains(c + "Button(Clone)", play.Show());
        Assert.DoesNotContain(c + "InputField(Clone)  field", play.Show());
        // Open response is off, next is cleared and no lines are left.
        Assert.Equal((false, -1, 0), (choice.openResponseHuh, choice.next, Links()));

        // Choices to Open Response: output 0 keeps its link, now the open response's; the others go.
        play.Do($"click {c}Button(Clone)", $"click {c}Button(Clone)",
            $"drag {c}InputField(Clone)[2]/StringNode(Clone) {S}Dialogue: D", $"drag {c}InputField(Clone)[3]/StringNode(Clone) {S}Dialogue: E",
            $"choose {c}Dropdown(Clone) 1", "click /Canvas/Toolbar/Save");
        var node = Nodes(play)["2"];
        // Option 0 was linked to D (3), so the open response takes next 3. Option 1's link to E is
        // dropped, which leaves one line.
        Assert.Equal((true, 3, 1), ((bool)node["openResponseHuh"], (int)node["next"], Links()));
        // Both choices are kept, but unlinked.
        Assert.Equal(new[] { -1, -1 }, node["choices"].Select(x => (int)x["index"]));
        Assert.DoesNotContain(c + "Button(Clone)", play.Show());
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void StickersMadeAfterALoadTakeNewIndices()
    {
        // The loaded indices are 2 and 3, with Start pointing at 3.
        using var play = Open("{'0': {'$type': 'ActionStateNode, Assembly-CSharp', 'done': true, 'index': 0, 'next': 3, 'posY': -3.5}," +
            "'2': {'$type': 'DialogStateNode, Assembly-CSharp', 'content': 'two', 'index': 2, 'posX': -6, 'posY': 2}," +
            "'3': {'$type': 'DialogStateNode, Assembly-CSharp', 'content': 'three', 'index': 3, 'posX': -6, 'posY': -2}}");
        play.Do(Pop(700, 600, "End"));
        play.Do("click /Canvas/Toolbar/Save");
        var nodes = Nodes(play);
        Assert.Equal(4, nodes.Count);
        Assert.Equal("two", (string)nodes["2"]["content"]);
        Assert.Equal("three", (string)nodes["3"]["content"]);
        // The new End must take an index above the loaded ones. Reusing 2 or 3 would replace a
        // loaded node and leave fewer than four keys.
        Assert.True((int)nodes.Properties().Single(p => (string)p.Value["type"] == "end").Value["index"] > 3);
        Assert.Empty(play.Host.Errors);
    }
}
