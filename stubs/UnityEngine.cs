// Stand-in for the Unity engine (UnityEngine and its SceneManagement, UI and UIElements
// namespaces), written from what src/ calls: objects, components, the transform hierarchy,
// animators, time, input and the rest. Engine.cs runs the frames; Physics.cs does the physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool destroyed { get; set; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        static bool Alive(Object o) => o is not null && !o.destroyed;

        /// <summary>
        /// Copies the original's object with its children and components at the position and
        /// rotation given, and gives back the copy of the original.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Engine.Copy(source, copies);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)copies[original];
        }

        /// <summary>
        /// Destroying a component here queues its whole game object, unlike Unity, where Destroy on
        /// a component removes only that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add(obj as GameObject ?? (obj as Component).gameObject);

        public static T FindObjectOfType<T>() where T : Object => Engine.Live().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool destroyed => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        // A new object belongs to the open scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake at once when AddComponent adds a script; this stub only creates the
            // component, sets its object and lists it.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string tag) => this.tag == tag;
        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// scripts when it is switched.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform _parent;
        internal List<Transform> children = new List<Transform>();

        // Setting the parent keeps the world position, rotation and scale.
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale;
                Quaternion worldRotation = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                localScale = _parent is null ? worldScale : Divide(worldScale, _parent.lossyScale);
            }
        }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : _parent.rotation.inverse * value;
        }

        internal Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent is null ? inParent : _parent.TransformPoint(inParent);
        }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = _parent is null ? point : _parent.InverseTransformPoint(point);
            return Divide(localRotation.inverse * (inParent - localPosition), localScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        // Rotations are in the object's own space.
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal List<Engine.Routine> routines = new List<Engine.Routine>();

        // Runs the routine to its first yield at once; the frame loop resumes it from there.
        public void StartCoroutine(IEnumerator routine)
        {
            var started = new Engine.Routine { body = routine };
            routines.Add(started);
            // Unity's StartCoroutine gives back a Coroutine that can later be stopped; this one
            // gives back nothing.
            Engine.Step(this, started);
        }

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        /// <summary>
        /// Unity's print logs through Debug.Log; this one writes to standard error, which stays out
        /// of the standard output the tests read for sound lines.
        /// </summary>
        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class SerializeField : Attribute
    {
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is ignored here, while in Unity it labels the fields below it in the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// Plays a state by name and keeps its parameters; the clip playing is the state's own.
    /// </summary>
    public class Animator : Component
    {
        public string state = "";
        public float speed = 1;
        public bool enabled = true;
        public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// SetBool and SetTrigger only store the value and Play only records the name, so unlike
        /// Unity no parameter ever moves the animator to another state.
        /// </summary>
        public void SetBool(string parameter, bool value) => parameters[parameter] = value;
        public void SetTrigger(string parameter) => parameters[parameter] = true;
        /// <summary>
        /// The layer index is ignored, unlike Unity, where each layer reports its own clips.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state } } };
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class AnimationClip : Object
    {
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class ScriptableObject : Object
    {
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Pow(float f, float p) => MathF.Pow(f, p);
    }

    /// <summary>
    /// Seeded, so that runs repeat.
    /// </summary>
    public static class Random
    {
        static System.Random generator = new System.Random(1);

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)(generator.Next(16777217) / 16777216.0);
    }

    // Fifty frames per game second.
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode
    {
        Space,
        Q,
        E,
        Mouse0
    }

    /// <summary>
    /// Set by the host: an axis holds its value until changed; a key is down for one frame.
    /// </summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void Press(KeyCode key) => keysDown.Add(key);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => keysDown.Contains(KeyCode.Mouse0 + button);
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        // Stops the game loop; the process that hosts it goes on.
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // A path loads the scene named by its last part, at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName.Substring(sceneName.LastIndexOf('/') + 1);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }
}

namespace UnityEngine.UIElements
{
    public class Button
    {
    }
}
