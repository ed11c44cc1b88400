// Stand-in for the Unity engine (not rebuilt here): the value types, the transform hierarchy, the
// camera and the renderers and colliders with placeholder sizes, as far as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        internal Quaternion normalized
        {
            get
            {
                float m = Mathf.Sqrt(x * x + y * y + z * z + w * w);
                return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
            }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        private static Quaternion Axis(float degrees, float ax, float ay, float az)
        {
            float h = degrees * Mathf.Deg2Rad / 2;
            float s = Mathf.Sin(h);
            return new Quaternion(ax * s, ay * s, az * s, Mathf.Cos(h));
        }

        /// <summary>Unity's order: z first, then x, then y.</summary>
        public static Quaternion Euler(Vector3 e)
        {
            return Axis(e.y, 0, 1, 0) * Axis(e.x, 1, 0, 0) * Axis(e.z, 0, 0, 1);
        }

        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = normalized;
                float m02 = 2 * (q.x * q.z + q.w * q.y), m22 = 1 - 2 * (q.x * q.x + q.y * q.y);
                float m10 = 2 * (q.x * q.y + q.w * q.z), m11 = 1 - 2 * (q.x * q.x + q.z * q.z);
                float m12 = 2 * (q.y * q.z - q.w * q.x), m00 = 1 - 2 * (q.y * q.y + q.z * q.z), m20 = 2 * (q.x * q.z - q.w * q.y);
                float ex = (float)Math.Asin(Mathf.Clamp(-m12, -1, 1));
                float ey, ez;
                if (Math.Abs(m12) < 0.9999f)
                {
                    ey = (float)Math.Atan2(m02, m22);
                    ez = (float)Math.Atan2(m10, m11);
                }
                else
                {
                    ey = (float)Math.Atan2(-m20, m00);
                    ez = 0;
                }
                return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
            }
        }

        private static float Wrap(float degrees)
        {
            degrees %= 360;
            if (degrees < 0) degrees += 360;
            return degrees >= 359.9999f ? 0 : degrees;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Max(float a, float b) { return Math.Max(a, b); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers. Unity seeds its generator
        /// differently on each launch.
        /// </summary>
        internal static System.Random generator = new System.Random(1);
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        private Quaternion localRotationField = Quaternion.identity;
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value.normalized; } }

        public Transform parent
        {
            get { return parentField; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentField != null) parentField.children.Remove(this);
                parentField = value;
                if (value != null) value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Transform root { get { return parentField == null ? this : parentField.root; } }

        public Vector3 lossyScale
        {
            get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.position + parentField.rotation * Vector3.Scale(parentField.lossyScale, localPosition); }
            set
            {
                if (parentField == null) { localPosition = value; return; }
                Vector3 v = Quaternion.Inverse(parentField.rotation) * (value - parentField.position);
                Vector3 s = parentField.lossyScale;
                localPosition = new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value.normalized; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public void Rotate(Vector3 eulers) { localRotation = localRotationField * Quaternion.Euler(eulers); }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public Transform FindChild(string name) { return children.Find(c => c.gameObject.name == name); }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's camera defaults to an orthographic size of 5. Here it is 960, half of the
        /// 1920-pixel screen height below, so one world unit maps to one pixel.
        /// </summary>
        public float orthographicSize = 960;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Handles only an unrotated orthographic view and passes v.z through unchanged. Unity
        /// instead reads z as the distance from the camera. Example: viewport (1, 0.5) with the
        /// camera at the origin gives x = 0.5 * 2 * 960 * 0.5625 = 540.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait screen, where Unity reports the device's real size. These values give
        /// Camera.aspect = 1080 / 1920 = 0.5625.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    /// <summary>A renderer whose bounds come from a placeholder size (the art's size) times the scale.</summary>
    public class Renderer : Component
    {
        public Vector2 placeholderSize = new Vector2(100, 100);
        public bool enabled = true;
        [NonSerialized] public Material material = new Material();

        /// <summary>
        /// Ignores the rotation, the sprite and the mesh, and always gives a depth of zero, whereas
        /// Unity builds the bounds from the rendered geometry.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(placeholderSize.x * Math.Abs(s.x), placeholderSize.y * Math.Abs(s.y), 0));
            }
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
    }

    /// <summary>A trigger box: size times the scale, at the position plus the offset.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual Vector2 Size { get { return new Vector2(0, 0); } }

        /// <summary>
        /// Compares axis-aligned boxes and ignores rotation, unlike Unity's 2D physics, which tests
        /// the rotated shapes.
        /// </summary>
        internal bool Overlaps(Collider2D other)
        {
            Vector3 s1 = transform.lossyScale, s2 = other.transform.lossyScale;
            Vector3 c1 = transform.position + Vector3.Scale(s1, offset), c2 = other.transform.position + Vector3.Scale(s2, other.offset);
            return Math.Abs(c1.x - c2.x) * 2 < Size.x * Math.Abs(s1.x) + other.Size.x * Math.Abs(s2.x)
                && Math.Abs(c1.y - c2.y) * 2 < Size.y * Math.Abs(s1.y) + other.Size.y * Math.Abs(s2.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(100, 100);
        internal override Vector2 Size { get { return size; } }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Makes no sound. It only sets the flag and prints a line while the listener volume is
        /// above zero.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            if (AudioListener.volume > 0) Engine.Print("[Audio] " + gameObject.name + " plays");
        }

        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Canvas : Behaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public enum KeyCode { None, Escape }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
