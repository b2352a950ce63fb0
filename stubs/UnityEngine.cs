// Stand-in for the Unity engine (UnityEngine): only the members that src/ calls, with Unity's semantics where
// the scripts rely on them, and the few a host needs to drive them (PlayerLoop, Input.held, Animator.parameters).
// It renders nothing and detects no collisions: contacts, taps and animation events come from the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>A copy named "<name>(Clone)" with the original's tag, active state and components, placed there.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.components.Clear();
            foreach (var component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.started = false;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var behaviour in copy.components.OfType<MonoBehaviour>().ToList()) behaviour.Send("Awake");
            return copy;
        }

        /// <summary>The object leaves the scene after t seconds of game time.</summary>
        public static void Destroy(GameObject obj, float t = 0f) => Pending.Add(obj, t, obj.Remove);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Calls the method, public or private, on each MonoBehaviour of the object that has one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) received |= behaviour.Send(methodName, value);
            if (!received) Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => scene.FirstOrDefault(o => o.activeSelf && o.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(o => o.activeSelf && o.tag == tag).ToArray();

        internal void Remove()
        {
            destroyed = true;
            scene.Remove(this);
            Pending.all.RemoveAll(p => p.owner == this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        /// <summary>Runs the method once that much game time has passed, even if this behaviour was disabled meanwhile.</summary>
        public void Invoke(string methodName, float time) => Pending.Add(gameObject, time, () => Send(methodName));

        /// <summary>Calls the method if this script has it, with the value as its first parameter and the defaults of any
        /// others (a host's tap carries one value at most); an exception from it is written to standard error.</summary>
        internal bool Send(string methodName, object value = null)
        {
            var key = (GetType(), methodName);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method == null) return false;
            try
            {
                method.Invoke(this, method.GetParameters().Select((p, i) => i == 0 && value is IConvertible ? Convert.ChangeType(value, p.ParameterType)
                    : i == 0 ? value : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            }
            catch (Exception e)
            {
                Console.Error.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
            }
            return true;
        }
    }

    /// <summary>An invoke or a delayed destroy, due at a moment of game time.</summary>
    class Pending
    {
        internal static readonly List<Pending> all = new List<Pending>();
        internal double due;
        internal GameObject owner;
        internal Action run;

        internal static void Add(GameObject owner, float delay, Action run) =>
            all.Add(new Pending { due = Time.now + delay, owner = owner, run = run });
    }

    /// <summary>For the host: the frames, and the objects of the loaded scene.</summary>
    public static class PlayerLoop
    {
        public static IReadOnlyList<GameObject> objects => GameObject.scene;

        /// <summary>One frame of the given real seconds, over a copy of the active objects in creation order.</summary>
        public static void RunFrame(float realSeconds)
        {
            Time.deltaTime = realSeconds * Time.timeScale;
            Time.now += Time.deltaTime;
            var current = GameObject.scene.ToList();
            foreach (var behaviour in Live(current)) if (!behaviour.started) { behaviour.started = true; behaviour.Send("Start"); }
            foreach (var behaviour in Live(current)) if (behaviour.started) behaviour.Send("Update");
            foreach (var pending in Pending.all.Where(p => p.due <= Time.now).OrderBy(p => p.due).ToList())
                if (Pending.all.Remove(pending)) pending.run();
            foreach (var behaviour in Live(current)) if (behaviour.started) behaviour.Send("LateUpdate");
        }

        static IEnumerable<MonoBehaviour> Live(List<GameObject> current) =>
            from o in current
            from behaviour in o.components.OfType<MonoBehaviour>().ToList()
            where o.activeSelf && !o.destroyed && behaviour.enabled
            select behaviour;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * Vector3.forward;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public Vector3 normalized => this * (1 / (float)Math.Sqrt(Dot(this, this)));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Degrees about z, then x, then y, as in Unity.</summary>
        public static Quaternion Euler(float x, float y, float z) => Axis(y, Vector3.up) * Axis(x, new Vector3(1, 0, 0)) * Axis(z, Vector3.forward);

        static Quaternion Axis(float degrees, Vector3 axis)
        {
            double half = degrees * Math.PI / 360;
            var v = axis * (float)Math.Sin(half);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Time
    {
        internal static double now;
        public static float timeScale = 1f;
        /// <summary>The frame's real seconds times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        /// <summary>Game time since the program started.</summary>
        public static float time => (float)now;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class Input
    {
        /// <summary>The keys that the host holds.</summary>
        public static readonly HashSet<string> held = new HashSet<string>();
        public static bool GetKey(string name) => held.Contains(name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>Draws only in Unity's editor.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        /// <summary>Unity's default Force mode over one 0.02 s physics step.</summary>
        public void AddForce(Vector3 force) => velocity = velocity + force * (0.02f / mass);
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class CharacterController : Collider
    {
        /// <summary>Set by the host, as the physics would.</summary>
        public bool isGrounded = true;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider of an active object whose sphere the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (var collider in GameObject.scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled))
            {
                float radius = collider is SphereCollider sphere ? sphere.radius : 0.5f;
                var toCenter = collider.transform.position - ray.origin;
                float along = Vector3.Dot(toCenter, ray.direction);
                float aside = Vector3.Dot(toCenter, toCenter) - along * along;
                if (Vector3.Dot(toCenter, toCenter) <= radius * radius || along < 0 || aside > radius * radius) continue;
                float distance = along - (float)Math.Sqrt(radius * radius - aside);
                if (distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The parameters set so far; a set trigger stays true.</summary>
        public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        /// <summary>The last state played, for a host to show.</summary>
        public string state;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void Play(string stateName) => state = stateName;
    }

    public class Camera : Behaviour { }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class LineRenderer : Component { }

    public class AudioSource : Behaviour { }
}
