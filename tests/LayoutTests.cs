/*
 * Drives the scene layout editor through Play: Creator opens a saved project's scene in the
 * editor, and the tests then send scripted clicks, typing, keys and mouse moves with Do and check
 * the text tree that Show prints. Paths name objects in that tree, [n] picking the n-th of
 * same-named siblings counted from 0, no index meaning the first. The tests cover placing and
 * dragging, layer order and its z values, locks, visibility and deletion, name numbering, the
 * catalogue's pages, tag filtering and the object tags file. Several end by asserting that the
 * host logged no errors.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The scene layout editor (sceneCreator) on a scene of a saved project.</summary>
public class LayoutTests
{
    /// <summary>
    /// Panel is the catalogue of objects to place; Entry is a row of the layer list, one per placed
    /// object, the front object first.
    /// </summary>
    const string Panel = "/Canvas/ObjectPanel", Entry = "/Canvas/Layers/List/LayerEntry(Clone)";

    static Play Creator()
    {
        var play = Play.ProjectWithAScene();
        play.Do("click /Canvas/Scenes/Holder/SceneButton(Clone)/Layout");
        return play;
    }

    [Fact]
    public void PlaceMoveReorderSaveAndReopen()
    {
        using var play = Creator();
        // The Classroom background, two chairs (the first named "Seat" for scripts); the second, in
        // front, is pressed off its centre and dragged one unit up and right.
        play.Do($"click {Panel}/ObjectButton(Clone)[1]", $"click {Panel}/Objects", $"click {Panel}/ObjectButton(Clone)",
            "type /Canvas/Creator/ReferenceName Seat", $"click {Panel}/ObjectButton(Clone)", "mouse 650 370", "press", "mouse 722 442", "release");
        string show = play.Show();
        Assert.Contains("/Background  Classroom", show);
        // A drag of 72 pixels moves one unit: pressed at 650,370 and released at 722,442, the
        // second chair ends at (1, 1), keeping the press's offset from its centre.
        Assert.Contains("/SceneControl/Objects/Chair(1)  Chair  at (0, 0, -5.02)", show);
        Assert.Contains("/SceneControl/Objects/Chair(2)  Chair  at (1, 1, -5.03)", show);
        // Chair(1), second in the layer list, follows the mouse up and is dropped above the first.
        play.Do("mouse 1160 610", "press", "mouse 1160 680");
        // While still held, the row sits where the mouse dragged it; after release and Save it is
        // first, at y 636.
        Assert.Contains(Entry + "[1]/Name  text \"Chair(1)\"  [1065,668 110x24]", play.Show());
        play.Do("release", "click /Canvas/Layers/Save");
        show = play.Show();
        Assert.Contains(Entry + "/Name  text \"Chair(1)\"  [1065,636 110x24]", show);
        // The reorder shows in z: the front object takes the lower -5.03 and the one behind -5.02.
        Assert.Contains("/Chair(1)  Chair  at (0, 0, -5.03)", show);
        Assert.Contains("/Chair(2)  Chair  at (1, 1, -5.02)", show);
        // Single fails unless exactly one saved scene file starting 01_ exists under the projects
        // folder; refrenceName is the key the reference name is saved under.
        string saved = File.ReadAllText(Directory.GetFiles(play.Projects, "01_*.json", SearchOption.AllDirectories).Single());
        Assert.Contains("\"nodes\"", saved);
        Assert.Contains("\"refrenceName\": \"Seat\"", saved);

        play.Start();
        play.Do("click /Canvas/Projects/ProjectButton(Clone)/Open", "click /Canvas/Scenes/Holder/SceneButton(Clone)/Layout");
        show = play.Show();
        // After reopening, the label before a name may differ, so only any non-space text is
        // matched there, while positions and z must come back exactly.
        Assert.Matches(@"/Background  \S*Classroom", show);
        Assert.Matches(@"/Chair\(1\)  \S+  at \(0, 0, -5\.03\)", show);
        Assert.Matches(@"/Chair\(2\)  \S+  at \(1, 1, -5\.02\)", show);
        Assert.Contains(Entry + "/Name  text \"Chair(1)\"", show);
        play.Do($"click {Panel}/Objects", $"click {Panel}/ObjectButton(Clone)");
        Assert.Contains(Entry + "/Name  text \"Chair(3)\"", play.Show()); // the saved names stay taken
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void LocksTogglesHandlesAndDelete()
    {
        using var play = Creator();
        play.Do($"click {Panel}/Objects", $"click {Panel}/ObjectButton(Clone)", $"click {Panel}/ObjectButton(Clone)[1]");
        string show = play.Show();
        Assert.Contains("/Table(1)/Corner(Clone)[3]", show); // the selected one shows its handles
        Assert.DoesNotContain("/Chair(1)/Corner(Clone)", show);
        // With Adjust on, Chair(1) shows its corners too and the button reads Add...; the next
        // click turns it off again.
        play.Do("click /Canvas/Layers/Adjust");
        show = play.Show();
        Assert.Contains("/Chair(1)/Corner(Clone)[3]", show);
        Assert.Contains("/Canvas/Layers/Adjust  button \"Add...\"", show);
        // With LockX on, the 72,72 drag moves Table(1) only up one unit; then with LockY on
        // instead, the 72,-72 drag moves it only right, ending at (1, 1).
        play.Do("click /Canvas/Layers/Adjust", "click /Canvas/Layers/LockX", "mouse 640 360", "press", "mouse 712 432", "release",
            "click /Canvas/Layers/LockX", "click /Canvas/Layers/LockY", "mouse 640 432", "press", "mouse 712 360", "release");
        Assert.Contains("/Table(1)  Table  at (1, 1, ", play.Show());
        // A backspace in the name field deletes no object. Locked in the layer list, it no longer
        // moves; hidden, Chair(1) leaves the scene.
        play.Do("click /Canvas/Creator/ReferenceName", "key Backspace", $"click {Entry}/Locked", "mouse 712 432", "press", "mouse 640 360", "release", $"click {Entry}[1]/Visible");
        show = play.Show();
        Assert.Contains("/Table(1)  Table  at (1, 1, ", show);
        Assert.Contains(Entry + "/Locked  toggle \"lock\" on", show);
        Assert.Contains(Entry + "[1]/Visible  toggle \"show\" off", show);
        Assert.DoesNotContain("/SceneControl/Objects/Chair(1)", show);
        // Delete removes the selected Table(1) from the scene and from the layer list, leaving the
        // hidden Chair(1)'s row.
        play.Do("key Delete");
        show = play.Show();
        Assert.DoesNotContain("/Objects/Table(1)", show);
        Assert.DoesNotContain(Entry + "[1]", show);
        Assert.Contains(Entry + "/Name  text \"Chair(1)\"", show);
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void NamesAreNumberedFromTheLowestFree()
    {
        using var play = Creator();
        var book = BookNavigation.instance;
        BookNavigation.usedNames.Add("Chair(2)");
        // Creates and places an object from the named resource and returns the name it was given.
        string Place(string resource) { book.CreateAndPlaceObject(resource); return book.grabbedGO.name; }
        // Chair(2) is marked used beforehand, so the second chair skips to Chair(3); each resource
        // is numbered on its own, so the table is Table(1).
        Assert.Equal(new[] { "Chair(1)", "Chair(3)", "Table(1)", "Chair(4)" }, new[] { Place("Chair"), Place("Chair"), Place("Table"), Place("Chair") });
    }

    [Fact]
    public void ABookItemWaitsInTheSlotToBeNamedAndIsPlacedWhereDropped()
    {
        using var play = Creator();
        var book = BookNavigation.instance;
        var made = book.CreateObject(new GameObject("Chair"));
        // The name typed while the chair waits in the slot is given to it when it is placed.
        play.Do("type /Canvas/Creator/ReferenceName Seat", "mouse 640 360");
        Assert.DoesNotContain("/Objects/Chair(1)", play.Show());
        book.GrabbedGO(made); // what pressing it does
        // Released at 712,432, one unit right of and above the centre 640,360, it lands at (1, 1)
        // and is no longer inTube.
        play.Do("mouse 712 432", "release");
        Assert.Contains("/SceneControl/Objects/Chair(1)  Chair  at (1, 1, ", play.Show());
        Assert.Equal("Seat", book.sceneGOs.Single().GetComponent<GenericObjectActions>().refrenceName);
        Assert.False(book.sceneGOs[0].GetComponent<AdjustableObject>().inTube);
    }

    [Fact]
    public void LayerButtonsReorderFrontFirstAndRewriteZ()
    {
        using var play = Creator();
        var book = BookNavigation.instance;
        foreach (var name in new[] { "Chair", "Table", "Lamp" }) book.CreateAndPlaceObject(name);
        string Order(string selected, string button)
        {
            // The row clicked is the object's index in sceneGOs, so the layer rows and sceneGOs
            // keep one order.
            play.Do($"click {Entry}[{book.sceneGOs.FindIndex(g => g.name == selected)}]", "click /Canvas/Layers/" + button);
            var z = book.sceneGOs.Select(g => g.transform.position.z).ToList();
            for (int i = 1; i < z.Count; i++) Assert.Equal(0.01f, z[i] - z[i - 1], 4); // front (index 0) nearest
            Assert.Contains(Entry + "/Name  text \"" + book.sceneGOs[0].name + "\"", play.Show());
            // (1) is removed so the order reads as resource names.
            return string.Join(" ", book.sceneGOs.Select(g => g.name.Replace("(1)", "")));
        }
        Assert.Equal("Lamp Table Chair", Order("Lamp(1)", "Forward"));
        // Forward and Backward swap the object with one neighbour, Backward on the back object
        // leaves the order unchanged, and ToFront and ToBack move it to an end.
        Assert.Equal("Table Lamp Chair", Order("Lamp(1)", "Backward"));
        Assert.Equal("Table Lamp Chair", Order("Chair(1)", "Backward"));
        Assert.Equal("Table Chair Lamp", Order("Chair(1)", "Forward"));
        Assert.Equal("Lamp Table Chair", Order("Lamp(1)", "ToFront"));
        Assert.Equal("Table Chair Lamp", Order("Lamp(1)", "ToBack"));
        Assert.Empty(play.Host.Errors);
    }

    [Fact]
    public void CatalogueShowsPagesOfTenTwoToARowThatWrap()
    {
        using var play = Creator();
        string show = play.Show();
        Assert.Contains(Panel + "/ObjectButton(Clone)[2]/Kitchen", show);
        Assert.DoesNotContain(Panel + "/ObjectButton(Clone)[3]", show);
        // The three backgrounds fill less than a page, so Next comes back round to page 1.
        play.Do($"click {Panel}/Next");
        Assert.Contains(Panel + "/Page  text \"1\"", play.Show());
        // Twelve objects: a full page, laid out two to a row, then a page of two, and round again.
        play.Do($"click {Panel}/Objects");
        show = play.Show();
        // Buttons are 28 pixels square on a 30-pixel pitch: the second sits right of the first at
        // x 136, and the third starts the next row at y 376.
        Assert.Contains(Panel + "/ObjectButton(Clone)  button \"\"  [106,346 28x28]", show);
        Assert.Contains(Panel + "/ObjectButton(Clone)[1]  button \"\"  [136,346 28x28]", show);
        Assert.Contains(Panel + "/ObjectButton(Clone)[2]  button \"\"  [106,376 28x28]", show);
        // [9] is the tenth button, the last on a full page.
        Assert.Contains(Panel + "/ObjectButton(Clone)[9]/Door", show);
        play.Do($"click {Panel}/Next");
        show = play.Show();
        Assert.Contains(Panel + "/Page  text \"2\"", show);
        Assert.Contains(Panel + "/ObjectButton(Clone)[1]/Shelf", show);
        Assert.DoesNotContain(Panel + "/ObjectButton(Clone)[2]", show);
        play.Do($"click {Panel}/Next");
        Assert.Contains(Panel + "/ObjectButton(Clone)/Chair", play.Show());
        // Previous from the first page goes round to the last, whose first button is Bed.
        play.Do($"click {Panel}/Previous");
        Assert.Contains(Panel + "/ObjectButton(Clone)/Bed", play.Show());
        play.Do($"click {Panel}/Characters");
        Assert.Contains(Panel + "/ObjectButton(Clone)[2]/Riley", play.Show());
    }

    [Fact]
    public void TagFilterNeedsEveryTagAndNoneOfTheExcluded()
    {
        using var play = new Play();
        var library = GameControl.instance.resources;
        // Stool and Bust are image entries and Crate a GameObject; all carry Embrace and Actors.
        library.Add("Stool", (Sprite)null, new[] { "Embrace", "Actors", "Custom" }, "g1", "Images/Chair.png");
        library.Add("Bust", (Sprite)null, new[] { "Embrace", "Actors", "Heads" }, "g2", "Images/AlexHead.png");
        library.Add("Crate", new GameObject("Crate"), new[] { "Embrace", "Actors", "Custom" }, "g3");
        Assert.Equal(new[] { "Park", "Classroom", "Kitchen" }, library.GetStringList("Backgrounds", ""));
        var furniture = library.GetStringList("Embrace/Actors", "");
        // Fourteen is the twelve entries already in the library with both tags plus Stool and
        // Crate.
        Assert.Equal(14, furniture.Count);
        Assert.Contains("Stool", furniture);
        Assert.Contains("Crate", furniture);
        Assert.DoesNotContain("Bust", furniture); // heads are kept apart
        // Bench puts the excluded tag first, so exclusion must not depend on tag order; with
        // Custom excluded only the twelve remain.
        library.Add("Bench", (Sprite)null, new[] { "Custom", "Embrace", "Actors" }, "g4", "Images/Chair.png"); // excluded tag first
        var plain = library.GetStringList("Embrace/Actors", "Custom");
        Assert.Equal(12, plain.Count);
        Assert.DoesNotContain("Stool", plain);
        Assert.DoesNotContain("Bench", plain);
        Assert.DoesNotContain("Crate", plain);
        Assert.Empty(library.GetStringList("Embrace/Characters", ""));
    }

    [Fact]
    public void ObjectTagsAreReadAndWrittenBack()
    {
        using var play = Play.ProjectWithAScene();
        string csv = Path.Combine(play.Data, "objectTags.csv");
        File.WriteAllText(csv, "name,tags\nChair,wood");
        play.Do("click /Canvas/Scenes/Holder/SceneButton(Clone)/Layout");
        Assert.Equal(new[] { "wood" }, CSVReaderWriter.instance.GetObjectsTags("Chair"));
        // Opening the editor wrote the file back with a final newline and nothing else changed.
        Assert.Equal("name,tags\nChair,wood\n", File.ReadAllText(csv));
        CSVReaderWriter.instance.PullCSV();
        CSVReaderWriter.instance.SaveCSV();
        Assert.Equal("name,tags\nChair,wood\n", File.ReadAllText(csv)); // no row gained
        File.WriteAllText(csv, "Chair,wood\r\nTable,oak\r\n"); // no header, Windows line ends
        CSVReaderWriter.instance.PullCSV();
        Assert.Equal(new[] { "wood" }, CSVReaderWriter.instance.GetObjectsTags("Chair"));
        // Without a header the first line is read as data, and the carriage return is not kept in
        // the tag.
        Assert.Equal(new[] { "oak" }, CSVReaderWriter.instance.GetObjectsTags("Table"));
    }
}
