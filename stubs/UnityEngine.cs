// A plain stand-in of the Unity engine, not Unity: only the members that the scripts, the example and the tests
// call, and Engine, the frame loop that plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal virtual bool Alive => !destroyed;
        public static implicit operator bool(Object o) => o != null && o.Alive;

        // art is not copied: the copy is a blank placeholder with the original's name
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = new GameObject(original.name);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }
        public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Engine.time + t));
    }

    public class GameObject : Object
    {
        public string tag;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }
        public GameObject gameObject => this;
        /// <summary>
        /// Only this flag changes; unlike Unity, children of an inactive object keep running, since
        /// RunFrame checks each object's own activeSelf.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            List<Component> receivers = components.Where(c => Engine.Method(c, methodName) != null).ToList();
            // With RequireReceiver and no receiver, this stub throws MissingMethodException,
            // whereas Unity prints an error.
            if (receivers.Count == 0 && options == SendMessageOptions.RequireReceiver)
                throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
            receivers.ForEach(c => Engine.Call(c, methodName, value));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        /// <summary>
        /// A component is alive while its GameObject is, so Destroy on a component alone neither
        /// makes it test false nor stops its updates, unlike Unity, which removes it.
        /// </summary>
        internal override bool Alive => gameObject.Alive;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName) => Engine.Resume((IEnumerator)Engine.Call(this, methodName));
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        Transform parentTransform;
        List<Transform> children = new();

        public Vector3 forward => rotation.forward;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform parent
        {
            get => parentTransform;
            // Setting parent only relinks the child lists; positions stay independent, so unlike
            // Unity a child does not follow its parent.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    // a rotation is held only as the way that it faces
    public struct Quaternion
    {
        internal Vector3 forward;
        public static Quaternion identity => new Quaternion { forward = Vector3.forward };
        public static Quaternion LookRotation(Vector3 forward) =>
            forward.magnitude == 0 ? identity : new Quaternion { forward = forward * (1 / forward.magnitude) };
        /// <summary>
        /// Blends the two facings linearly and renormalises, whereas Unity interpolates along the
        /// sphere, so the halfway steps differ in angle.
        /// </summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            LookRotation(a.forward + (b.forward - a.forward) * Math.Clamp(t, 0f, 1f));
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
        public bool Contains(Vector3 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }

    public enum TouchPhase { Began, Ended }
    public enum KeyCode { LeftArrow, RightArrow }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        // set by the host, for one frame
        public static List<Touch> touches = new();
        public static HashSet<KeyCode> keysDown = new(), keysUp = new();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public static class Screen { public static int width = 800, height = 480; }
    public static class Time { public static float deltaTime, timeScale = 1f; }
    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> ints = new();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application
    {
        public static int loadedLevel;
        /// <summary>
        /// Only records the index; unlike Unity, no scene is loaded and every object stays.
        /// </summary>
        public static void LoadLevel(int index) => loadedLevel = index;
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public List<AudioClip> played = new();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }
    public class Animation : Behaviour
    {
        public string crossFaded;
        public void CrossFade(string animation) => crossFaded = animation;
    }
    public class Rigidbody : Component
    {
        public Vector3 force;
        /// <summary>
        /// Only sums forces; unlike Unity, nothing moves the body.
        /// </summary>
        public void AddForce(Vector3 f) => force += f;
    }
    public class Collider : Component { }
    public class Collision
    {
        public GameObject gameObject;
        public Collision(GameObject other) => gameObject = other;
    }
    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // the host's part: one frame of the engine, and an empty scene
    public static class Engine
    {
        internal static List<GameObject> objects = new();
        internal static List<(Object obj, float at)> destroys = new();
        static List<(IEnumerator routine, float at)> routines = new();
        internal static float time;

        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            List<Behaviour> running = objects.Where(o => o && o.activeSelf).SelectMany(o => o.components).OfType<Behaviour>().Where(b => b.enabled).ToList();
            foreach (Behaviour b in running.Where(b => !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (Behaviour b in running.Where(b => b && b.enabled))
                Call(b, "Update");
            var dueRoutines = routines.FindAll(r => r.at <= time);
            routines.RemoveAll(r => r.at <= time);
            dueRoutines.ForEach(r => Resume(r.routine));
            destroys.FindAll(d => d.at <= time).ForEach(d => d.obj.destroyed = true);
            destroys.RemoveAll(d => d.at <= time);
            Input.touches.Clear();
            Input.keysDown.Clear();
            Input.keysUp.Clear();
        }

        public static void Reset()
        {
            objects.Clear();
            destroys.Clear();
            routines.Clear();
            PlayerPrefs.ints.Clear();
            time = 0;
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
        }

        // a script's method by name, private ones too, as the engine calls them
        internal static MethodInfo Method(object target, string name) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        internal static object Call(object target, string name, params object[] args) =>
            Method(target, name)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;

        // the engine's navigation, at its plainest: straight towards the destination
        void Update() => transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
