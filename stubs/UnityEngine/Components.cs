// Stand-in for Unity's built-in components and IMGUI (Camera, Shader, Mesh, MeshFilter,
// MeshRenderer, ParticleSystem, AudioSource, AudioClip, Animator, colliders, UI Image and Text,
// GUI, GUILayout): a plain replacement with the members the scripts call, not Unity's code. It
// draws, plays and renders nothing; it keeps the values the scripts set so they can be read back.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (Object camera in Engine.FindAll(typeof(Camera)))
                {
                    if (((Camera)camera).CompareTag("MainCamera")) return (Camera)camera;
                }
                return null;
            }
        }
    }

    public static class Shader
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, Vector4> s_Vectors = new Dictionary<int, Vector4>();
        private static readonly Dictionary<int, float> s_Floats = new Dictionary<int, float>();
        private static readonly HashSet<string> s_Keywords = new HashSet<string>();

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        public static void SetGlobalVector(int id, Vector4 value) { s_Vectors[id] = value; }
        public static void SetGlobalFloat(int id, float value) { s_Floats[id] = value; }
        public static Vector4 GetGlobalVector(string name) { s_Vectors.TryGetValue(PropertyToID(name), out Vector4 v); return v; }
        public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return s_Keywords.Contains(keyword); }
    }

    public class Mesh : Object
    {
        private Vector2[] m_Uv = new Vector2[0];
        public Bounds bounds;

        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }

        internal override Object clone()
        {
            Mesh copy = (Mesh)base.clone();
            copy.m_Uv = (Vector2[])m_Uv.Clone();
            return copy;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Behaviour
    {
        public Material sharedMaterial;
        private Material m_Material;

        /// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null) sharedMaterial = m_Material = sharedMaterial == null ? new Material() : Instantiate(sharedMaterial);
                return m_Material;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public MinMaxCurve m_StartSpeed;
        public MinMaxGradient m_StartColor;
        public MinMaxCurve m_RateOverTime;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
        }

        [System.Serializable]
        public struct MinMaxCurve
        {
            public float constant, constantMin, constantMax;
            public MinMaxCurve(float value) { constant = constantMin = constantMax = value; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing; its time runs in real time while it plays and wraps when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        private bool m_Playing;
        private float m_Offset;
        private float m_Since;

        public bool isPlaying { get { return m_Playing && (loop || clip == null || elapsed < clip.length); } }

        private float elapsed { get { return m_Offset + (m_Playing ? Time.realtimeSinceStartup - m_Since : 0f); } }

        public float time
        {
            get { return clip == null ? 0f : loop ? elapsed % clip.length : Mathf.Min(elapsed, clip.length); }
            set { m_Offset = value; m_Since = Time.realtimeSinceStartup; }
        }

        public void Play()
        {
            m_Offset = isPlaying ? 0f : m_Offset;
            m_Since = Time.realtimeSinceStartup;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Offset = 0f;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
    }

    public class Animator : Behaviour
    {
        internal string m_State;
        public void Play(string stateName) { m_State = stateName; }
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;

        /// <summary>
        /// The center offset is scaled by lossyScale but not rotated, unlike Unity, which places a
        /// collider's center through the full transform.
        /// </summary>
        internal Vector3 worldCenter { get { return transform.position + Vector3.Scale(transform.lossyScale, center); } }
        internal abstract Vector3 halfExtents { get; }
        internal virtual bool isSphere { get { return false; } }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = worldCenter, b = other.worldCenter, ha = halfExtents, hb = other.halfExtents;
            if (isSphere && other.isSphere) return (a - b).magnitude < ha.x + hb.x;
            if (isSphere || other.isSphere)
            {
                Vector3 sphere = isSphere ? a : b, box = isSphere ? b : a, half = isSphere ? hb : ha;
                float radius = isSphere ? ha.x : hb.x;
                Vector3 closest = new Vector3(Mathf.Clamp(sphere.x, box.x - half.x, box.x + half.x), Mathf.Clamp(sphere.y, box.y - half.y, box.y + half.y), Mathf.Clamp(sphere.z, box.z - half.z, box.z + half.z));
                return (closest - sphere).magnitude < radius;
            }
            // Boxes are compared as axis-aligned boxes, so a rotated box collider overlaps as if
            // it were unrotated, unlike Unity's physics, which uses the box's orientation.
            return Mathf.Abs(a.x - b.x) < ha.x + hb.x && Mathf.Abs(a.y - b.y) < ha.y + hb.y && Mathf.Abs(a.z - b.z) < ha.z + hb.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 halfExtents
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override bool isSphere { get { return true; } }

        internal override Vector3 halfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Vector3(r, r, r);
            }
        }
    }

    public class GUIStyle { }
    public class GUILayoutOption { }

    public static class GUI
    {
        public static Color color = Color.white;
        public static bool enabled = true;
    }

    /// <summary>Lays nothing out; it keeps the open groups on a stack and logs an End without its Begin.</summary>
    public static class GUILayout
    {
        internal static readonly Stack<string> s_Groups = new Stack<string>();

        private static void end(string group)
        {
            if (s_Groups.Count == 0 || s_Groups.Peek() != group) Debug.LogError("GUILayout: End" + group + " without Begin" + group);
            else s_Groups.Pop();
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { s_Groups.Push("Horizontal"); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { s_Groups.Push("Horizontal"); }
        public static void EndHorizontal() { end("Horizontal"); }
        public static void BeginVertical(params GUILayoutOption[] options) { s_Groups.Push("Vertical"); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { s_Groups.Push("Vertical"); }
        public static void EndVertical() { end("Vertical"); }
        public static void BeginArea(Rect screenRect) { s_Groups.Push("Area"); }
        public static void EndArea() { end("Area"); }
        public static void FlexibleSpace() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { s_Groups.Push("ScrollView"); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return BeginScrollView(scrollPosition); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition); }
        public static void EndScrollView() { end("ScrollView"); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        /// <summary>
        /// color is a field here, so a script can set one channel in place, as the tween stub's
        /// DOFade does; in Unity, Graphic.color is a property, and that assignment does not
        /// compile.
        /// </summary>
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }
}
