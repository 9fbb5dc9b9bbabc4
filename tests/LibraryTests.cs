/*
 * Exercises library calls directly, without clicking through the UI. Each state node kind is
 * round-tripped through its toDict/fromDict dictionary form. StateFactory's mapping from sticker
 * names, its running index and its sticker cloning are checked. The three vector JSON converters
 * are compared against exact output text, and ObjectListSimu and ResourceLibrary are queried after
 * their objects are set up. Tests that touch scene objects, the shared factory counter or
 * GameControl first open a Play held by a using declaration, so it is disposed when the test ends.
 */
using System.Collections.Generic;
using System.Linq;
using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The library calls: node dictionaries, StateFactory, the vector converters, ObjectListSimu and ResourceLibrary.</summary>
public class LibraryTests
{
    /// <summary>
    /// Passes a new empty dictionary to toDict on every call, so the snapshots of an original and
    /// of its copy never share one instance.
    /// </summary>
    static Dictionary<string, string> Dict(StateNode node) => node.toDict(new Dictionary<string, string>());

    [Fact]
    public void NodesComeBackFromTheirDictionaries()
    {
        using var play = new Play();
        // Every field is set, including negative and fractional positions and several flags, so a
        // field that toDict/fromDict drops or rounds shows up as a differing entry below.
        var action = new ActionStateNode { actionTarget = "chair1", actionName = "Move", pList = new List<string> { "1.5", "{y}" },
            name = "Slide", next = 4, els = true, index = 3, posX = 12.25f, posY = -7.5f, done = true, tru = true };
        var choice = new ChoiceStateNode("Where?") { openResponseHuh = true, variableToChange = "answer", once = true, index = 5 };
        // Options added after construction are part of the node's state and must survive the round
        // trip as well.
        choice.choices.Add(new IndexAndContent { index = 6, content = "Left", once = true });
        StateNode[] nodes = { action, new DialogStateNode("Hi {name}", "Alex") { displayed = true }, choice,
            new IfStateNode { sym = "{a}>1", left = "{a}", right = "1", nextF = 8 },
            new EndStateNode { nextScript = "Scene 2", transitionText = "Later" },
            new VariableStateNode { owner = "a", newValue = "{a}+1", displayName = "A", get = true },
            new MathStateNode { leftSide = "2", operation = "*", rightSide = "3" } };
        foreach (var node in nodes)
        {
            // Activator.CreateInstance(Type) needs a public parameterless constructor, so every
            // kind listed needs one, including Dialog and Choice, which are built above with
            // arguments.
            var copy = (StateNode)System.Activator.CreateInstance(node.GetType());
            copy.fromDict(Dict(node));
            // xUnit compares the two dictionaries entry by entry, so this passes only when
            // fromDict restores every key toDict writes, to the same string.
            Assert.Equal(Dict(node), Dict(copy));
        }
        var back = new ActionStateNode();
        back.fromDict(Dict(action));
        // The dictionary check compares only string forms; this one confirms the list itself is
        // rebuilt with both entries in their order.
        Assert.Equal(new[] { "1.5", "{y}" }, back.pList);
    }

