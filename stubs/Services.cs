// Stand-in for the engine's services (UnityEngine): input as state the host sets, mouse messages
// to colliders, Resources (prefabs the host registers; missing art comes back as a blank
// placeholder named after its path), Application paths, PlayerPrefs and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static Vector3 lastMouse;
        static GameObject mouseTarget;

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKeyDown => down.Count > 0 || buttonsDown.Any(b => b);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// An unknown key name gives KeyCode.None here, so this returns false rather than throwing
        /// ArgumentException as Unity does.
        /// </summary>
        public static bool GetKeyUp(string name) => up.Contains(KeyFromName(name));
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];
        /// <summary>
        /// Only "Mouse X" and "Mouse Y" are read here: each is the change in mouse position since
        /// the last frame times 0.1. Every other axis name gives 0 in this stub, unlike Unity,
        /// where "Horizontal" and "Vertical" follow the keys and an axis that is not set up throws.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse X" ? (mousePosition.x - lastMouse.x) * 0.1f
            : axis == "Mouse Y" ? (mousePosition.y - lastMouse.y) * 0.1f : 0;

        /// <summary>Key names as the engine spells them: "a", "up", "space".</summary>
        public static KeyCode KeyFromName(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && char.IsLetter(n[0])) return (KeyCode)Enum.Parse(typeof(KeyCode), n.ToUpperInvariant());
            if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
                if (k.ToString().ToLowerInvariant() == n || k.ToString().ToLowerInvariant() == n + "arrow") return k;
            return KeyCode.None;
        }

        // ---- Host API: the player's hands --------------------------------------------------

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !buttons[button]) buttonsDown[button] = true;
            if (!pressed && buttons[button]) buttonsUp[button] = true;
            buttons[button] = pressed;
        }

        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>OnMouseDown, OnMouseDrag and OnMouseUp for the collider under the mouse, as the engine sends them.</summary>
        internal static void SendMouseMessages()
        {
            // OnMouseDrag goes only to frames after the press, never to the frame of the press
            // itself. No OnMouseEnter, OnMouseOver, OnMouseExit or OnMouseUpAsButton is sent here,
            // unlike Unity.
            if (buttonsDown[0] && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out var hit, float.MaxValue))
            {
                mouseTarget = hit.collider.gameObject;
                mouseTarget.SendMessage("OnMouseDown");
            }
            else if (buttons[0] && mouseTarget != null) mouseTarget.SendMessage("OnMouseDrag");
            if (buttonsUp[0] && mouseTarget != null)
            {
                mouseTarget.SendMessage("OnMouseUp");
                mouseTarget = null;
            }
        }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            Array.Clear(buttonsDown, 0, 3); Array.Clear(buttonsUp, 0, 3);
            lastMouse = mousePosition;
        }

        internal static void Reset()
        {
            held.Clear(); EndFrame(); Array.Clear(buttons, 0, 3);
            mousePosition = lastMouse = Vector3.zero;
            mouseTarget = null;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly HashSet<Type> art = new HashSet<Type> { typeof(AudioClip), typeof(Sprite), typeof(Texture2D) };

        /// <summary>Host API: registers engine data (a prefab) under its Resources path.</summary>
        public static void Register(string path, Object asset) => assets[path] = asset;

        public static Object Load(string path) => assets.TryGetValue(path, out var a) ? a : null;

        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out var a) && a is T t) return t;
            return art.Contains(typeof(T)) ? (T)Placeholder(typeof(T), path) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = assets.Where(p => p.Key.StartsWith(path + "/") && p.Value is T).Select(p => (T)p.Value).ToArray();
            return found.Length > 0 || !art.Contains(typeof(T)) ? found : new[] { (T)Placeholder(typeof(T), path) };
        }

        static Object Placeholder(Type type, string path)
        {
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = path;
            assets[path] = blank;
            return blank;
        }

        internal static void Reset() => assets.Clear();
    }

    public static class Application
    {
        static string dataPath;
        /// <summary>The folder for saved data; the host or a test may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "flight-training");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        public static void SetString(string key, string value) => values[key] = value;
        /// <summary>
        /// Nothing here reads this file back, so saved values do not come back on the next run,
        /// unlike Unity's PlayerPrefs.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        public static void DeleteAll()
        {
            values.Clear();
            File.Delete(FilePath);
        }
        internal static void Reset() => values.Clear();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { AddSerializeFields } },
        };

        static void AddSerializeFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            // Type.GetFields with these flags misses private [SerializeField] fields declared in
            // base classes, which Unity serializes. System.Text.Json also writes public
            // properties, which Unity's JsonUtility skips.
            foreach (var f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
            {
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default;
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }
}
