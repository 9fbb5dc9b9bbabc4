// Stands in for Unity's 2D pieces (sprites, textures, 2D colliders and Physics2D with the OnMouse
// messages), WWW, Application and SystemInfo.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Application
    {
        public static string streamingAssetsPath => EngineHost.StreamingAssetsPath;
        /// <summary>
        /// Only logs the URL here; Unity's OpenURL opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL(" + url + ")");
        public static void ExternalEval(string script) => Debug.Log("Application.ExternalEval(" + script + ")");
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    // Fetches http(s) URLs (GET) and file:// URLs or plain paths for real, in the background.
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;

        public WWW(string url) { Task.Run(() => Fetch(url)); }
        async Task Fetch(string url)
        {
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    using var response = await http.GetAsync(url);
                    // The body is read and dropped, so nothing of it is kept, unlike Unity's WWW,
                    // which offers the text and bytes.
                    await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = "HTTP " + (int)response.StatusCode;
                }
                else await File.ReadAllBytesAsync(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        }

        public bool isDone => done;
        public string error { get; private set; }
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        /// <summary>
        /// Unity's Dispose aborts a request still running; here the fetch goes on to its end.
        /// </summary>
        public void Dispose() { } // the response is released when the fetch ends
    }

    public enum TextureFormat { DXT1 = 10 }

    public class Texture : Object
    {
        public virtual int width { get; internal set; }
        public virtual int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

        // Takes the size from a PNG's IHDR header.
        public bool LoadImage(byte[] data)
        {
            // Unity also decodes JPG data and loads the pixels; here anything without a PNG header
            // gives false and no pixels are kept.
            if (data == null || data.Length < 24 || data[0] != 0x89 || Encoding.ASCII.GetString(data, 1, 3) != "PNG"
                || Encoding.ASCII.GetString(data, 12, 4) != "IHDR") return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }
        static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
    }

    // 100 pixels per unit, pivot at the centre.
    public class Sprite : Object
    {
        Rect rect;
        public Texture2D texture { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100, rect.height / 100, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX, flipY;
        public override Bounds bounds => sprite == null ? base.bounds
            : new Bounds(transform.position, Abs(Vector3.Scale(sprite.bounds.size, transform.lossyScale)));
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 Size => Vector2.zero;
        public Bounds bounds => new Bounds(transform.position, SpriteRenderer.Abs(Vector3.Scale(Size, transform.lossyScale)));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
        internal override void OnAdded()
        {
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null) size = sr.sprite.bounds.size;
        }
    }

    public static class Physics2D
    {
        internal static GameObject mouseDownObject;

        public static Collider2D[] OverlapPointAll(Vector2 point) =>
            Engine.All(false).SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled && c.bounds.Contains(new Vector3(point.x, point.y, c.transform.position.z))).ToArray();

        // OnMouseDown/OnMouseOver to the collider under the mouse nearest the camera, OnMouseUp to the one pressed.
        internal static void DispatchMouse()
        {
            var hit = OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            var over = hit != null ? hit.gameObject : null;
            // Unity also sends OnMouseEnter, OnMouseExit, OnMouseDrag and OnMouseUpAsButton; this
            // stub sends only these three.
            if (Input.GetMouseButtonDown(0) && over != null) { mouseDownObject = over; Message(over, "OnMouseDown"); }
            if (over != null) Message(over, "OnMouseOver");
            if (Input.GetMouseButtonUp(0) && mouseDownObject != null)
            {
                var down = mouseDownObject;
                mouseDownObject = null;
                Message(down, "OnMouseUp");
            }
        }
        static void Message(GameObject go, string message)
        {
            if (go == null) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Engine.Send(mb, message);
        }
    }
}
