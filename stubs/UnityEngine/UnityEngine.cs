// A plain stand-in for the Unity engine, not a rebuild: what the scripts, the start and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // The turn about y: the only one that the scripts make
    public static Quaternion Euler(Vector3 euler) => new Quaternion(0, (float)Math.Sin(euler.y * Math.PI / 360), 0, (float)Math.Cos(euler.y * Math.PI / 360));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new Vector3(r.x, r.y, r.z);
    }
}

public static class Mathf
{
    public const float Rad2Deg = 57.29578f;

    public static float Floor(float f) => (float)Math.Floor(f);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

    // Gradient noise, about 0 to 1, continuous
    public static float PerlinNoise(float x, float y)
    {
        int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
        float fx = x - x0, fy = y - y0;
        float u = fx * fx * fx * (fx * (fx * 6 - 15) + 10), v = fy * fy * fy * (fy * (fy * 6 - 15) + 10);
        float bottom = Lerp(Gradient(x0, y0, fx, fy), Gradient(x0 + 1, y0, fx - 1, fy), u);
        float top = Lerp(Gradient(x0, y0 + 1, fx, fy - 1), Gradient(x0 + 1, y0 + 1, fx - 1, fy - 1), u);
        return (Lerp(bottom, top, v) + 1) / 2;
    }

    private static float Lerp(float a, float b, float t) => a + (b - a) * t;

    // A corner's hashed unit gradient, dotted with the offset from it
    private static float Gradient(int x, int y, float dx, float dy)
    {
        uint hash = unchecked((uint)(x * 374761393 + y * 668265263));
        double angle = ((hash ^ (hash >> 13)) * 1274126177 >> 16) * Math.PI / 32768;
        return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
    }
}

// One seeded generator: one seed gives one world
public static class Random
{
    /// <summary>
    /// Every run starts from seed 0, so output repeats unless InitState is called; Unity seeds its
    /// generator from an arbitrary value at startup.
    /// </summary>
    private static System.Random generator = new System.Random(0);

    public static void InitState(int seed) => generator = new System.Random(seed);
    /// <summary>
    /// NextDouble never returns 1, so this never reaches 1; Unity's Random.value can return 1.
    /// </summary>
    public static float value => (float)generator.NextDouble();
    public static int Range(int min, int maxExclusive) => generator.Next(min, maxExclusive);
    public static float Range(float min, float max) => min + value * (max - min);
}

public static class Time
{
    public static float fixedDeltaTime = 0.02f;
}

public class WaitForSeconds
{
    /// <summary>
    /// The seconds are ignored; in Unity, yielding this suspends a coroutine for that much scaled
    /// time.
    /// </summary>
    public WaitForSeconds(float seconds)
    {
    }
}

public enum ForceMode
{
    VelocityChange
}

[Flags]
public enum RigidbodyConstraints
{
    FreezeRotationX = 16,
    FreezeRotationZ = 64,
    FreezeAll = 126
}

