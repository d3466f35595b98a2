// Stand-in for the Unity engine (not on any registry here, and it can't run here): sprites,
// renderers, materials, animators, audio, particles and the orthographic camera. Nothing is
// drawn or heard; each holds the values the game sets, for the host and tests to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity, which returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] Material instance;

        /// <summary>The renderer's own copy of sharedMaterial, made at first use.</summary>
        public Material material
        {
            get
            {
                if (instance is null || !ReferenceEquals(instance, sharedMaterial))
                {
                    instance = sharedMaterial is null ? new Material() : new Material(sharedMaterial);
                    sharedMaterial = instance;
                }
                return instance;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>Triggers set while a controller was assigned, oldest first.</summary>
        [NonSerialized] public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null)
            {
                triggers.Add(name);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public float volume = 1;
        [NonSerialized] public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    /// <summary>Orthographic: orthographicSize is half the view's height in world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// A disabled Camera can be returned here, while Unity returns only an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Host.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float halfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // The camera's rotation is ignored here, unlike Unity, which applies it in this
            // mapping and in the three that follow.
            return new Vector3((p.x - c.x) / (2 * halfWidth) + .5f, (p.y - c.y) / (2 * orthographicSize) + .5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - .5f) * 2 * halfWidth, c.y + (v.y - .5f) * 2 * orthographicSize, c.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }
}
