/*
 * STAND-IN for the game engine's built-in components (not the engine itself). Physics is plain:
 * box colliders at their transform, rays that hit the nearest enabled collider they do not start
 * inside, and a CharacterController that moves its transform. Cameras, lights, renderers,
 * animators and audio only record their state; nothing is drawn or heard.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// Every collider type without its own override gets a one-unit box at its position here,
        /// whatever its shape, while Unity works out world bounds from the collider's real shape,
        /// rotation and scale.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.one);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box ignores the transform's rotation and scale, while Unity's world-space bounds
        /// take both into account.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public override Bounds bounds => new Bounds(transform.position, new Vector3(radius * 2f, height, radius * 2f));
        /// <summary>
        /// The motion is added straight to the position and passes through any collider, while
        /// Unity's Move stops and slides against colliders and returns collision flags.
        /// </summary>
        public void Move(Vector3 motion) { if (enabled) transform.position += motion; }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                if (b.Contains(origin) || !Enter(origin, d, b, out float t) || t > best) continue;
                best = t;
                hit = true;
                hitInfo = new RaycastHit { collider = c, point = origin + d * t };
            }
            return hit;
        }

        /// <summary>Where a ray from outside the box first meets it (slab test).</summary>
        static bool Enter(Vector3 o, Vector3 d, Bounds b, out float tNear)
        {
            tNear = 0f;
            float tFar = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                tNear = MathF.Max(tNear, MathF.Min(t1, t2));
                tFar = MathF.Min(tFar, MathF.Max(t1, t2));
            }
            return tNear <= tFar;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>
        /// The aspect stays a fixed 16:9 unless something sets it, while Unity's camera takes its
        /// aspect from the screen or target size until a script overrides it.
        /// </summary>
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Light : Behaviour { }

    public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4 }

    public class Material : Object
    {
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.clear;
        /// <summary>"_MainTex" is the main texture, whose offset is mainTextureOffset.</summary>
        public void SetTextureOffset(string name, Vector2 value) { if (name == "_MainTex") mainTextureOffset = value; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>The size of the box the renderer fills at its transform; one unit unless the host sets it.</summary>
        public Vector3 size = Vector3.one;
        public Bounds bounds => new Bounds(transform.position, size);
        public Material[] materials { get; set; } = { new Material() };
        /// <summary>
        /// The getter returns the array's entry itself, while Unity's material getter gives this
        /// renderer its own copy of a shared material.
        /// </summary>
        public Material material { get => materials[0]; set => materials[0] = value; }
    }

    public class MeshRenderer : Renderer { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set so far, in order.</summary>
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorStateInfo current;
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
        /// <summary>Sets the state that GetCurrentAnimatorStateInfo reports; nothing is animated.</summary>
        public void Play(string stateName, int layer, float normalizedTime) => current = new AnimatorStateInfo { state = stateName, normalizedTime = normalizedTime };
        /// <summary>
        /// The layer index is ignored, and the state set by the last Play is returned, while Unity
        /// reports the state that the given layer is in.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => current;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>The clips started with PlayOneShot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// The volumeScale argument is ignored, while Unity scales the clip's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => oneShots.Add(clip);

        /// <summary>Makes a temporary "One shot audio" object at the point, playing the clip, gone after its length.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip ? clip.length : 0f);
        }
    }

    public static class AudioListener { public static float volume { get; set; } = 1f; }
    public class AudioReverbZone : Behaviour { }
    public class AudioLowPassFilter : Behaviour { public float cutoffFrequency = 5000f; }
    public class AudioDistortionFilter : Behaviour { public float distortionLevel = 0.5f; }

    public class Texture : Object { }
    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored, while Unity cuts the sprite from that area of the
        /// texture and places it around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class RectTransform : Component { public Vector2 sizeDelta; }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
