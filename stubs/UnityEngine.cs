// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): only the
// members that the game's scripts call, plus Engine, the scene and frame loop that the host runs.
// Nothing is drawn or simulated beyond a flat ground at y = 0.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : class
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) { activeSelf = value; }

        /// <summary>Finds active objects only, as the engine does.</summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() where T : class { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        /// <summary>Looks on this object first, then depth first through its children.</summary>
        public T GetComponentInChildren<T>() where T : class
        {
            // Here inactive children and an inactive self are searched too, unlike Unity's
            // GetComponentInChildren, which by default returns a component only from an active
            // object.
            return GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 position;
        /// <summary>
        /// These directions are fixed unless assigned, since this transform has no rotation; in
        /// Unity, right and forward follow the object's rotation.
        /// </summary>
        public Vector3 right = Vector3.right;
        public Vector3 forward = Vector3.forward;

        public Transform parent
        {
            get { return parentTransform; }
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }
    public class Collider : Component { public bool enabled = true; }
    public class CapsuleCollider : Collider { }

    /// <summary>Moves freely above a flat ground at y = 0 and is grounded when a move ends on it.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0f;
            if (isGrounded) p.y = 0f;
            transform.position = p;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes any camera on an active object tagged MainCamera, enabled or not; Unity's
        /// Camera.main returns the first enabled one.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    /// <summary>A named blank placeholder: no art is drawn.</summary>
    public class Material : Object
    {
        public Material(string name) { this.name = name; }
        /// <summary>
        /// Gives only the name; Unity's Object.ToString adds the type in brackets after it.
        /// </summary>
        public override string ToString() { return name; }
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Keeps playing until Stop is called; a Unity particle system that does not loop also
        /// stops on its own when its duration ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Physics
    {
        /// <summary>No collisions between layers are simulated, so there is nothing to ignore.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>Axes and buttons are fed by the host, as a keyboard would.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> pressed = new HashSet<string>();
        internal static HashSet<string> down = new HashSet<string>();

        /// <summary>
        /// An axis that was never set reads 0 and a set value applies at once, whereas Unity throws
        /// for an axis that is not set up and smooths keyboard axes over several frames.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }

        /// <summary>Stand-in only: holds an axis at a value.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>Stand-in only: the button is down for the next frame.</summary>
        public static void Press(string buttonName) { pressed.Add(buttonName); }

        internal static void NextFrame()
        {
            down = new HashSet<string>(pressed);
            pressed.Clear();
        }

        internal static void Clear() { axes.Clear(); pressed.Clear(); down.Clear(); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public void Normalize() { this = normalized; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public override string ToString() { return $"({x:F2}, {y:F2}, {z:F2})"; }
    }

    public static class Mathf
    {
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// Stand-in only: the scene and the frame loop that the engine runs. As on a scene load, every
    /// Awake runs before any Start, and Start before a component's first Update; then each frame
    /// every Update on active objects and enabled behaviours.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly HashSet<Component> awoken = new HashSet<Component>();
        private static readonly HashSet<Component> started = new HashSet<Component>();

        /// <summary>Empties the scene, as loading another would.</summary>
        public static void Clear()
        {
            Objects.Clear();
            awoken.Clear();
            started.Clear();
            Input.Clear();
            Time.time = Time.deltaTime = 0f;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            Each(c => awoken.Add(c), "Awake", false);
            Each(c => started.Add(c), "Start", true);
            Each(c => true, "Update", true);
        }

        private static void Each(Func<Component, bool> firstTime, string message, bool enabledOnly)
        {
            foreach (Component c in Objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToList()))
            {
                if (c is MonoBehaviour b && (!enabledOnly || b.enabled) && c.gameObject.activeInHierarchy && firstTime(c))
                {
                    c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(c, null);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
