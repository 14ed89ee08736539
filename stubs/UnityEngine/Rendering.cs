// Stand-in for Unity's engine (UnityEngine): camera, renderers, materials, sprites, audio, particles and animator; they keep their state and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public float aspect => Screen.width / (float)Screen.height;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go.destroyed || !go.CompareTag("MainCamera") || !go.activeInHierarchy) continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }
    }

    public sealed class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material() { }

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        /// <summary>The "_Color" property.</summary>
        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetColor(string name, Color value) => colors[name] = value;

        /// <summary>A colour never set reads as white.</summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;

        internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
    }

    public class Renderer : Component
    {
        [SerializeField] bool enabledValue = true;
        [SerializeField] Material[] sharedMaterialsValue = new Material[1];
        bool instanced;     // whether the materials are this renderer's own copies

        public bool enabled { get => enabledValue; set => enabledValue = value; }

        public Material sharedMaterial
        {
            get => sharedMaterialsValue.Length > 0 ? sharedMaterialsValue[0] : null;
            set
            {
                if (sharedMaterialsValue.Length == 0) sharedMaterialsValue = new Material[1];
                sharedMaterialsValue[0] = value;
                instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])sharedMaterialsValue.Clone();
            set { sharedMaterialsValue = (Material[])value.Clone(); instanced = false; }
        }

        /// <summary>This renderer's own copy of the material (made on first use); setting it stores a copy too.</summary>
        public Material material
        {
            get { Instantiate(); return sharedMaterial; }
            set
            {
                sharedMaterial = value;
                instanced = false;
                Instantiate();
            }
        }

        public Material[] materials
        {
            get { Instantiate(); return (Material[])sharedMaterialsValue.Clone(); }
            set { sharedMaterials = value; Instantiate(); }
        }

        void Instantiate()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < sharedMaterialsValue.Length; i++)
            {
                Material m = sharedMaterialsValue[i];
                if (m != null) sharedMaterialsValue[i] = new Material(m) { name = m.name + " (Instance)" };
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public sealed class Texture2D : Object
    {
        internal Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>
        /// Always 0 in this stub; Unity gives the clip's duration in seconds.
        /// </summary>
        public float length => 0f;
    }

    /// <summary>Keeps whether it plays or is paused; Play without a clip does nothing, as in Unity.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] float volumeValue = 1f;
        bool playing, paused;

        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public bool mute;

        public float volume
        {
            get => volumeValue;
            set => volumeValue = Mathf.Clamp01(value);
        }

        /// <summary>
        /// Stays true until Stop or Pause, since nothing plays to an end here; in Unity it turns
        /// false when a clip that does not loop finishes.
        /// </summary>
        public bool isPlaying => playing && !paused;

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
        }

        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing) paused = true; }
    }

    /// <summary>Keeps its playing / paused / stopped state; withChildren reaches the systems below it.</summary>
    public sealed class ParticleSystem : Component
    {
        enum State { Stopped, Playing, Paused }

        State state;

        public float startLifetime = 5f;

        public bool isPlaying => state == State.Playing;
        public bool isPaused => state == State.Paused;

        public void Play(bool withChildren = true) => Apply(withChildren, p => p.state = State.Playing);
        public void Pause(bool withChildren = true) => Apply(withChildren, p => { if (p.state == State.Playing) p.state = State.Paused; });
        public void Stop(bool withChildren = true) => Apply(withChildren, p => p.state = State.Stopped);
        /// <summary>
        /// Has no effect in this stub, which keeps no particles; Unity removes the particles
        /// already emitted.
        /// </summary>
        public void Clear(bool withChildren = true) { }

        void Apply(bool withChildren, Action<ParticleSystem> change)
        {
            if (!withChildren) { change(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) change(p);
        }
    }

    /// <summary>Keeps its parameters and plays nothing.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
    }
}
