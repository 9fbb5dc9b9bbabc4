// Stands in for Unity's UI (UnityEngine.UI.dll): UnityEvents, Graphic/Text/Image, the selectables,
// layout groups, Canvas, and the event system that turns the host's mouse input into UI events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();
        internal static bool muted;   // set while a prefab is being read: loading fires no events

        // A listener as Unity's inspector stores it: the target, a method name (public or private)
        // and an optional static argument; without one, a one-parameter method gets the event's argument.
        public void AddPersistentListener(Object target, string method, object arg = null) =>
            m_Calls.Add(new PersistentCall { target = target, method = method, arg = arg });

        protected bool HasPersistent => m_Calls.Count > 0;
        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var call in m_Calls.ToArray()) call.Invoke(dynamicArgs);
        }
    }

    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string method;
        [SerializeField] internal object arg;

        internal void Invoke(object[] dynamicArgs)
        {
            if (target == null) return;
            int count = arg != null || dynamicArgs.Length == 1 ? 1 : 0;
            var m = Find(count) ?? (arg == null ? Find(0) : null);
            if (m == null) { Debug.LogError("UnityEvent: " + target.GetType().Name + " has no method " + method); return; }
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg == null ? dynamicArgs[0] : Convert(arg, ps[0].ParameterType) };
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
        /// <summary>
        /// Matches by name and parameter count only, taking the first found from the target's own
        /// class up through its bases; Unity also matches the parameter types.
        /// </summary>
        MethodInfo Find(int parameters)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length == parameters) return m;
            return null;
        }
        static object Convert(object v, Type type) =>
            type.IsInstanceOfType(v) ? v : type.IsEnum ? Enum.Parse(type, v.ToString()) : System.Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) => runtime.Add(call);
        internal bool HasListeners => HasPersistent || runtime.Count > 0;
        public void Invoke()
        {
            // Unity's UnityEvent has no such switch; here neither persistent nor runtime listeners
            // run while it is set.
            if (muted) return;
            InvokePersistent(Array.Empty<object>());
            foreach (var a in runtime.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> runtime = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void Invoke(T0 arg0)
        {
            if (muted) return;
            InvokePersistent(new object[] { arg0 });
            foreach (var a in runtime.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public bool preserveAspect;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        public VerticalWrapMode verticalOverflow;
        TextGenerator generator;
        public TextGenerator cachedTextGenerator => generator ??= new TextGenerator(this);
    }

    public struct UILineInfo { }

    // Counts lines: explicit newlines plus word-wrapping at the rect width, with an average
    // character width of half the font size.
    public class TextGenerator
    {
        readonly Text owner;
        internal TextGenerator(Text owner) { this.owner = owner; }
        public IList<UILineInfo> lines => new UILineInfo[CountLines(owner.text ?? "", owner.rectTransform.sizeDelta.x, owner.fontSize)];

        static int CountLines(string text, float width, int fontSize)
        {
            // Unity measures real glyphs; here max is characters per line, so width 70 at font
            // size 14 gives 70 / 7 = 10, and a zero or negative width never wraps.
            int max = width > 0 ? Math.Max(1, (int)(width / (fontSize * 0.5f))) : int.MaxValue, lines = 0;
            foreach (var paragraph in text.Split('\n'))
            {
                lines++;
                int len = 0;
                foreach (var word in paragraph.Split(' '))
                {
                    if (len > 0 && len + 1 + word.Length > max) { lines++; len = word.Length; }
                    else len += (len > 0 ? 1 : 0) + word.Length;
                    while (len > max) { lines++; len -= max; }
                }
            }
            return lines;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Takes the Image on this same object; Unity's image returns the target graphic as an
        /// Image, which may sit on another object.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;   // shows the text (scripts count its lines)
        [SerializeField] string m_Text = "";
        internal bool editing;
        public bool isFocused => editing;
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData(string text) { m_Text = text; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public string text => m_Text;
            public Sprite image => m_Image;
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;

        public List<OptionData> options => m_Options;
        public int value
        {
            get => m_Value;
            set
            {
                if (m_Options.Count == 0) return;
                value = Math.Max(0, Math.Min(value, m_Options.Count - 1));
                if (value == m_Value) return;
                m_Value = value;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }
        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Options.Count > 0 ? m_Options[Math.Min(m_Value, m_Options.Count - 1)].text ?? "" : "";
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        [SerializeField] float m_Value;
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : MonoBehaviour
    {
        internal abstract void Arrange();
        protected virtual string Settings => "";
        string laidOut;
        // As Unity's, a group lays out again only when dirty (a child added, removed, reordered, shown,
        // hidden or resized, or a setting changed); a child a script moves stays there until then.
        internal void Layout()
        {
            string key = Key();
            if (key != laidOut) Arrange();
            laidOut = key;
        }
        string Key() => Settings + ((RectTransform)transform).sizeDelta + string.Concat(ActiveChildren().Select(c => ";" + c.GetInstanceID() + c.sizeDelta));
        protected List<RectTransform> ActiveChildren() =>
            transform.children.Where(c => c.gameObject.activeSelf).OfType<RectTransform>().ToList();
    }

    // Stacks the active children top-down from the group's origin, centred on it.
    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        protected override string Settings => spacing.ToString();
        internal override void Arrange()
        {
            float y = 0;
            foreach (var rt in ActiveChildren())
            {
                float h = rt.sizeDelta.y;
                // Unity starts at the group's top edge inside its padding and follows
                // childAlignment; here the first child's top is at the origin, so heights 30 and
                // 20 with spacing 5 put the centres at -15 and -45.
                rt.anchoredPosition = new Vector2(0, -y - h / 2);
                y += h + spacing;
            }
        }
    }

    // A grid's cell size; the scripts set it, and no grid here is given children to lay out.
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }
}

namespace UnityEngine
{
    // A screen-space canvas: a root canvas covers the screen, so its world units are pixels.
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        internal override void OnAdded()
        {
            if (transform.parent != null) return;
            transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            ((RectTransform)transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        }

        public static void ForceUpdateCanvases()
        {
            foreach (var g in Engine.All(false))
                foreach (var l in g.components.OfType<LayoutGroup>().ToArray())
                    if (l.enabled) l.Layout();
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and the rect's screen rectangle alone decides; Unity uses the
        /// camera to map the point for canvases a camera draws.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => rect.ScreenRect.Contains(screenPoint);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public GameObject currentSelectedGameObject => UIInput.selected;
    }

    // Plain form of Unity's EventTrigger: one UnityEvent per pointer event.
    public class EventTrigger : MonoBehaviour
    {
        public UnityEvent pointerDown = new UnityEvent(), pointerClick = new UnityEvent(),
            pointerEnter = new UnityEvent(), pointerExit = new UnityEvent();
    }

    // The input module: turns the host's mouse and keys into UI events each frame.
    internal static class UIInput
    {
        internal static GameObject selected;
        static List<GameObject> hovered = new List<GameObject>();
        static GameObject clickTarget;
        static bool pressed;

        internal static void Reset()
        {
            selected = clickTarget = null;
            hovered.Clear();
            pressed = false;
        }

        internal static void Dispatch()
        {
            var chain = Chain();
            foreach (var go in hovered) if (!chain.Contains(go)) Fire(go, t => t.pointerExit);
            foreach (var go in chain) if (!hovered.Contains(go)) Fire(go, t => t.pointerEnter);
            hovered = chain;
            if (Input.GetMouseButtonDown(0))
            {
                pressed = true;
                // As in Unity, the press goes to the nearest object that takes it: a selectable or a pointer-down trigger.
                var downTarget = chain.FirstOrDefault(go => go.GetComponent<Selectable>() != null || go.GetComponents<EventTrigger>().Any(t => t.pointerDown.HasListeners));
                if (downTarget != null) Fire(downTarget, t => t.pointerDown);
                var s = chain.Select(go => go.GetComponent<Selectable>()).FirstOrDefault(x => x != null);
                Select(s != null && s.interactable && s.enabled ? s.gameObject : null);
                clickTarget = ClickHandler(chain);
            }
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                pressed = false;
                var h = ClickHandler(chain);
                if (h != null && h == clickTarget) Click(h);
                clickTarget = null;
            }
            if (Input.GetKeyDown(KeyCode.Return)) EndEdit(selected);
        }

        // The hit (topmost raycast target under the mouse) and its ancestors.
        static List<GameObject> Chain()
        {
            Vector2 p = Input.mousePosition;
            GameObject hit = null;
            foreach (var go in Engine.All(false))
                if (go.components.Any(c => c is Graphic g && g.enabled && g.raycastTarget && g.rectTransform.ScreenRect.Contains(p))) hit = go;
            var chain = new List<GameObject>();
            for (var t = hit?.transform; t != null; t = t.parentT) chain.Add(t.gameObject);
            return chain;
        }

        static GameObject ClickHandler(List<GameObject> chain) =>
            chain.FirstOrDefault(go => go.components.Any(c => c is Button || c is Toggle || c is EventTrigger t && t.pointerClick.HasListeners));

        static void Click(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                Run(() =>
                {
                    if (c is Button b && b.enabled && b.interactable) b.onClick.Invoke();
                    else if (c is Toggle t && t.enabled && t.interactable) t.isOn = !t.isOn;
                    else if (c is EventTrigger e && e.enabled) e.pointerClick.Invoke();
                });
        }

        static void Fire(GameObject go, Func<EventTrigger, UnityEvent> which)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var t in go.GetComponents<EventTrigger>()) if (t.enabled) Run(() => which(t).Invoke());
        }

        internal static void Select(GameObject go)
        {
            var old = selected;
            selected = go;
            if (old != go) EndEdit(old);
            var field = go != null ? go.GetComponent<InputField>() : null;
            if (field != null) field.editing = true;
        }

        static void EndEdit(GameObject go)
        {
            var field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null || !field.editing) return;
            field.editing = false;
            Run(() => field.onEndEdit.Invoke(field.text));
        }

        static void Run(Action a)
        {
            try { a(); } catch (Exception e) { Engine.LogException(e); }
        }
    }
}
