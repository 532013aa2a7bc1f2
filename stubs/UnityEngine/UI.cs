// Stand-in for the Unity engine: UnityEvent, UnityAction and the UI components that the game's screens use.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray()) {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray()) {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        private Color _color = Color.white;

        public Color color {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class Text : Graphic {
        private string _text = "";

        public string text {
            get { return _text; }
            set { _text = value; }
        }
    }

    public class Image : Graphic {
    }

    public class Slider : MonoBehaviour {
        private float _value;
        private readonly UnityEvent<float> _onValueChanged = new UnityEvent<float>();

        public UnityEvent<float> onValueChanged { get { return _onValueChanged; } }

        /// <summary>
        /// onValueChanged is invoked only when the value changes.
        /// </summary>
        public float value {
            get { return _value; }
            // Unity clamps the value to minValue and maxValue (0 and 1 unless set) and can round
            // it to whole numbers. This stub keeps any float as given.
            set {
                if (_value == value) {
                    return;
                }
                _value = value;
                _onValueChanged.Invoke(value);
            }
        }
    }
}
