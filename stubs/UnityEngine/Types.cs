// Stand-in for the Unity engine: math types, Debug, Screen, animation, sound and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var turned = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(point.x, point.y, point.z), new System.Numerics.Quaternion(rotation.x, rotation.y, rotation.z, rotation.w));
            return new Vector3(turned.X, turned.Y, turned.Z);
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
    }

    public struct RaycastHit {
    }

    public static class Mathf {
        public static int Clamp(int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }

    public static class Random {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }
    }

    public static class Debug {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Screen {
        public static bool lockCursor { get; set; }
    }

    /// <summary>
    /// Plays nothing; keeps the state last played, the bools and the triggers set.
    /// </summary>
    public class Animator : Behaviour {
        public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        public readonly List<string> Triggers = new List<string>();

        public string State { get; private set; }

        public void Play(string stateName)
        {
            State = stateName;
        }

        public void SetBool(string name, bool value)
        {
            Bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            // Unity clears a trigger once a transition uses it. Here each call only appends the
            // name, so Triggers keeps every call, repeats included.
            Triggers.Add(name);
        }
    }

    /// <summary>
    /// Plays nothing; keeps the clips it was asked to play.
    /// </summary>
    public class AudioSource : Behaviour {
        public readonly List<AudioClip> Played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            Played.Add(clip);
        }
    }

    public class AudioClip : Object {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute {
    }

    public class SpaceAttribute : Attribute {
        public SpaceAttribute(float height)
        {
        }
    }

    public class TextAreaAttribute : Attribute {
    }

    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header)
        {
        }
    }

    public class MultilineAttribute : Attribute {
    }

    public class RequireComponent : Attribute {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
