// Stand-in for the Unity engine, which can't be had here: its value types and static services, with
// the members that the scripts and example/ call. Time, Screen and Input are set by Engine and
// the host.
namespace UnityEngine {

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float d) { return new Vector2(v.x * d, v.y * d); }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) { }

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 ClampMagnitude(Vector3 v, float maxLength) {
            float length = v.magnitude;
            return length > maxLength ? v * (maxLength / length) : v;
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(Vector2 position, Vector2 size) {
            x = position.x;
            y = position.y;
            width = size.x;
            height = size.y;
        }
    }

    public static class Mathf {
        public const float Deg2Rad = (float)(System.Math.PI / 180);

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Sin(float f) { return (float)System.Math.Sin(f); }
        public static float Cos(float f) { return (float)System.Math.Cos(f); }
    }

    // Draws from System.Random; InitState(seed) makes a run repeatable.
    public static class Random {
        static System.Random generator = new System.Random();

        /// <summary>
        /// Seeds System.Random, so a seed repeats this stub's draws but not the sequence Unity
        /// gives for the same seed.
        /// </summary>
        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }

        // Both ends included.
        public static float Range(float min, float max) {
            return min + (float)generator.NextDouble() * (max - min);
        }

        // The maximum excluded.
        public static int Range(int min, int max) {
            return max > min ? generator.Next(min, max) : min;
        }
    }

    // Game time, moved on by Engine.Frame in fixed steps.
    public static class Time {
        /// <summary>
        /// Always 0.02 here, whereas Unity's deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Screen {
        public static int width { get; private set; } = 1200;
        public static int height { get; private set; } = 640;

        /// <summary>
        /// The fullscreen argument is ignored here; Unity uses it to set the window mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
        }
    }

    // The pointer in screen pixels, set by the host.
    public static class Input {
        /// <summary>
        /// Settable from code here, while Unity's mousePosition is read-only and comes from the
        /// device.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }
}
