// Stand-in for the Unity engine, which is the host and is not rebuilt: only the members that the
// scripts, their added classes and the example call. No physics, rendering or world-space hierarchy
// math; what a player would see or hear is printed as one line when it happens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed && (!(obj is Component component) || component.gameObject);
        }

        /// <summary>
        /// Destruction takes effect at once in this stub and prints the object's name; Unity defers
        /// the actual destruction to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            Console.WriteLine("destroyed: " + obj.name);
            obj.Remove();
        }

        internal virtual void Remove()
        {
            this.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => this.gameObject.transform;
    }

    public class GameObject : Object
    {
        public Transform transform;

        public bool activeSelf = true;

        List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            this.transform = this.AddComponent<Transform>();
        }

        public bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == this.activeSelf)
                return;
            this.activeSelf = value;
            Console.WriteLine((value ? "shown: " : "hidden: ") + this.name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = this.name };
            this.components.Add(component);
            if (component is MonoBehaviour behaviour)
                MonoBehaviour.all.Add(behaviour);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return this.components.FirstOrDefault(type.IsInstanceOfType);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in this.components.OfType<MonoBehaviour>().ToArray())
                received |= behaviour.Call(methodName, value);
            if (!received)
                Console.WriteLine("SendMessage " + methodName + " has no receiver!");
        }

        internal override void Remove()
        {
            base.Remove();
            foreach (Transform child in this.transform.children.ToArray())
                child.gameObject.Remove();
            this.transform.parent = null;
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// This is a plain world position: giving a Transform a parent does not make it follow that
        /// parent, unlike Unity, where a child moves with its parent.
        /// </summary>
        public Vector3 position;

        public Quaternion rotation = Quaternion.identity;

        internal List<Transform> children = new List<Transform>();

        Transform parentTransform;

        public Transform parent
        {
            get => this.parentTransform;
            set
            {
                this.parentTransform?.children.Remove(this);
                this.parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 up => this.rotation * new Vector3(0, 1, 0);

        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        public int GetChildCount()
        {
            return this.children.Count;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            this.rotation = this.rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    public class MonoBehaviour : Component
    {
        internal static List<MonoBehaviour> all = new List<MonoBehaviour>();

        internal static List<(MonoBehaviour behaviour, string methodName, float time, float repeatRate)> invokes = new List<(MonoBehaviour, string, float, float)>();

        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            this.InvokeRepeating(methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add((this, methodName, Time.time + time, repeatRate));
        }

        internal bool Call(string methodName, object value = null)
        {
            MethodInfo method = this.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method == null)
                return false;
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            return true;
        }
    }

    /// <summary>
    /// The frame loop. Run is the one entry that is not the engine's own API: the example calls it to
    /// run frames for a number of seconds.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        public static void Run(float seconds)
        {
            Wake();
            for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
            {
                Time.deltaTime = FrameTime * Time.timeScale;
                Time.time += Time.deltaTime;
                Each("Update");
                foreach (var invoke in MonoBehaviour.invokes.Where(invoke => invoke.time <= Time.time).ToArray())
                {
                    MonoBehaviour.invokes.Remove(invoke);
                    if (invoke.repeatRate > 0)
                        MonoBehaviour.invokes.Add((invoke.behaviour, invoke.methodName, invoke.time + invoke.repeatRate, invoke.repeatRate));
                    if (invoke.behaviour)
                        invoke.behaviour.Call(invoke.methodName);
                }
                Each("LateUpdate");
                Wake();
            }
        }

        // Awake for each behaviour on an active object, then Start, each once.
        internal static void Wake()
        {
            foreach (MonoBehaviour behaviour in Live().Where(behaviour => !behaviour.awoken))
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
            foreach (MonoBehaviour behaviour in Live().Where(behaviour => behaviour.awoken && !behaviour.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
        }

        static void Each(string methodName)
        {
            foreach (MonoBehaviour behaviour in Live().Where(behaviour => behaviour.started))
                behaviour.Call(methodName);
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return MonoBehaviour.all.ToArray().Where(behaviour => behaviour && behaviour.gameObject.activeInHierarchy);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        // Rotates v by the unit quaternion (u, w): v + 2w(u x v) + 2u x (u x v).
        internal static Vector3 Rotate(Vector3 u, float w, Vector3 v)
        {
            Vector3 t = Cross(u, v) * 2;
            return v + t * w + Cross(u, t);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // As the engine: around z, then x, then y, in degrees.
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(y, new Vector3(0, 1, 0)) * Axis(x, new Vector3(1, 0, 0)) * Axis(z, new Vector3(0, 0, 1));
        }

        static Quaternion Axis(float degrees, Vector3 axis)
        {
            double half = degrees * Math.PI / 360;
            Vector3 v = axis * (float)Math.Sin(half);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.Rotate(new Vector3(q.x, q.y, q.z), q.w, v);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The values are kept in memory only, and DeleteAll clears them; Unity's PlayerPrefs are
        /// saved and persist between runs.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return ints.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
            Console.WriteLine("PlayerPrefs " + key + " = " + value);
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public static class Time
    {
        static float scale = 1;

        public static float deltaTime;

        public static float time;

        public static float timeScale
        {
            get => scale;
            set
            {
                if (value != scale)
                    Console.WriteLine("timeScale " + value);
                scale = value;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        // The upper bound is left out.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("sound: " + this.clip.name);
        }
    }

    public class AudioListener : Component
    {
    }

    public class WheelCollider : Component
    {
        /// <summary>
        /// In this stub rpm is a plain writable field with no physics behind it; in Unity rpm is
        /// read-only and is computed by the wheel simulation.
        /// </summary>
        public float rpm;

        public float suspensionDistance;

        public float motorTorque;
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string value;

        public string text
        {
            get => this.value;
            set
            {
                this.value = value;
                Console.WriteLine("text " + this.name + ": " + value);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // The scene before is unloaded; whoever handles sceneLoaded builds the new one, which then
        // gets Awake and Start.
        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("scene loaded: " + sceneName);
            // The load happens at once, inside this call, and the old scene's objects are not
            // destroyed but only dropped from the update and invoke lists. Unity loads the scene
            // in the next frame and destroys the old scene's objects.
            MonoBehaviour.all.Clear();
            MonoBehaviour.invokes.Clear();
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
            Engine.Wake();
        }
    }
}