#pragma warning disable CS0660, CS0661
public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object equals null
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        GameObject clone = Instantiate(original, parent.position, parent.rotation);
        clone.transform.parent = parent;
        return clone;
    }

    // Each component copied as Unity serialises it: the script's public fields, lists copied and not shared
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = new GameObject(original.name + "(Clone)") { active = original.active };
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        foreach (Component component in original.components.Skip(1))
        {
            Component copy = (Component)Activator.CreateInstance(component.GetType());
            foreach (FieldInfo field in copy.GetType().GetFields().Where(f => f.DeclaringType.Assembly != typeof(Object).Assembly))
            {
                object value = field.GetValue(component);
                field.SetValue(copy, value is IList ? Activator.CreateInstance(field.FieldType, value) : value);
            }
            clone.Add(copy);
        }
        return clone;
    }

    /// <summary>
    /// The object is destroyed at once; Unity defers Destroy until the end of the current frame.
    /// </summary>
    public static void Destroy(GameObject gameObject)
    {
        foreach (Transform child in gameObject.transform)
        {
            Destroy(child.gameObject);
        }
        gameObject.active = false;
        gameObject.destroyed = true;
        gameObject.components.ForEach(c => c.destroyed = true);
        Scene.objects.Remove(gameObject);
    }
}
#pragma warning restore CS0660, CS0661

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    internal bool active = true;
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = Add(new Transform());
        Scene.objects.Add(this);
    }

    public bool activeSelf => active;

    /// <summary>
    /// Only this object's own behaviours get OnDisable or OnEnable, and its children stay active;
    /// in Unity, deactivating a parent also deactivates its children in the hierarchy.
    /// </summary>
    public void SetActive(bool value)
    {
        if (value != active)
        {
            active = value;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Enable(value);
            }
        }
    }

    public T AddComponent<T>() where T : Component, new() => Add(new T());
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        if (active && component is MonoBehaviour behaviour)
        {
            behaviour.Enable(true);
        }
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool awake, started;

    // Awake once, when first on an active object, then OnEnable; or OnDisable
    internal void Enable(bool enable)
    {
        if (enable && !awake)
        {
            awake = true;
            Call("Awake");
        }
        Call(enable ? "OnEnable" : "OnDisable");
    }

    // The lifecycle methods are private in the scripts
    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class Transform : Component, IEnumerable
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    /// <summary>
    /// Setting parent only links the transforms; moving a parent does not move its children, unlike
    /// Unity, where a child's world position follows its parent.
    /// </summary>
    public Transform parent;

    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public Vector3 up => rotation * new Vector3(0, 1, 0);
    public Vector3 right => rotation * new Vector3(1, 0, 0);

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public Vector3 InverseTransformPoint(Vector3 point) => new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w) * (point - position);

    // The children, in the order they were made
    public IEnumerator GetEnumerator() => Scene.objects.Select(o => o.transform).Where(t => t.parent == this).ToArray().GetEnumerator();
}

// AddForce only records the velocity change; the moves move the transform
public class Rigidbody : Component
{
    public RigidbodyConstraints constraints;
    public Vector3 velocity;

    public Quaternion rotation => transform.rotation;

    public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force;
    /// <summary>
    /// The position changes at once; Unity applies MovePosition to a non-kinematic body at the next
    /// physics step.
    /// </summary>
    public void MovePosition(Vector3 position) => transform.position = position;
    public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
}

public static class Physics
{
    // The only colliders: a sphere of radius 0.5 round each active object that carries a Rigidbody
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
    {
        Vector3 unit = direction * (1 / Mathf.Sqrt(Dot(direction, direction)));
        return Scene.objects.Any(body =>
        {
            Vector3 toCentre = body.transform.position - origin;
            float along = Dot(toCentre, unit);
            // Where the ray enters the sphere: NaN, no hit, if it misses
            float entry = along - Mathf.Sqrt(0.25f - Dot(toCentre, toCentre) + along * along);
            return entry >= 0 && entry <= maxDistance && body.activeSelf && body.GetComponent<Rigidbody>() != null;
        });
    }

    private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
}

// The host's part: the scene's objects and its frames
public static class Scene
{
    internal static List<GameObject> objects = new List<GameObject>();

    public static void Clear() => objects.Clear();

    // Start once, before a behaviour's first active frame, also when made by another Start; then FixedUpdate, then Update
    public static void RunFrame()
    {
        MonoBehaviour[] unstarted;
        while ((unstarted = Active().Where(b => !b.started).ToArray()).Length > 0)
        {
            foreach (MonoBehaviour behaviour in unstarted.Where(b => b.gameObject.activeSelf))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
        }
        // FixedUpdate runs exactly once each frame; Unity runs it once for every fixed step that
        // fits in the elapsed time, which can be zero or several.
        foreach (string method in new[] { "FixedUpdate", "Update" })
        {
            foreach (MonoBehaviour behaviour in Active().Where(b => b.gameObject.activeSelf))
            {
                behaviour.Call(method);
            }
        }
    }

    private static MonoBehaviour[] Active() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
}
