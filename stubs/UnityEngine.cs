// Stand-in for the Unity engine, not Unity's code: only the types and members that src/ calls,
// written from those calls. No renderer, no audio device, no real physics; Engine.cs runs them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public enum KeyCode { Space, Escape }

    public enum ForceMode2D { Impulse }

    public class HideInInspector : Attribute { }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only GameObjects can be destroyed here; a component throws InvalidCastException, whereas
        /// Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        public static Object FindObjectOfType(Type type) =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;

        /// <summary>
        /// Awake and Start wait for the next frame here, while Unity runs Awake inside AddComponent
        /// on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            Engine.Objects.Where(o => o.activeInHierarchy && o.IsIn(this)).SelectMany(o => o.components.OfType<T>()).ToArray();

        internal bool IsIn(GameObject root) => this == root || transform.parent != null && transform.parent.gameObject.IsIn(root);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position is a plain world field: moving a parent leaves its children in place, unlike
        /// Unity's Transform.
        /// </summary>
        public Vector3 position;
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Camera : Component
    {
        /// <summary>
        /// The first shown Camera is returned whatever its tag, while Unity looks for the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => (Camera)FindObjectOfType(typeof(Camera));
    }

    public class Canvas : Component { }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> _bools = new();

        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.GetValueOrDefault(name);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal readonly HashSet<Collider2D> contacts = new(), overlaps = new();

        public void AddForce(Vector2 force, ForceMode2D mode) => velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
    }

    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, whereas in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Input
    {
        internal static KeyCode? Down, Up;

        public static bool GetKeyDown(KeyCode key) => Down == key;
        public static bool GetKeyUp(KeyCode key) => Up == key;
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.Quitting = true;
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public ButtonClickedEvent onClick = new();

        public class ButtonClickedEvent
        {
            private readonly List<Action> _listeners = new();

            public void AddListener(Action listener) => _listeners.Add(listener);
            public void Invoke() => _listeners.ForEach(listener => listener());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, as the engine's does.</summary>
        public static void LoadScene(string sceneName) => Engine.NextScene = sceneName;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
