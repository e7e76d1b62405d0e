// Stand-in for Unity's Object, GameObject, Component and Transform: not the engine, only what the game calls.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>
        /// Unity appends the type name in parentheses; this stub gives the name alone.
        /// </summary>
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.localPosition, Quaternion.identity);

        // Copies the object with its children and components; references inside the copy point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            foreach (var pair in map)
            {
                if (!(pair.Value is Component c) || c is Transform) continue;
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out var mapped)) f.SetValue(c, mapped);
            }
            copy.name = original.name + "(Clone)";
            // The rotation argument is ignored in this stub, while Unity applies it to the copy.
            copy.transform.localPosition = position;
            Engine.roots.Add(copy);
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, false) { activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)c.MemberwiseClone();
                if (clone is MonoBehaviour m) m.awoken = m.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in original.transform.children)
            {
                var childCopy = Copy(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        // Removes the object at once from its parent and the world.
        public static void Destroy(GameObject g)
        {
            // Unity defers destruction to the end of the frame and calls OnDestroy; this stub does
            // neither, so the object compares equal to null at once.
            if (g.transform.parent == null) Engine.roots.Remove(g);
            else g.transform.parent.children.Remove(g.transform);
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var child in g.transform.children) MarkDestroyed(child.gameObject);
        }

        // Scenes unload nothing here, so every object already outlives a load.
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() => Engine.Active().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inWorld) Engine.roots.Add(this);
        }

        public void SetActive(bool value)
        {
            // Unity also calls OnEnable or OnDisable on a change; this stub only runs a first
            // Awake.
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            return Engine.Tree(this).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Unity also accepts a path with slashes here; this stub matches the bare name only.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount => children.Count;

        public Vector3 position
        {
            // Parent rotation and scale are ignored in this stub; Unity applies both.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Keeps the world position, as Unity does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parent == null) Engine.roots.Remove(gameObject);
            else parent.children.Remove(this);
            parent = newParent;
            if (parent == null) Engine.roots.Add(gameObject);
            else parent.children.Add(this);
            position = world;
            Engine.Wake(gameObject);
        }

        public Transform GetChild(int index) => children[index];
        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);
    }
}
