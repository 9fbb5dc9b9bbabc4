// The host: plays the Unity player's part. It builds each scene the scripts load (Scenes.cs),
// keeps the GameControl object across loads, runs frames, turns one line of input into one input
// event, and prints the screen. The console program (Program.cs) and the tests both drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    /// <summary>Where AnalyticsDataCollector uploads unless told otherwise: the study server stand-in on this machine.</summary>
    public const string DefaultStudyUrl = "http://127.0.0.1:8080/secphp/json_to_server.php?user=sampleuser&pass=YOUR_PASSWORD_HERE";

    public readonly string DataFolder, StudyUrl;
    /// <summary>Errors the scripts logged (Debug.LogError) or threw since Start.</summary>
    public readonly List<string> Errors = new List<string>();
    /// <summary>Whether Debug output still reaches standard error.</summary>
    public bool EchoLog = true;

    static Host current;

    public Host(string dataFolder = null, string studyUrl = null)
    {
        DataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        StudyUrl = studyUrl ?? Environment.GetEnvironmentVariable("STUDY_URL") ?? DefaultStudyUrl;
    }

    /// <summary>Starts the player as Unity does: fresh script statics, the kept GameControl object, then the first scene.</summary>
    public void Start(string scene = "titleScreen")
    {
        current = this;
        if (!(Console.Error is LogTee)) Console.SetError(new LogTee(Console.Error));
        EngineHost.Reset();
        ReloadScripts();
        EngineHost.StreamingAssetsPath = DataFolder;
        Scenes.Register();
        Scenes.BuildGameControl(StudyUrl);
        EngineHost.LoadScene(scene);
        EngineHost.Frame();
    }

    // A new Unity player starts with every static of the game scripts at its initial value: they
    // are read once, before any script runs, and put back on each Start (a collection anew).
    static readonly List<(FieldInfo field, Func<object> initial)> initialStatics = ReadStatics();

    /// <summary>Reads the scripts' initial statics; call it before any game code runs (the tests do).</summary>
    public static void Prepare() { }

    static List<(FieldInfo, Func<object>)> ReadStatics()
    {
        var statics = new List<(FieldInfo, Func<object>)>();
        foreach (var type in typeof(GameControl).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                object value = f.GetValue(null);
                if (value is System.Collections.ICollection items) statics.Add((f, () => items.Count == 0 ? Activator.CreateInstance(items.GetType()) : Activator.CreateInstance(items.GetType(), items)));
                else statics.Add((f, () => value));
            }
        }
        return statics;
    }

    static void ReloadScripts()
    {
        foreach (var (field, initial) in initialStatics) field.SetValue(null, initial());
    }

    /// <summary>
    /// Runs one input event: click PATH, type PATH TEXT, choose PATH N, key NAME, drag PATH PATH,
    /// mouse X Y, press, release, scroll D, frames N, show. Returns what it prints.
    /// </summary>
    public string Run(string line)
    {
        var words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "": return "";
            case "click": Click(Get(rest)); return "";
            case "type":
                {
                    var (path, text) = SplitPath(rest);
                    Type(Get(path), text);
                    return "";
                }
            case "choose":
                {
                    var (path, n) = SplitPath(rest);
                    var dropdown = Get(path).GetComponent<Dropdown>();
                    Click(dropdown.gameObject);
                    dropdown.value = int.Parse(n);
                    Frames(2);
                    return "";
                }
            case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(rest, true)); Frames(2); return "";
            case "drag":
                {
                    var (from, to) = SplitPath(rest);
                    Drag(Get(from), Get(to));
                    return "";
                }
            case "mouse":
                {
                    var xy = rest.Split(' ');
                    EngineHost.MoveMouse(new Vector2(Num(xy[0]), Num(xy[1])));
                    Frames(2);
                    return "";
                }
            case "press": EngineHost.PressMouse(); Frames(2); return "";
            case "release": EngineHost.ReleaseMouse(); Frames(2); return "";
            case "scroll": EngineHost.Scroll(Num(rest)); Frames(2); return "";
            case "frames": Frames(int.Parse(rest)); return "";
            case "show": return Show();
            default: throw new ArgumentException("unknown command: " + words[0]);
        }
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineHost.Frame();
    }

    // Each input event moves the pointer first (as a user's hand does, so hover and pointer
    // followers see it), and ends with a frame more, so a scene it loads has started.
    public void Click(GameObject go)
    {
        Point(go);
        EngineHost.PressMouse();
        EngineHost.Frame();
        EngineHost.ReleaseMouse();
        EngineHost.Frame();
        EngineHost.Frame();
    }

    void Point(GameObject go)
    {
        EngineHost.MoveMouse(EngineHost.ScreenCenter(go));
        EngineHost.Frame();
    }

    /// <summary>Types into an input field (focus, text, then Return ends the edit); on a slider it sets the value.</summary>
    public void Type(GameObject go, string text)
    {
        var slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            slider.value = Num(text);
            Frames(2);
            return;
        }
        Click(go);
        go.GetComponent<InputField>().text = text;
        EngineHost.PressKey(KeyCode.Return);
        Frames(2);
    }

    public void Drag(GameObject from, GameObject to)
    {
        Point(from);
        EngineHost.PressMouse();
        EngineHost.Frame();
        EngineHost.MoveMouse(EngineHost.ScreenCenter(to));
        EngineHost.Frame();
        EngineHost.ReleaseMouse();
        EngineHost.Frame();
        EngineHost.Frame();
    }

    /// <summary>
    /// A GameObject by its path from a root ("/Canvas/Panel/Button"); "Name[2]" is the third child of
    /// that name. Inactive objects are found too.
    /// </summary>
    public GameObject Find(string path)
    {
        IEnumerable<Transform> level = EngineHost.Roots.Select(g => g.transform);
        Transform found = null;
        var parts = path.Trim('/').Split('/');
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i], name = part;
            int n = 0, open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out n)) name = part.Substring(0, open);
            found = level.Where(t => t.name == name).Skip(n).FirstOrDefault();
            // A name may hold a '/' (a sticker titled "If/Then"): try it with the next part.
            if (found == null && i + 1 < parts.Length) { parts[i + 1] = part + "/" + parts[i + 1]; continue; }
            if (found == null) return null;
            level = Children(found);
        }
        return found.gameObject;
    }

    GameObject Get(string path) => Find(path) ?? throw new ArgumentException("no object at " + path);

    // The path ends at the first space before which it names an object (a name may hold spaces: "Set Variable").
    (string, string) SplitPath(string rest)
    {
        int space = rest.IndexOf(' ');
        for (int s = space; s >= 0; s = rest.IndexOf(' ', s + 1))
            if (Find(rest.Substring(0, s)) != null) { space = s; break; }
        return space < 0 ? (rest, "") : (rest.Substring(0, space), rest.Substring(space + 1));
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    /// <summary>
    /// The screen: the active UI in hierarchy order (path, kind, text, value, screen rectangle), then the
    /// placed objects of the scene (path, sprite, position, shown or hidden).
    /// </summary>
    public string Show()
    {
        var ui = new StringBuilder();
        var objects = new StringBuilder();
        foreach (var root in EngineHost.Roots)
            if (root.activeSelf) Describe(root.transform, "", ui, objects);
        return "scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n" + ui + (objects.Length > 0 ? "objects\n" + objects : "");
    }

    void Describe(Transform t, string parentPath, StringBuilder ui, StringBuilder objects)
    {
        string path = parentPath + "/" + t.name + Index(t);
        var go = t.gameObject;
        string what = null;
        if (t is RectTransform)
        {
            if (go.GetComponent<InputField>() is InputField field) what = "field \"" + field.text + "\"";
            else if (go.GetComponent<Dropdown>() is Dropdown dd) what = "dropdown " + dd.value + " \"" + (dd.options.Count > dd.value ? dd.options[dd.value].text : "") + "\" of [" + string.Join(", ", dd.options.Select(o => o.text)) + "]";
            else if (go.GetComponent<Toggle>() is Toggle toggle) what = "toggle \"" + (go.GetComponentInChildren<Text>()?.text ?? "") + "\" " + (toggle.isOn ? "on" : "off");
            else if (go.GetComponent<Slider>() is Slider slider) what = "slider " + slider.value.ToString(CultureInfo.InvariantCulture);
            else if (go.GetComponent<Button>() is Button button) what = "button \"" + (go.GetComponentInChildren<Text>()?.text ?? "") + "\"" + (button.interactable ? "" : " (off)");
            else if (go.GetComponent<Text>() is Text text && text.text != "" && (t.parent == null || t.parent.GetComponent<Selectable>() == null))
                what = "text \"" + text.text.Replace("\n", "\\n") + "\"";
            else if (go.GetComponent<Image>() is Image image && (image.sprite != null || image.fillAmount < 1 || image.color.a < 1))
                what = "image " + (image.sprite != null ? image.sprite.name : "-") + (image.fillAmount < 1 ? FormattableString.Invariant($" fill {image.fillAmount:0.##}") : "")
                    + (image.color.a < 1 ? FormattableString.Invariant($" alpha {image.color.a:0.##}") : "");
            if (what != null)
            {
                var r = EngineHost.ScreenRect(go);
                ui.Append(path).Append("  ").Append(what).Append(FormattableString.Invariant($"  [{r.x:0},{r.y:0} {r.width:0}x{r.height:0}]")).Append('\n');
            }
        }
        else if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sr)
        {
            var p = t.position;
            objects.Append(path).Append("  ").Append(sr.sprite != null ? sr.sprite.name : "-")
                .Append(FormattableString.Invariant($"  at ({p.x:0.##}, {p.y:0.##}, {p.z:0.###})")).Append(sr.enabled ? "" : "  hidden").Append('\n');
        }
        foreach (var child in Children(t))
            if (child.gameObject.activeSelf) Describe(child, path, ui, objects);
    }

    static string Index(Transform t)
    {
        if (t.parent == null) return "";
        int n = Children(t.parent).TakeWhile(c => c != t).Count(c => c.name == t.name);
        return n > 0 ? "[" + n + "]" : "";
    }

    // Debug output goes to standard error; errors are also kept for the host's caller.
    class LogTee : TextWriter
    {
        readonly TextWriter inner;
        readonly StringBuilder line = new StringBuilder();
        public LogTee(TextWriter inner) { this.inner = inner; }
        public override Encoding Encoding => inner.Encoding;
        public override void Write(char c)
        {
            if (c != '\n') { line.Append(c); return; }
            string text = line.ToString();
            line.Clear();
            if (current != null && (text.StartsWith("Error:") || text.Contains("Exception:"))) current.Errors.Add(text);
            if (current == null || current.EchoLog) inner.WriteLine(text);
        }
    }
}
