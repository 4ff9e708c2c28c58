// Stand-in for the Unity engine, not Unity's code: only the members that src/ calls, written from those calls,
// and Host, the frame and scene loading that the engine does. No rendering, no sound output, and no physics
// beyond moving each Rigidbody2D by its velocity: contacts come from the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class Object
{
    public string name;
    internal bool destroyed;
    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => o is Object b && this == b;
    public override int GetHashCode() => base.GetHashCode();
    /// <summary>
    /// Destroy only queues the object, and EndFrame kills only queued GameObjects, so destroying a
    /// component removes nothing here, unlike Unity, which removes that component.
    /// </summary>
    public static void Destroy(Object obj) => Host.doomed.Add(obj);
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    /// <summary>
    /// The clone is a bare GameObject with only the name, tag, position and rotation, unlike Unity,
    /// which copies every component and child of the original.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = new GameObject(original.name + "(Clone)") { tag = original.tag };
        g.transform.position = position;
        g.transform.rotation = rotation;
        return g;
    }
    public static T FindObjectOfType<T>() where T : Object =>
        Enumerable.Reverse(Host.objects).Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    public bool activeSelf { get; private set; } = true;
    internal bool kept;
    readonly List<Component> components = new List<Component>();
    public GameObject(string name)
    {
        this.name = name;
        components.Add(transform = new Transform { gameObject = this, name = name });
        Host.objects.Add(this);
    }
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Only the flag changes: no Awake, OnEnable or OnDisable runs here, unlike Unity, which calls
    /// them as the object turns on or off.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this, name = name };
        components.Add(c);
        if (activeInHierarchy) (c as MonoBehaviour)?.Call("Awake");
        return c;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    /// <summary>
    /// A method that no component has is skipped silently, unlike Unity, which by default logs an
    /// error when there is no receiver.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var b in GetComponents<MonoBehaviour>()) b.Call(methodName, value);
    }
    internal void Kill()
    {
        destroyed = true;
        components.ForEach(c => c.destroyed = true);
        Host.objects.Remove(this);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    internal void Call(string method, params object[] args)
    {
        var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
    }
    public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
}

// A child keeps its world position when parented, then moves with its parent.
public class Transform : Component
{
    Vector3 local;
    Transform up;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion rotation = Quaternion.identity;
    /// <summary>
    /// World position is the parent's position plus the local offset, with no parent rotation or
    /// scale, unlike Unity, which applies both.
    /// </summary>
    public Vector3 position
    {
        get => up == null ? local : up.position + local;
        set => local = up == null ? value : value - up.position;
    }
    public Transform parent
    {
        get => up;
        set { var p = position; up = value; position = p; }
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 left => new Vector2(-1, 0);
    public static Vector2 right => new Vector2(1, 0);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var d = target - current;
        return d.magnitude <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / d.magnitude);
    }
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public Vector3 eulerAngles;
    public static Quaternion identity => default;
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
}

public static class Mathf
{
    public static float Round(float f) => (float)Math.Round(f);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float Abs(float f) => Math.Abs(f);
    public static bool Approximately(float a, float b) => Math.Abs(a - b) < 1e-6f;
    public static float Sin(float f) => (float)Math.Sin(f);
}

public static class Time
{
    public static float deltaTime, time, timeScale = 1;
}

public enum KeyCode { A, D, L, LeftArrow, RightArrow, Space }

// Keys are held and pressed by the host; GetKeyDown is true for the frame a key went down.
public static class Input
{
    public static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
    internal static bool reset;
    /// <summary>
    /// The axis name is ignored and the value jumps straight to -1, 0 or 1, unlike Unity's keyboard
    /// axes, which ease towards it.
    /// </summary>
    public static float GetAxis(string axisName) => reset ? 0 : Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow);
    static int Held(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1 : 0;
    public static bool GetKeyDown(KeyCode key) => !reset && down.Contains(key);
    public static bool GetKeyDown(string name) => GetKeyDown(Enum.Parse<KeyCode>(name, true));
    public static void ResetInputAxes() => reset = true;
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
    public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static void SetFloat(string key, float value) => prefs[key] = value;
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void DeleteKey(string key) => prefs.Remove(key);
    public static void DeleteAll() => prefs.Clear();
}

public static class Debug
{
    public static List<string> logs = new List<string>();
    public static void Log(object message) => logs.Add(message.ToString());
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Application
{
    public static void Quit() => Host.quit = true;
}

public static class Gizmos
{
    public static List<string> lines = new List<string>();
    public static void DrawLine(Vector3 from, Vector3 to) => lines.Add(from + "-" + to);
}

public class Sprite : Object { }

public class Mesh : Object
{
    public Vector3[] vertices;
}

public class AudioSource : Behaviour
{
    /// <summary>
    /// Nothing plays on awake here, only through Play, unlike Unity, which starts a source with
    /// this flag when it becomes active.
    /// </summary>
    public bool playOnAwake = true;
    public void Play() => Host.played.Add(name);
}

public class Animator : Behaviour
{
    public Dictionary<string, object> values = new Dictionary<string, object>();
    public void SetBool(string name, bool value) => values[name] = value;
    public void SetFloat(string name, float value) => values[name] = value;
}

public enum ForceMode2D { Force, Impulse }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    /// <summary>
    /// Both modes add the force to the velocity as it is, with no mass or frame time, unlike Unity,
    /// which divides by mass and, for Force, scales by time.
    /// </summary>
    public void AddForce(Vector2 force, ForceMode2D mode) => velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
}

public class Collider2D : Behaviour { }

public class Collision2D
{
    public GameObject gameObject;
}

// The host's part: the objects of the loaded scenes, one frame, and the end of a frame.
public static class Host
{
    public static List<GameObject> objects = new List<GameObject>();
    public static List<string> scenes = new List<string>(), played = new List<string>();
    public static string scene, pending;
    public static bool quit;
    public static Action<string> build;
    internal static List<Object> doomed = new List<Object>();
    internal static List<(MonoBehaviour b, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();

    public static void Reset()
    {
        objects.ToList().ForEach(g => g.Kill());
        invokes.Clear();
        Input.held.Clear();
        PlayerPrefs.DeleteAll();
        Time.time = 0;
        Time.timeScale = 1;
        quit = false;
    }

    public static void Step(float dt)
    {
        Time.deltaTime = dt * Time.timeScale;
        Time.time += Time.deltaTime;
        var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>()).ToList();
        var behaviours = live.OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; b.Call("Start"); }
        foreach (var b in behaviours) b.Call("Update");
        foreach (var r in live.OfType<Rigidbody2D>()) r.transform.position += (Vector3)r.velocity * Time.deltaTime;
        foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
        {
            invokes.Remove(i);
            if (i.b != null) i.b.Call(i.method);
        }
        Input.down.Clear();
        Input.reset = false;
        EndFrame();
    }

    // Destroys what was destroyed, then loads a pending scene: all but the kept objects go, and the host builds the new one.
    public static void EndFrame()
    {
        doomed.OfType<GameObject>().ToList().ForEach(g => g.Kill());
        doomed.Clear();
        if (pending == null) return;
        scene = pending;
        pending = null;
        objects.Where(g => !g.kept).ToList().ForEach(g => g.Kill());
        build(scene);
        EndFrame();
    }
}
