// Stand-in for the Unity engine, which can't be had here: the built-in components that the scripts
// and example/ use, plainly. No renderer and no sound device: AudioSource.Play and GUI.Box only
// leave a record in Engine for the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    // Orthographic only; the main camera is the live one tagged "MainCamera".
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        public static Camera main {
            get { return Engine.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        float unit { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 point) {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (point.x - Screen.width / 2f) * unit, eye.y + (point.y - Screen.height / 2f) * unit, eye.z + point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point) {
            Vector3 eye = transform.position;
            return new Vector3((point.x - eye.x) / unit + Screen.width / 2f, (point.y - eye.y) / unit + Screen.height / 2f, point.z - eye.z);
        }
    }

    public class AnimationEvent {
        public string functionName;
        public float time;
    }

    // No clips are played. In their place the scene gives, for a parameter, the events of the clip
    // that it starts: setting that trigger, or that bool to true, calls each event's function on
    // the object `time` seconds later.
    public class Animator : Behaviour {
        public Dictionary<string, List<AnimationEvent>> events = new Dictionary<string, List<AnimationEvent>>();
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        // The last trigger set, for the host.
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name) {
            parameters[name] = true;
            lastTrigger = name;
            Engine.Schedule(this, name);
        }

        public void ResetTrigger(string name) {
            parameters[name] = false;
        }

        public void SetBool(string name, bool value) {
            parameters[name] = value;
            if (value) Engine.Schedule(this, name);
        }

        public bool GetBool(string name) {
            return parameters.TryGetValue(name, out bool value) && value;
        }
    }

    public class AudioClip : Object {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;

        public void Play() {
            Engine.sounds.Add(clip.name);
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component {
        public Sprite sprite;
    }

    public class Collider2D : Behaviour { }

    // A box centred on its object's place; the stand-in has no rotation or scale.
    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        internal Vector3 center { get { return transform.position; } }

        internal bool Contains(Vector3 point) {
            return System.Math.Abs(point.x - center.x) * 2 <= size.x && System.Math.Abs(point.y - center.y) * 2 <= size.y;
        }
    }

    public static class GUI {
        public static Color backgroundColor = new Color(1, 1, 1, 1);

        public static void Box(Rect position, GUIContent content, GUIStyle style) {
            Engine.boxes.Add((position, backgroundColor));
        }
    }

    public class GUIStyle { }

    public class GUIContent { }
}
