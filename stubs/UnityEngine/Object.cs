// Stand-in for the Unity engine, which can't be had here: the objects of a scene and their
// components, under the engine's own names, with only the members that src/ and example/ call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    public class Object {
        public string name;
        internal bool destroyed;

        public static T Instantiate<T>(T original) where T : Object {
            return Engine.Copy(original, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return Engine.Copy(original, position, rotation);
        }

        // The object goes at the end of the frame; a GameObject takes its children with it.
        public static void Destroy(Object obj) {
            Engine.destroying.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object {
        public string tag = "Untagged";
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // Activating an object wakes the behaviours in it and its children that have not woken yet.
        public void SetActive(bool value) {
            bool was_active = activeInHierarchy;
            active = value;
            if (!was_active && activeInHierarchy) Engine.Wake(this);
        }

        // A RectTransform takes the place of the object's Transform.
        public T AddComponent<T>() where T : Component, new() {
            T component = Attach(new T());
            if (activeInHierarchy) Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        internal T Attach<T>(T component) where T : Component {
            component.gameObject = this;
            if (component is Transform replacement) {
                components.Remove(transform);
                transform = replacement;
            }
            components.Add(component);
            return component;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>() {
            for (Transform node = transform; node != null; node = node.parent) {
                T found = node.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // The object's own components first, then its children's, depth first.
        public T[] GetComponentsInChildren<T>() {
            List<T> found = new List<T>(gameObject.components.OfType<T>());
            foreach (Transform child in transform.children) found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class Behaviour : Component { }

    // The engine sends Awake, Start, Update, OnGUI, OnTriggerEnter2D, OnMouseDown and OnMouseUp to
    // the methods of these names, private ones included.
    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;
    }

    // Places only, in world units: the stand-in has no rotation or scale in the hierarchy.
    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_node;

        public Vector3 position {
            get { return parent_node == null ? localPosition : parent_node.position + localPosition; }
            set { localPosition = parent_node == null ? value : value - parent_node.position; }
        }

        // Like the engine's, a new parent keeps the world position.
        public Transform parent {
            get { return parent_node; }
            set {
                Vector3 world = position;
                parent_node?.children.Remove(this);
                parent_node = value;
                parent_node?.children.Add(this);
                position = world;
            }
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }
}
