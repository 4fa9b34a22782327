// Stand-in for the Unity engine (not Unity's code): objects, components and the frame loop, with
// only what the game's scripts call. Engine is the host's side: it boots, builds the scenes that
// the host registers and runs frames of a fixed time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FRAME_TIME = 1.0f / 60.0f;

        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();

        internal static float _time;
        internal static string _sceneName;
        internal static string _nextScene;
        // Awakes held back while a scene is being built; null otherwise.
        internal static List<MonoBehaviour> _toAwake;
        internal static readonly List<(float at, MonoBehaviour owner, string method)> _invokes = new List<(float, MonoBehaviour, string)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> _routines = new List<(MonoBehaviour, IEnumerator)>();

        /// <summary>
        /// Calls every RuntimeInitializeOnLoadMethod(BeforeSceneLoad) of the game, then loads the
        /// first scene.
        /// </summary>
        public static void Boot(Assembly game, string firstScene)
        {
            foreach (MethodInfo method in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
                {
                    method.Invoke(null, null);
                }
            }
            SceneManagement.SceneManager.LoadScene(firstScene);
            Frame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FRAME_TIME); i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            if (_nextScene != null)
            {
                LoadNow();
            }

            List<MonoBehaviour> live = Object.FindObjectsOfType<MonoBehaviour>().Where(mb => mb.enabled).ToList();
            foreach (MonoBehaviour mb in live.Where(mb => !mb._started))
            {
                mb._started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in live)
            {
                Call(mb, "Update");
            }

            _time += FRAME_TIME;
            foreach (var invoke in _invokes.Where(i => i.at <= _time + 0.0001f).OrderBy(i => i.at).ToList())
            {
                _invokes.Remove(invoke);
                Call(invoke.owner, invoke.method);
            }
            foreach (var co in _routines.ToList())
            {
                if (!co.routine.MoveNext())
                {
                    _routines.Remove(co);
                }
            }

            // Unlike Unity's physics, each body here only drifts by its velocity once a frame
            // after the scripts run, with no gravity, collisions or rotation.
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                Vector3 p = body.transform.position;
                body.transform.position = new Vector3(p.x + body.velocity.x * FRAME_TIME, p.y + body.velocity.y * FRAME_TIME, p.z);
            }
            Input.Down.Clear();
            Input.Up.Clear();
        }

        private static void LoadNow()
        {
            string name = _nextScene;
            _nextScene = null;
            foreach (GameObject obj in Objects.Where(o => !o._keep).ToList())
            {
                obj._destroyed = true;
                Objects.Remove(obj);
            }
            // Objects are destroyed only here, so their pending Invokes and coroutines go with them.
            _invokes.RemoveAll(i => i.owner.gameObject._destroyed);
            _routines.RemoveAll(r => r.owner.gameObject._destroyed);

            _sceneName = name;
            Console.WriteLine("scene: " + name);
            _toAwake = new List<MonoBehaviour>();
            Scenes[name]();
            List<MonoBehaviour> built = _toAwake;
            _toAwake = null;
            foreach (MonoBehaviour mb in built)
            {
                Awake(mb);
            }
        }

        /// <summary>
        /// An Awake skipped because its object is hidden never runs later, since SetActive only
        /// sets a flag; Unity calls Awake when such an object is first activated.
        /// </summary>
        internal static void Awake(MonoBehaviour mb)
        {
            if (_toAwake != null)
            {
                _toAwake.Add(mb);
            }
            else if (mb.gameObject.activeInHierarchy)
            {
                Call(mb, "Awake");
            }
        }

        internal static void Call(Component target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(target, info.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only the given object is kept; unlike Unity, which keeps the children of the object too,
        /// each child here is destroyed at the next load unless marked itself.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target)._keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o._components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true;
        internal bool _keep;
        internal bool _destroyed;

        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.Objects.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            // Unlike Unity, a name containing a slash is not read as a path through the hierarchy;
            // it must equal one object's name.
            return Engine.Objects.Find(o => o.name == name && o.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Unlike Unity's default, this also returns components on hidden objects, searching depth
        /// first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found == null)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.name = name;
            component.gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour mb)
            {
                Engine.Awake(mb);
            }
            return component;
        }

        public void SetActive(bool value)
        {
            _active = value;
        }

        /// <summary>
        /// Calls the named method, private too, on each component that has it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Unlike Unity, which logs an error when no component has the method, a message with
            // no receiver does nothing here.
            foreach (Component component in _components.ToList())
            {
                Engine.Call(component, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        public void Invoke(string methodName, float time)
        {
            Engine._invokes.Add((Engine._time + time, this, methodName));
        }

        /// <summary>
        /// Runs to the first yield at once; the frame loop resumes it once a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine._routines.Add((this, routine));
            }
        }
    }

    /// <summary>
    /// Position is the world position; children do not follow their parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 position;

        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _children.GetEnumerator();
        }
    }
}
