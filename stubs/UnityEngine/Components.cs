// Stand-in for the Unity engine: the built-in components (physics, audio, animation, rendering,
// camera) and assets. Nothing is drawn or heard; each keeps the state that the scripts read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration }

    /// <summary>Plain physics: forces change velocity, velocity moves the body. No gravity, no
    /// collisions: the host sends those messages.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public float mass = 1f;
        [NonSerialized] Vector3 force, torque;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 f) { force += f / mass; }
        public void AddRelativeTorque(Vector3 t, ForceMode mode)
        {
            Vector3 w = rotation * t;
            torque += mode == ForceMode.Force ? w / mass : w;
        }
        public void MovePosition(Vector3 p) => position = p;
        public void MoveRotation(Quaternion r) => rotation = r;

        internal void Step(float dt)
        {
            velocity += force * dt;
            angularVelocity += torque * dt;
            force = torque = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0f) rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * rotation;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }
    public class BoxCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    /// <summary>What the host passes with OnCollisionEnter.</summary>
    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public class Light : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        void Awake() { if (playOnAwake && clip != null) Play(); }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>The host plays the controller's part with Play(state).</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] string state = "";
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        public void Play(string stateName) { state = stateName; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public bool GetBool(string name) => triggers.Contains(name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    /// <summary>Legacy animation: Play records the clip; its events are the host's SendMessage.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] string playing;
        public bool Play(string animation) { playing = animation; return true; }
        public bool IsPlaying(string name) => playing == name;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal Shader() { }
        public static Shader Find(string name)
        {
            foreach (var o in Host.objects)
                if (o is Shader s && s.name == name) return s;
            return null;
        }
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        public Shader shader;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
            floats = new Dictionary<int, float>(source.floats); colors = new Dictionary<int, Color>(source.colors);
        }
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) => colors.TryGetValue(Shader.PropertyToID(name), out var c) ? c : default;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Materials = new Material[0];
        [NonSerialized] Material m_Instance;

        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        /// <summary>The renderer's own copy of its first material, made on first read.</summary>
        public Material material
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    m_Materials[0] = m_Instance;
                }
                return m_Instance;
            }
        }
    }
    public class MeshRenderer : Renderer { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Camera : Behaviour
    {
        const float fieldOfView = 60f;
        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var o in Host.objects)
                    if (o is Camera c && !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        /// <summary>A perspective ray from the camera through the screen point (pixels).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            var dir = new Vector3((2f * pos.x / Screen.width - 1f) * t * aspect, (2f * pos.y / Screen.height - 1f) * t, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }
}

namespace UnityEngine.PostProcessing
{
    /// <summary>Stand-in for the post-processing package's GraphicsUtils.</summary>
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
