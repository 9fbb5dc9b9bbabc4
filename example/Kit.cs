// What the Unity editor's scene files hold, made in code: UI elements with their components,
// inspector values and persistent listeners (a button's On Click list, an EventTrigger's entries).
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Kit
{
    public static readonly Color Grey = new Color(0.85f, 0.85f, 0.85f), Dark = new Color(0.2f, 0.2f, 0.25f);

    /// <summary>A root object, inactive while the scene is wired (a scene file's objects wake up wired).</summary>
    public static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>A world object (sprite, collider...) under parent.</summary>
    public static GameObject Thing(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>A UI element under parent, centred (x, y) from the parent's centre, w by h.</summary>
    public static GameObject UI(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
    {
        var go = Thing(name, parent);
        var rt = go.AddComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>A screen-space canvas over the whole screen.</summary>
    public static Transform Canvas(string name, Transform parent = null)
    {
        var go = parent == null ? Root(name) : Thing(name, parent);
        go.AddComponent<Canvas>();
        var rt = (RectTransform)go.transform;
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        return go.transform;
    }

    public static Image Panel(string name, Transform parent, float x, float y, float w, float h, Color color)
    {
        var image = UI(name, parent, x, y, w, h).AddComponent<Image>();
        image.color = color;
        return image;
    }

    public static Text Label(string name, Transform parent, string text, float x, float y, float w, float h)
    {
        var label = UI(name, parent, x, y, w, h).AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    public static Button Button(string name, Transform parent, string label, float x, float y, float w, float h, Object target = null, string method = null, object arg = null)
    {
        var go = UI(name, parent, x, y, w, h, typeof(Image));
        var button = go.AddComponent<Button>();
        if (label != null) Label("Text", go.transform, label, 0, 0, w, h);
        if (target != null) button.onClick.AddPersistentListener(target, method, arg);
        return button;
    }

    /// <summary>An input field with its Placeholder and Text children; onEndEdit calls target.method.</summary>
    public static InputField Field(string name, Transform parent, float x, float y, float w, float h, Object target = null, string onEndEdit = null)
    {
        var go = UI(name, parent, x, y, w, h, typeof(Image));
        var field = go.AddComponent<InputField>();
        Label("Placeholder", go.transform, "", 0, 0, w - 10, h);
        field.textComponent = Label("Text", go.transform, "", 0, 0, w - 10, h);
        if (target != null) field.onEndEdit.AddPersistentListener(target, onEndEdit);
        return field;
    }

    public static Dropdown Dropdown(string name, Transform parent, float x, float y, float w, float h, Object target = null, string onChanged = null)
    {
        var go = UI(name, parent, x, y, w, h, typeof(Image));
        var dropdown = go.AddComponent<Dropdown>();
        dropdown.captionText = Label("Label", go.transform, "", 0, 0, w - 10, h);
        if (target != null) dropdown.onValueChanged.AddPersistentListener(target, onChanged);
        return dropdown;
    }

    public static Toggle Toggle(string name, Transform parent, string label, float x, float y, float w, float h, bool on, Object target = null, string onChanged = null)
    {
        var go = UI(name, parent, x, y, w, h, typeof(Image));
        var toggle = go.AddComponent<Toggle>();
        toggle.isOn = on;
        Label("Label", go.transform, label, 0, 0, w, h);
        if (target != null) toggle.onValueChanged.AddPersistentListener(target, onChanged);
        return toggle;
    }

    /// <summary>Hooks target.method to a pointer event of go (pointerDown, pointerClick, pointerEnter...).</summary>
    public static void On(GameObject go, Func<EventTrigger, UnityEngine.Events.UnityEventBase> pointerEvent, Object target, string method)
    {
        var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        pointerEvent(trigger).AddPersistentListener(target, method);
    }

    /// <summary>A blank placeholder sprite (missing art).</summary>
    public static Sprite Sprite(string name, int w = 64, int h = 64)
    {
        var sprite = UnityEngine.Sprite.Create(new Texture2D(w, h, TextureFormat.DXT1, false), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static GameObject EventSystem(params Type[] more)
    {
        var go = Root("EventSystem");
        go.AddComponent<EventSystem>();
        foreach (var type in more) go.AddComponent(type);
        return go;
    }
}
