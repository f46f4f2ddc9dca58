// Stand-in for the Unity engine's player loop: the host side that loads scenes (through the
// host's scene builder) and runs the scripts frame by frame, as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The host fills a scene by name with its objects and their inspector fields.
        public static Action<string> buildScene;
        public static string sceneName;
        public static bool quit;
        public static int frame;
        public static float time => frame * Time.deltaTime;

        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static string sceneToLoad;
        static bool endOfFrame;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public IEnumerator body;
            public Func<bool> until;
            public bool atEndOfFrame;
            public int frame;
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(o => o.activeInHierarchy);

        /// <summary>
        /// Drops the open scene's objects, has the host build the named scene, then wakes it.
        /// </summary>
        public static void LoadScene(string name)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            doomed.Clear();
            Physics.touching.Clear();
            sceneToLoad = null;
            sceneName = name;
            buildScene(name);
            Awake(Scripts());
        }

        // Takes an object and its children out of the scene, to serve as a prefab.
        public static GameObject Prefab(GameObject root)
        {
            objects.Remove(root);
            root.transform.children.ForEach(child => Prefab(child.gameObject));
            return root;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)MathF.Round(seconds / Time.deltaTime); i > 0 && !quit; i--)
            {
                Frame();
            }
        }

        static void Frame()
        {
            frame++;
            List<MonoBehaviour> scripts = Scripts();
            Awake(scripts);
            foreach (MonoBehaviour script in scripts.Where(s => !s.started && Running(s)))
            {
                script.started = true;
                Send(script, "Start");
            }
            // Each frame sends FixedUpdate exactly once and takes one Physics step; Unity runs as
            // many fixed steps as fit in the elapsed time, which may be none or several.
            scripts.ForEach(s => Send(s, "FixedUpdate"));
            Physics.Step();
            scripts.ForEach(s => Send(s, "Update"));
            Resume(scripts, false);
            endOfFrame = true;
            Resume(scripts, true);
            endOfFrame = false;
            doomed.ForEach(Kill);
            doomed.Clear();
            Input.keysDown.Clear();
            if (sceneToLoad != null)
            {
                LoadScene(sceneToLoad);
            }
        }

        static List<MonoBehaviour> Scripts() => Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        static bool Running(MonoBehaviour script) => !script.destroyed && script.gameObject.activeInHierarchy;

        static void Awake(List<MonoBehaviour> scripts)
        {
            foreach (MonoBehaviour script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                Send(script, "Awake");
            }
        }

        static void Resume(List<MonoBehaviour> scripts, bool atEndOfFrame)
        {
            foreach (MonoBehaviour script in scripts.Where(Running))
            {
                foreach (Routine routine in script.routines.Where(r => r.atEndOfFrame == atEndOfFrame && r.frame <= frame).ToList())
                {
                    Step(script, routine);
                }
            }
        }

        /// <summary>
        /// Runs a routine to its next yield and notes when that yield lets it go on.
        /// </summary>
        internal static void Step(MonoBehaviour script, Routine routine)
        {
            try
            {
                if (routine.until != null && !routine.until())
                {
                    return;
                }
                if (!routine.body.MoveNext())
                {
                    script.routines.Remove(routine);
                    return;
                }
                object wait = routine.body.Current;
                routine.until = (wait as WaitUntil)?.predicate;
                routine.atEndOfFrame = wait is WaitForEndOfFrame;
                routine.frame = frame + (wait is WaitForSeconds seconds ? Math.Max(1, (int)MathF.Ceiling(seconds.seconds / Time.deltaTime - 0.001f)) : routine.atEndOfFrame && !endOfFrame ? 0 : 1);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                script.routines.Remove(routine);
            }
        }

        /// <summary>
        /// Calls the script's method of that name, private ones included, if it has one; an
        /// exception is written to the log and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            if (!Running(script))
            {
                return;
            }
            if (!messages.TryGetValue((script.GetType(), message), out MethodInfo method))
            {
                method = messages[(script.GetType(), message)] = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static void Kill(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            gameObject.transform.children.ToList().ForEach(child => Kill(child.gameObject));
        }

        /// <summary>
        /// Copies an object, its children and components into the scene. Fields are copied as
        /// Unity serializes them (public or [SerializeField]); references to anything inside the
        /// copy point at the copy.
        /// </summary>
        internal static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = CopyObject(source, copies);
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component && p.Key is not Transform))
            {
                for (Type type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                        {
                            object value = field.GetValue(pair.Key);
                            // Only UnityEngine objects are remapped. An array, list or other
                            // reference value is shared with the source here, whereas Unity's
                            // Instantiate gives the copy its own.
                            field.SetValue(pair.Value, value is Object original && copies.TryGetValue(original, out Object inCopy) ? inCopy : value);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => c is not Transform))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform childCopy = CopyObject(child.gameObject, copies).transform;
                childCopy.parent = copy.transform;
                childCopy.localPosition = child.localPosition;
                childCopy.localRotation = child.localRotation;
                childCopy.localScale = child.localScale;
            }
            return copy;
        }
    }
}
