// Stand-in for the Unity engine: the host's side (scenes, frames, coroutines, the serializer) and Application, Time and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    /// <summary>
    /// What the host does around the scripts: builds registered scenes, runs frames and sets
    /// serialized fields as a scene file does.
    /// </summary>
    public static class Engine {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private class Routine {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public int NotBeforeFrame;
            public double ResumeAt;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<GameObject> _built = new List<GameObject>();
        private static readonly List<string> _sceneNames = new List<string>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<Routine> _routines = new List<Routine>();
        private static double _time;
        private static int _frame;

        internal static bool Building { get; private set; }

        public static void RegisterScene(string name, Action build)
        {
            _sceneNames.Add(name);
            _scenes[name] = build;
        }

        /// <summary>
        /// Destroys every object, kept ones too, forgets the scenes and sets the clock back to 0.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in Objects.ToArray()) {
                Object.Destroy(gameObject);
            }
            _routines.Clear();
            _sceneNames.Clear();
            _scenes.Clear();
            _time = 0;
            _frame = 0;
            Time.time = Time.deltaTime = 0;
            Application.loadedLevelName = null;
        }

        /// <summary>
        /// Sets a serialized field by name, private ones included, as a scene file does; an enum
        /// field takes its value's name.
        /// </summary>
        public static void SetField(object target, string name, object value)
        {
            FieldInfo field = Field(target.GetType(), name);
            field.SetValue(target, field.FieldType.IsEnum && value is string ? Enum.Parse(field.FieldType, (string)value) : value);
        }

        internal static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType) {
                FieldInfo field = type.GetField(name, Members);
                if (field != null) {
                    return field;
                }
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Gives each serialized field of UnityEvent, array, List, string or [Serializable] class
        /// type that is null an empty value, as Unity's serializer does.
        /// </summary>
        internal static void Serialize(object target)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(Members)) {
                    Type fieldType = field.FieldType;
                    if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || field.GetValue(target) != null) {
                        continue;
                    }
                    if (fieldType == typeof(string)) {
                        field.SetValue(target, "");
                    } else if (fieldType.IsArray) {
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    } else if (fieldType.IsClass && fieldType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(fieldType)) {
                        object value = Activator.CreateInstance(fieldType, true);
                        Serialize(value);
                        field.SetValue(target, value);
                    }
                }
            }
        }

        internal static void Register(GameObject gameObject)
        {
            Objects.Add(gameObject);
            if (Building) {
                _built.Add(gameObject);
            }
        }

        /// <summary>
        /// Calls the named magic method where the object's class has it, private ones included.
        /// </summary>
        internal static void Call(object target, string name, params object[] arguments)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType) {
                MethodInfo method = type.GetMethod(name, Members);
                if (method != null) {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                    return;
                }
            }
        }

        internal static void LoadLevel(string name)
        {
            foreach (GameObject gameObject in Objects.ToArray()) {
                if (!gameObject.Kept) {
                    Object.Destroy(gameObject);
                }
            }
            Application.loadedLevelName = name;
            _built.Clear();
            Building = true;
            try {
                Action build;
                // A name with no registered builder still clears the scene and becomes
                // loadedLevelName in this stub, while Unity logs an error and loads nothing for a
                // scene missing from the build.
                if (_scenes.TryGetValue(name, out build)) {
                    build();
                }
            } finally {
                Building = false;
            }
            // Awake and OnEnable, held back while building, in creation order.
            foreach (GameObject gameObject in _built.ToArray()) {
                gameObject.SetActive(gameObject.activeSelf);
            }
            foreach (MonoBehaviour behaviour in Live()) {
                // The index is the scene's position in RegisterScene order, -1 for an unregistered
                // name, while Unity passes the build index.
                Call(behaviour, "OnLevelWasLoaded", _sceneNames.IndexOf(name));
            }
        }

        /// <summary>
        /// Advances the clock by deltaTime and runs one frame: Start where due, Update, coroutines,
        /// then LateUpdate.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            _frame++;
            _time += deltaTime;
            Time.time = (float)_time;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Live()) {
                if (behaviour._live && !behaviour._started) {
                    behaviour._started = true;
                    Call(behaviour, "Start");
                }
            }
            CallStarted("Update");
            foreach (Routine routine in _routines.ToArray()) {
                if (_routines.Contains(routine) && _frame >= routine.NotBeforeFrame && _time >= routine.ResumeAt - 1e-6) {
                    Step(routine);
                }
            }
            CallStarted("LateUpdate");
        }

        /// <summary>
        /// Runs frames of deltaTime until the given seconds have passed.
        /// </summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            double end = _time + seconds - 1e-6;
            while (_time < end) {
                Frame(deltaTime);
            }
        }

        private static void CallStarted(string name)
        {
            foreach (MonoBehaviour behaviour in Live()) {
                if (behaviour._live && behaviour._started) {
                    Call(behaviour, name);
                }
            }
        }

        private static List<MonoBehaviour> Live()
        {
            return Objects.ToArray().SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b._live).ToList();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            _routines.Add(routine);
            Step(routine);
        }

        internal static void StopCoroutines(GameObject gameObject)
        {
            _routines.RemoveAll(r => ReferenceEquals(r.Owner.gameObject, gameObject));
        }

        private static void Step(Routine routine)
        {
            if (!routine.Body.MoveNext()) {
                _routines.Remove(routine);
                return;
            }
            var wait = routine.Body.Current as WaitForSeconds;
            routine.NotBeforeFrame = _frame + 1;
            routine.ResumeAt = _time + (wait != null ? wait.Seconds : 0);
        }
    }

    public class WaitForSeconds {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Application {
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name)
        {
            // The load completes inside this call in this stub, while Unity completes it only
            // after the current frame.
            Engine.LoadLevel(name);
        }
    }

    public static class Resources {
        /// <summary>
        /// Reads Resources/path.json beside the program: "m_Script" names the ScriptableObject
        /// class, the other keys its serialized fields.
        /// </summary>
        public static Object Load(string path)
        {
            // Only JSON files describing ScriptableObjects load in this stub, while Unity's
            // Resources.Load loads any asset type from a Resources folder.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) {
                return null;
            }
            using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file))) {
                string className = json.RootElement.GetProperty("m_Script").GetString();
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                foreach (JsonProperty property in json.RootElement.EnumerateObject()) {
                    if (property.Name != "m_Script") {
                        FieldInfo field = Engine.Field(type, property.Name);
                        field.SetValue(asset, property.Value.Deserialize(field.FieldType));
                    }
                }
                return asset;
            }
        }
    }
}
