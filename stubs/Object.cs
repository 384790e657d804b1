// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject, with activation, lifecycle messages, Instantiate (a deep copy
// of the hierarchy whose inner references point into the copy), Destroy at the end of the frame,
// destroyed objects comparing equal to null, and finding by name, path, tag and type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }

    public class Object
    {
        string _name;
        internal bool destroyed;
        public virtual string name { get => _name ?? ""; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// ToString gives only the name in this stub, while Unity's ToString appends the type in
        /// parentheses after the name.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj);
        public static void DontDestroyOnLoad(Object obj) => SceneManager.MoveToDontDestroyOnLoad(obj);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, null, null, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, position, rotation, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Clone(original, parent, position, rotation, true);

        public static T FindObjectOfType<T>() where T : Object => (T)Engine.FindObjects(typeof(T)).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
    }

    /// <summary>
    /// CreateInstance here only runs the constructor and sends no Awake or OnEnable, while Unity
    /// calls both on a ScriptableObject it creates this way.
    /// </summary>
    public class ScriptableObject : Object
    {
        /// <summary>Stand-in's own: an asset made by the host, as the engine would load it.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public bool CompareTag(string t) => go.CompareTag(t);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, enableSent, started;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (go != null && go.activeInHierarchy && !Engine.Suspended)
                {
                    if (value) Engine.SendEnable(this); else Engine.SendDisable(this);
                }
            }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) =>
            Engine.StartCoroutine(this, (IEnumerator)Engine.CallMethod(this, methodName), methodName);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool isPrefab;
        internal Scene ownScene;
        bool _activeSelf = true;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            isPrefab = Engine.MakingPrefab;
            ownScene = SceneManager.SceneForNewObject;
            tf = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            tf.go = this;
            components.Add(tf);
            Engine.Register(this);
            foreach (var t in componentTypes.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public Transform transform => tf;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string can be set as a tag in this stub, while Unity throws when the tag is not
        /// defined in the project's tag manager.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }
        public int layer { get; set; }
        public Scene scene => tf.root.go.ownScene;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy =>
            !destroyed && !isPrefab && _activeSelf && (tf.parent == null || tf.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (Engine.Suspended) return;
            bool now = activeInHierarchy;
            if (!was && now) Engine.SendActivated(this);
            else if (was && !now) Engine.SendDeactivated(this);
        }

        public bool CompareTag(string t) => _tag == t;

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(tf is RectTransform)) Engine.SwapToRectTransform(this);
                return tf;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            Engine.InitSerializedFields(c);
            components.Add(c);
            if (c is Behaviour b) Engine.Register(b);
            if (activeInHierarchy && !Engine.Suspended && c is MonoBehaviour m) Engine.SendAwakeAndEnable(m);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            // The object called on is always searched; its children only while active, unless asked.
            var list = new List<T>();
            void Walk(GameObject g)
            {
                list.AddRange(g.GetComponents<T>());
                foreach (var child in g.tf.children.ToList())
                    if (includeInactive || child.go.activeSelf) Walk(child.go);
            }
            Walk(this);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tf; t != null; t = t.parent)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var m in GetComponents<MonoBehaviour>()) Engine.Send(m, methodName, value);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            return Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.tf.MatchesPath(parts, name.StartsWith("/")));
        }
        /// <summary>
        /// An undefined tag simply finds nothing here (null or an empty array), while Unity throws
        /// for a tag that is not defined in the tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray();
    }
}
