/*
 * STAND-IN for the engine's packages (not the packages themselves): UI widgets, TextMeshPro,
 * Cinemachine, timeline, navigation, scene management, events, pointer events and the
 * post-processing settings types. They record their state; nothing is drawn, and a NavMeshAgent
 * walks straight towards its destination.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    /// <summary>Records the active scene; LoadScene makes the named scene active and tells sceneLoaded, so the host can build it.</summary>
    public static class SceneManager
    {
        static Scene active = new Scene("", 0);
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        public static bool SetActiveScene(Scene scene) { active = scene; return true; }
        public static void LoadScene(int sceneBuildIndex) => Load(new Scene(sceneBuildIndex == active.buildIndex ? active.name : "", sceneBuildIndex));
        public static void LoadScene(string sceneName) => Load(new Scene(sceneName, sceneName == active.name ? active.buildIndex : -1));
        /// <summary>
        /// sceneLoaded is raised at once, inside the call, and nothing is created or destroyed. In
        /// Unity the load completes in the next frame and replaces the scene's objects.
        /// </summary>
        static void Load(Scene scene) { active = scene; sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
        internal static void Reset() { active = new Scene("", 0); sceneLoaded = null; }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        bool hasPath;
        Vector3 target;

        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;
        public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; hasPath = false; return true; }

        /// <summary>Called by the engine each frame: straight towards the destination at speed, facing the way it walks.</summary>
        internal void Move(float deltaTime)
        {
            // The agent moves in a straight line, ignoring obstacles and any navigation mesh,
            // unlike Unity's agent, which follows a computed path with acceleration and turning
            // speed.
            if (!hasPath || isStopped) return;
            Vector3 to = target - transform.position;
            var flat = new Vector3(to.x, 0, to.z);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * deltaTime);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Imported by the scripts; none of its members are called.</summary>
    public class AudioMixer : Object { }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        /// <summary>The timeline's length in seconds, set by the host.</summary>
        public double duration { get; set; }
        public PlayState state { get; private set; }
        public void Play() => state = PlayState.Playing;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }

    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { public Texture texture; }
    /// <summary>
    /// This slider has no range and no change event, so a value of 2 stays 2. Unity's Slider clamps
    /// its value to maxValue, which is 1 by default.
    /// </summary>
    public class Slider : Behaviour { public float value; }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic { public string text; }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour { public int Priority = 10; }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { BeforeTransparent, BeforeStack, AfterStack }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PostProcessAttribute : Attribute
    {
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true) { }
    }

    public class PostProcessEffectSettings { }
    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings { public T settings { get; internal set; } }

    public class ParameterOverride<T> { public T value; }
    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { }
    [Serializable] public sealed class TextureParameter : ParameterOverride<Texture> { }
}
