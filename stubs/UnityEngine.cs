// A stand-in for the Unity engine, with no physics or rendering: what the scripts and the example
// use, and the frame loop (SceneManager.RunFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only null tests false here; Unity also treats destroyed objects as false.
    /// </summary>
    public class Object { public static implicit operator bool(Object o) => o != null; }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public string tag;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject() { transform = AddComponent<Transform>(); SceneManager.objects.Add(this); }
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
        public T GetComponent<T>() where T : Component => components.Find(c => c is T) as T;
        /// <summary>
        /// An undefined tag gives null here, while Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => SceneManager.objects.Find(o => o.activeSelf && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { public bool enabled = true; internal bool awoken, started; }

    public class Transform : Component
    {
        /// <summary>
        /// position and localPosition are separate fields here, with no parent linking them as in
        /// Unity.
        /// </summary>
        public Vector3 position, localPosition;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public void Translate(Vector3 translation) => position += rotation * translation;
    }

    public class Rigidbody : Component
    {
        public Vector3 centerOfMass, velocity;
        /// <summary>
        /// Adds the force straight to velocity, ignoring mass and time step, unlike Unity, which
        /// applies it in the physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force;
    }

    public class WheelCollider : Component
    {
        public float steerAngle, motorTorque;
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
    }

    public class ParticleSystem : Component
    {
        bool emitting;
        public EmissionModule emission => new EmissionModule { system = this };
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Stop() => isPlaying = false;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static KeyCode pressed;
        public static bool GetKeyDown(KeyCode key) => key == pressed;
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// A fixed 0.02 seconds scaled by timeScale, not the measured frame time Unity gives.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, float> prefs = new();
        public static float GetFloat(string key) => prefs.GetValueOrDefault(key);
        /// <summary>
        /// Reads the float store, so a key set with SetFloat gives its truncated value; Unity keeps
        /// int and float keys apart and would give 0.
        /// </summary>
        public static int GetInt(string key) => (int)GetFloat(key);
        public static void SetFloat(string key, float value) => prefs[key] = value;
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float x = 2 * (q.y * v.z - q.z * v.y), y = 2 * (q.z * v.x - q.x * v.z), z = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * x + q.y * z - q.z * y, v.y + q.w * y + q.z * x - q.x * z, v.z + q.w * z + q.x * y - q.y * x);
        }
        /// <summary>
        /// The result is not normalized here, unlike Unity's Quaternion.Lerp.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t), Mathf.Lerp(a.w, b.w, t));
    }

    public class HideInInspector : Attribute { }
    public class WaitForEndOfFrame { }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }

    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        public float value { get; set => field = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static Action<string> builder; // the host's: builds a scene's objects, as its scene file would
        internal static readonly List<GameObject> objects = new();
        static readonly List<IEnumerator> coroutines = new();
        static string active = "", next;
        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string name) => next = name;
        public static void LoadSceneAsync(string name) => next = name;

        public static void RunFrame(KeyCode key = KeyCode.None)
        {
            if (next != null)
            {
                objects.Clear();
                coroutines.Clear();
                (active, next) = (next, null);
                builder(active);
            }
            Input.pressed = key;
            var behaviours = objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var b in behaviours.Where(b => b.enabled && !b.started))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine && routine.MoveNext())
                {
                    coroutines.Add(routine);
                }
            }
            foreach (var b in behaviours.Where(b => b.enabled))
            {
                Call(b, "Update");
            }
            coroutines.RemoveAll(routine => !routine.MoveNext());
            Input.pressed = KeyCode.None;
        }

        static object Call(MonoBehaviour b, string name) =>
            b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
    }
}
