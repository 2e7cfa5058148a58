// Stand-in for the Unity engine's player loop, which can't be had here. The host (example/) calls
// Frame once a frame, and each call moves game time on by Time.deltaTime, so a run does not
// depend on the machine's speed. There is no renderer and no sound device: what the game would
// have played and drawn is kept in sounds and boxes for the host to print.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        static readonly List<(float time, GameObject target, string function)> events = new List<(float, GameObject, string)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static long frames;
        static bool was_down;
        static GameObject pressed;

        // Set by the host: the mouse button is held.
        public static bool button;
        // The names of the clips played, in order; the host empties it.
        public static readonly List<string> sounds = new List<string>();
        // The boxes that GUI.Box drew in the last frame, with GUI.backgroundColor at the time.
        public static readonly List<(Rect rect, Color color)> boxes = new List<(Rect, Color)>();

        // Empties the scene and starts time again, for a new load.
        public static void Reset() {
            objects.Clear();
            destroying.Clear();
            events.Clear();
            touching.Clear();
            sounds.Clear();
            boxes.Clear();
            frames = 0;
            Time.realtimeSinceStartup = 0;
            button = was_down = false;
            pressed = null;
            Input.mousePosition = Vector3.zero;
        }

        public static void Frame() {
            frames++;
            Time.realtimeSinceStartup = (float)(frames * (double)Time.deltaTime);
            Triggers();
            Mouse();
            // Every behaviour that has woken starts before the first Update of the frame.
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started)) {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) {
                if (behaviour.gameObject.activeInHierarchy) Send(behaviour, "Update");
            }
            AnimationEvents();
            boxes.Clear();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) {
                if (behaviour.gameObject.activeInHierarchy) Send(behaviour, "OnGUI");
            }
            Flush();
        }

        internal static List<GameObject> Live() {
            return objects.Where(g => g.activeInHierarchy).ToList();
        }

        static List<MonoBehaviour> Behaviours() {
            return Object.FindObjectsOfType<MonoBehaviour>().ToList();
        }

        internal static void Wake(GameObject target) {
            if (!target.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList()) {
                if (behaviour.awoken) continue;
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (Transform child in target.transform.children.ToList()) Wake(child.gameObject);
        }

        static void Send(MonoBehaviour behaviour, string function, params object[] arguments) {
            (Type, string) key = (behaviour.GetType(), function);
            if (!methods.TryGetValue(key, out MethodInfo method)) {
                method = methods[key] = key.Item1.GetMethod(function, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        static void SendAll(GameObject target, string function, params object[] arguments) {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, function, arguments);
        }

        // Instantiate: copies the object of the original with its children. Each component is a new
        // instance of its type with the public fields copied; references into the copied hierarchy
        // point at the copies. The copy is active and wakes once it is whole.
        internal static T Copy<T>(T original, Vector3? position, Quaternion rotation) where T : Object {
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(root, null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component)) {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                    object value = field.GetValue(pair.Key);
                    if (value is Object reference && copies.TryGetValue(reference, out Object copied)) value = copied;
                    field.SetValue(pair.Value, value);
                }
            }
            copy.active = true;
            if (position.HasValue) {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Wake(copy);
            return (T)copies[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies) {
            GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            copies[source] = copy;
            foreach (Component component in source.components) {
                Component made = component.GetType() == typeof(Transform) ? copy.transform : (Component)Activator.CreateInstance(component.GetType());
                copies[component] = copy.Attach(made);
            }
            copy.transform.parent = parent;
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, copies);
            return copy;
        }

        // 2D triggers: when two boxes begin to overlap, both objects' behaviours hear of the other.
        static void Triggers() {
            BoxCollider2D[] colliders = Object.FindObjectsOfType<BoxCollider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++) {
                for (int j = i + 1; j < colliders.Length; j++) {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    Vector3 distance = a.center - b.center;
                    if (Math.Abs(distance.x) * 2 > a.size.x + b.size.x || Math.Abs(distance.y) * 2 > a.size.y + b.size.y) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            touching = now;
        }

        // A press goes to the object of the topmost (last made) collider under the pointer; the
        // release goes to that same object.
        static void Mouse() {
            if (button && !was_down) {
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                BoxCollider2D hit = Object.FindObjectsOfType<BoxCollider2D>().LastOrDefault(c => c.Contains(point));
                pressed = hit?.gameObject;
                if (pressed != null) SendAll(pressed, "OnMouseDown");
            } else if (!button && was_down && pressed != null) {
                if (!pressed.destroyed) SendAll(pressed, "OnMouseUp");
                pressed = null;
            }
            was_down = button;
        }

        internal static void Schedule(Animator animator, string parameter) {
            if (!animator.events.TryGetValue(parameter, out List<AnimationEvent> list)) return;
            foreach (AnimationEvent e in list) events.Add((Time.realtimeSinceStartup + e.time, animator.gameObject, e.functionName));
        }

        // An animation event calls its function on every behaviour of the object, unless it is gone.
        static void AnimationEvents() {
            List<(float time, GameObject target, string function)> due = events.Where(e => e.time <= Time.realtimeSinceStartup).OrderBy(e => e.time).ToList();
            events.RemoveAll(e => e.time <= Time.realtimeSinceStartup);
            foreach ((float time, GameObject target, string function) e in due) {
                if (!e.target.destroyed) SendAll(e.target, e.function);
            }
        }

        static void Flush() {
            foreach (Object obj in destroying.ToList()) {
                if (obj is GameObject target) {
                    target.transform.parent = null;
                    Remove(target);
                } else if (obj is Component component) {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
            }
            destroying.Clear();
            touching.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
        }

        static void Remove(GameObject target) {
            target.destroyed = true;
            objects.Remove(target);
            foreach (Component component in target.components) component.destroyed = true;
            foreach (Transform child in target.transform.children) Remove(child.gameObject);
        }
    }
}
