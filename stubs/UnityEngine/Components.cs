// Stand-in for Unity's rendering and audio objects (UnityEngine.Material, Texture2D, Sprite,
// Renderer, MeshRenderer, SpriteRenderer, TrailRenderer, Camera, AudioSource, AudioClip,
// AudioHighPassFilter, AssetBundle): nothing is drawn or heard; each keeps the state the code sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Properties by shader property name; color is "_Color".</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture2D> m_Textures = new Dictionary<string, Texture2D>();

        internal Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.m_Colors)
            {
                m_Colors[kv.Key] = kv.Value;
            }
            foreach (var kv in source.m_Floats)
            {
                m_Floats[kv.Key] = kv.Value;
            }
            foreach (var kv in source.m_Textures)
            {
                m_Textures[kv.Key] = kv.Value;
            }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>A property never set reads as clear (0, 0, 0, 0).</summary>
        public Color GetColor(string name)
        {
            return m_Colors.TryGetValue(name, out var c) ? c : Color.clear;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out var f) ? f : 0f;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public void SetTexture(string name, Texture2D value)
        {
            m_Textures[name] = value;
        }

        internal override Object CloneAsset()
        {
            return new Material(this);
        }
    }

    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
        [SerializeField]
        private Texture2D m_Texture;

        public Texture2D texture
        {
            get { return m_Texture; }
            internal set { m_Texture = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material m_Material;
        [SerializeField]
        private int m_SortingOrder;
        /// <summary>Not serialized: a clone copies the material again.</summary>
        private bool m_OwnsMaterial;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                m_OwnsMaterial = false;
            }
        }

        /// <summary>Reading gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !m_OwnsMaterial)
                {
                    var copy = new Material(m_Material);
                    copy.name = m_Material.name + " (Instance)";
                    m_Material = copy;
                    m_OwnsMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_OwnsMaterial = true;
            }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField]
        private Color m_StartColor = Color.white;

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        /// <summary>
        /// This does nothing, since no trail points are kept; Unity's Clear removes every point of
        /// the trail.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.LiveObjects())
                {
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        var camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }
    }

    public class AudioClip : Object
    {
        [SerializeField]
        private float m_Length;

        public float length
        {
            get { return m_Length; }
            internal set { m_Length = value; }
        }
    }

    /// <summary>Plays nothing; isPlaying holds from Play until Stop or the clip's length at its pitch.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private float m_Pitch = 1f;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private bool m_Mute;
        [SerializeField]
        private bool m_PlayOnAwake = true;
        [SerializeField]
        private float m_SpatialBlend;
        [SerializeField]
        private float m_MinDistance = 1f;
        [SerializeField]
        private float m_MaxDistance = 500f;
        [SerializeField]
        private float m_DopplerLevel = 1f;
        private bool m_Playing;
        private double m_PlayStart;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public float minDistance
        {
            get { return m_MinDistance; }
            set { m_MinDistance = value; }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = value; }
        }

        public float dopplerLevel
        {
            get { return m_DopplerLevel; }
            set { m_DopplerLevel = value; }
        }

        public bool isPlaying
        {
            get
            {
                // m_Playing stays set while the component is disabled, so a source enabled again
                // still counts as playing within the clip's time; Unity stops a source when it is
                // disabled.
                if (!m_Playing || m_Clip == null || !isActiveAndEnabled)
                {
                    return false;
                }
                // The end is measured in game time (Time.timeAsDouble, which Time.timeScale
                // slows), while Unity's audio runs on its own clock. A 2 s clip at pitch 2 reads
                // as playing for 1 s; pitch 0 counts as 0.01, so the same clip plays for 200 s.
                return m_Loop || Time.timeAsDouble - m_PlayStart < m_Clip.length / Math.Max(Math.Abs(m_Pitch), 0.01f);
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_PlayStart = Time.timeAsDouble;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        internal override void OnEngineEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null)
            {
                return;
            }
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            // Unity scales this delay by Time.timeScale, taken as at least 0.01, so the object
            // lasts the clip's real length; this stub waits clip.length of game time.
            Destroy(go, clip.length);
        }
    }

    public class AudioHighPassFilter : Behaviour
    {
        [SerializeField]
        private float m_CutoffFrequency = 5000f;
        [SerializeField]
        private float m_HighpassResonanceQ = 1f;

        public float cutoffFrequency
        {
            get { return m_CutoffFrequency; }
            set { m_CutoffFrequency = value; }
        }

        public float highpassResonanceQ
        {
            get { return m_HighpassResonanceQ; }
            set { m_HighpassResonanceQ = value; }
        }
    }

    public class AssetBundle : Object
    {
    }
}
