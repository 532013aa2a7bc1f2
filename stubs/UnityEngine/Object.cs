// Stand-in for the Unity engine: objects, game objects, components and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
#pragma warning disable 660, 661
    public class Object {
        internal bool _destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = ReferenceEquals(a, null) || a._destroyed;
            bool bIsNull = ReferenceEquals(b, null) || b._destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy._destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            var source = (GameObject)original;
            var clone = new GameObject(source.name + "(Clone)");
            clone.tag = source.tag;
            clone.SetActive(source.activeSelf);
            foreach (Component component in source.GetComponents<Component>()) {
                clone.Add((Component)component.Copy());
            }
            return clone;
        }

        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject;
            var component = obj as Component;
            // Destruction takes effect at once and leaves child objects alone. Unity waits until
            // the end of the frame and destroys the children with their parent.
            obj._destroyed = true;
            if (!ReferenceEquals(gameObject, null)) {
                Engine.Objects.Remove(gameObject);
                Engine.StopCoroutines(gameObject);
                foreach (Component part in gameObject.GetComponents<Component>()) {
                    part._destroyed = true;
                    part.Wake();
                }
            } else if (!ReferenceEquals(component, null)) {
                component.gameObject.Remove(component);
                component.Wake();
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var component = target as Component;
            (component != null ? component.gameObject : (GameObject)target)._kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only each object's own active flag is checked, not its parents'. Unity checks
            // activeInHierarchy.
            return Engine.Objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<T>()).ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        internal virtual void Wake()
        {
        }
    }

    public class Behaviour : Component {
        private bool _enabled = true;

        public bool enabled {
            get { return _enabled; }
            set { _enabled = value; Wake(); }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool _awake;
        internal bool _live;
        internal bool _started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Calls Awake once the object is active (held back while a scene builds), then OnEnable or
        /// OnDisable whenever being enabled, active and not destroyed changes.
        /// </summary>
        internal override void Wake()
        {
            if (!_awake && !_destroyed && !Engine.Building && gameObject.activeSelf) {
                _awake = true;
                Engine.Call(this, "Awake");
            }
            bool live = _awake && !_destroyed && enabled && gameObject.activeSelf;
            if (live == _live) {
                return;
            }
            _live = live;
            Engine.Call(this, live ? "OnEnable" : "OnDisable");
        }
    }

    public class GameObject : Object {
        private readonly List<Component> _components = new List<Component>();
        private bool _active = true;
        internal bool _kept;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            Add(new Transform());
            Engine.Register(this);
        }

        public Transform transform { get; private set; }
        public string tag { get; set; }
        public bool activeSelf { get { return _active; } }

        internal bool Kept {
            get { return _kept || (transform.parent != null && transform.parent.gameObject.Kept); }
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Engine.Serialize(component);
            return (T)Add(component);
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            var monoBehaviour = component as MonoBehaviour;
            if (monoBehaviour != null) {
                monoBehaviour._awake = monoBehaviour._live = monoBehaviour._started = false;
            }
            if (component is Transform) {
                _components.Remove(transform);
                transform = (Transform)component;
            }
            _components.Add(component);
            component.Wake();
            return component;
        }

        internal void Remove(Component component)
        {
            _components.Remove(component);
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            _active = value;
            if (!value) {
                Engine.StopCoroutines(this);
            }
            foreach (Component component in GetComponents<Component>()) {
                component.Wake();
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
        }
    }

    public class Transform : Component {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Transform parent { get; private set; }

        public Transform()
        {
            rotation = Quaternion.identity;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored and position is left unchanged. Unity keeps the world
            // position when that argument is true.
            this.parent = parent;
        }

        /// <summary>
        /// Turns so that rotation * forward points at the target, with worldUp as the up side.
        /// </summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var forward = System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(worldPosition.x - position.x, worldPosition.y - position.y, worldPosition.z - position.z));
            var right = System.Numerics.Vector3.Normalize(System.Numerics.Vector3.Cross(new System.Numerics.Vector3(worldUp.x, worldUp.y, worldUp.z), forward));
            var up = System.Numerics.Vector3.Cross(forward, right);
            var matrix = new System.Numerics.Matrix4x4(right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, forward.X, forward.Y, forward.Z, 0, 0, 0, 0, 1);
            var turn = System.Numerics.Quaternion.CreateFromRotationMatrix(matrix);
            rotation = new Quaternion(turn.X, turn.Y, turn.Z, turn.W);
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition { get; set; }
    }

    public class Camera : Behaviour {
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Serialize(asset);
            return asset;
        }
    }
}