    [Fact]
    public void StateFactoryNumbersNewNodesAndClonesStickers()
    {
        using var play = new Play();
        string[] stickers = { "DialogueSticker", "ChoiceSticker", "ActionSticker", "IfSticker", "EndSticker" };
        // Each sticker name selects a node kind, and getType reports it in lower case.
        var made = stickers.Select(s => StateFactory.createStateWithPrefab(s, null)).ToList();
        Assert.Equal(new[] { "dialogue", "choice", "action", "if", "end" }, made.Select(n => n.getType()));
        // The indices rise by one in call order, so each successful creation takes the next value
        // of one shared counter.
        Assert.Equal(new[] { 2, 3, 4, 5, 6 }, made.Select(n => n.index));
        // An unrecognised sticker name yields null, and the next line shows it used no number: the
        // counter hands out 7, right after the five nodes.
        Assert.Null(StateFactory.createStateWithPrefab("NoteSticker", null));
        Assert.Equal(7, StateFactory.ReturnAndIncrementIndex());

        // Builds a sticker object at (10, 20, 0) that carries a state and a head flag, then clones
        // it; the calls below vary the object's name, the state's type and the flag.
        StateNode Clone(string name, StateNode state, bool head = false)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(10, 20, 0);
            var sticker = go.AddComponent<DraggableSticker>();
            sticker.state = state;
            sticker.isHead = head;
            return StateFactory.cloneStateFromSticker(go);
        }
        var ifClone = (IfStateNode)Clone("IfSticker(Clone)", new IfStateNode { index = 5, sym = "{a}>1", nextF = 3 });
        // The position comes from the transform, not the state: the state sets neither posX nor
        // posY, yet the clone has 10 and 20.
        Assert.Equal((5, "{a}>1", 3, 10f, 20f), (ifClone.index, ifClone.sym, ifClone.nextF, ifClone.posX, ifClone.posY));
        var pList = new List<string> { "1" };
        var head = (ActionStateNode)Clone("Start", new ActionStateNode { index = 0, actionTarget = "door", actionName = "Show", pList = pList }, true);
        Assert.Equal((0, "door", "Show", "action"), (head.index, head.actionTarget, head.actionName, head.getType()));
        // Assert.Same shows the clone holds the very list given to the sticker's state, so a later
        // change through either node shows in both.
        Assert.Same(pList, head.pList);
        var dialog = (DialogStateNode)Clone("DialogSticker", new DialogStateNode("Hello", "Sam") { index = 9 });
        Assert.Equal((9, "Hello", "Sam"), (dialog.index, dialog.content, dialog.owner));
        // A plain StateNode on an object named Note gives null rather than a node.
        Assert.Null(Clone("Note", new StateNode()));
    }

    [Fact]
    public void VectorConvertersWriteTheirKeys()
    {
        // Each converter writes a Keys array naming the components before the components, and
        // every float is written with a decimal point.
        Assert.Equal("{\"Keys\":[\"x\",\"y\"],\"x\":1.0,\"y\":2.0}", JsonConvert.SerializeObject(new Vector2(1, 2), new Vector2Converter()));
        Assert.Equal("{\"Keys\":[\"x\",\"y\",\"z\"],\"x\":1.0,\"y\":2.0,\"z\":3.0}", JsonConvert.SerializeObject(new Vector3(1, 2, 3), new Vector3Converter()));
        // Serializing an array checks that the converter is also applied to elements inside a
        // collection.
        Assert.Equal("[{\"Keys\":[\"x\",\"y\",\"z\",\"w\"],\"x\":1.0,\"y\":2.0,\"z\":3.0,\"w\":4.0}]",
            JsonConvert.SerializeObject(new[] { new Vector4 { x = 1, y = 2, z = 3, w = 4 } }, new Vector4Converter()));
    }

    [Fact]
    public void ObjectListLooksUpTheScenesObjects()
    {
        using var play = new Play();
        var level = new GameObject("Objects");
        var list = level.AddComponent<ObjectListSimu>();
        // The ScriptorControl is pointed at the same list the test queries.
        level.AddComponent<ScriptorControl>().objectList = list;
        // Adds a child under the Objects root, carrying the reference name the lookups use.
        GameObject Placed(string name, string refrenceName)
        {
            var go = new GameObject(name);
            go.transform.SetParent(level.transform);
            go.AddComponent<GenericObjectActions>().refrenceName = refrenceName;
            return go;
        }
        var chair = Placed("Chair", "chair1");
        chair.AddComponent<DetectableAndPlayable>().actions = new List<MadAction> {
            new MadAction { name = "Open", paramNames = new[] { "speed" } }, new MadAction { name = "Show", paramNames = new string[0] } };
        Placed("Alex", "alex").AddComponent<NPCPD>();
        // StartUp runs after both children exist; every lookup below finds them.
        list.StartUp();

        var objects = new GameObject("ObjectDropdown").AddComponent<Dropdown>();
        list.initObjectList(objects);
        // None comes first, then reference names in child order.
        Assert.Equal(new[] { "None", "chair1", "alex" }, objects.options.Select(o => o.text));
        // Object name maps to reference name and back; an unknown reference gives the string none
        // rather than null.
        Assert.Equal(("chair1", "Alex", "none"), (list.GetReferenceName("Chair"), list.GetIDName("alex"), list.GetIDName("ghost")));
        // Only the object with an NPCPD component is listed, by its object name.
        Assert.Equal(new[] { "Alex" }, list.charNameList);
        // Move with x and y is not among the chair's own actions, so the list supplies it.
        Assert.Equal(new[] { "x", "y" }, list.Parameters("chair1", "Move"));
        Assert.Equal(new[] { "speed" }, list.Parameters("chair1", "Open"));
        // An unknown action or an unknown object both yield null.
        Assert.Null(list.Parameters("chair1", "Fly"));
        Assert.Null(list.Parameters("ghost", "Move"));

        var actions = new GameObject("ActionDropdown").AddComponent<Dropdown>();
        list.SetActionList("chair1", actions);
        // Show, Hide and Move come first, then the chair's own actions not already present: its
        // Show is not repeated, and Open follows.
        Assert.Equal(new[] { "None", "Show", "Hide", "Move", "Open" }, actions.options.Select(o => o.text));
        list.SetActionList("ghost", actions);
        // An unknown object leaves the dropdown's five options as they were.
        Assert.Equal(5, actions.options.Count);
    }

    [Fact]
    public void ResourceLibraryFindsImagesByName()
    {
        using var play = new Play();
        // The library is reached through GameControl.instance, which is why the Play is opened
        // first.
        var library = GameControl.instance.resources;
        Assert.True(library.Has("Park"));
        Assert.False(library.Has("AlexHead"));
        Assert.Equal("Images/Alex.png", library.GetImage("Alex").path);
        Assert.Null(library.GetImage("Nobody"));
        Assert.Null(library.GetSprite("Nobody"));

        // The object is named after the resource and always gets a BoxCollider2D; a character
        // resource also gets NPCPD and CharacterMoveScript.
        var alex = library.CreateGameObject("Alex");
        Assert.Equal("Alex", alex.name);
        Assert.NotNull(alex.GetComponent<BoxCollider2D>());
        Assert.NotNull(alex.GetComponent<NPCPD>());
        Assert.NotNull(alex.GetComponent<CharacterMoveScript>());
        Assert.Null(library.CreateGameObject("Chair").GetComponent<NPCPD>());
        // An unknown name returns null and reports an error to the host, which the next line finds
        // in its error list.
        Assert.Null(library.CreateGameObject("Nobody"));
        Assert.Contains(play.Host.Errors, e => e.Contains("unknown resource: Nobody"));
    }
}
