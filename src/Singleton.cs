using UnityEngine;

/// <summary>
/// The T already in the scene, else a new GameObject named after T holding a new T, kept across
/// scene loads.
/// </summary>
public class Singleton<T> where T : MonoBehaviour {
    private static T _instance;

    public static T Instance {
        get {
            if (_instance == null) {
                _instance = Object.FindObjectOfType<T>();
            }
            if (_instance == null) {
                var gameObject = new GameObject(typeof(T).Name);
                _instance = gameObject.AddComponent<T>();
                Object.DontDestroyOnLoad(gameObject);
            }
            return _instance;
        }
    }
}
