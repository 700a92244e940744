// Stand-in for the Unity engine (assembly UnityEngine), which does not run here: the members that
// the game's scripts and the example call, with the engine behaviour they rely on. It draws and
// sounds nothing. The host's side (frames, pointer, scenes, resources) is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Copies a GameObject with its components (their fields) and children into the scene.
    /// </summary>
    public static Object Instantiate(Object original)
    {
        // Only a GameObject can be copied here; passing a Component throws on this cast, whereas
        // Unity copies the component's whole object and returns the matching component.
        GameObject copy = ((GameObject)original).copy();
        Engine.add(copy);
        return copy;
    }

    /// <summary>
    /// Takes effect during the call: the object leaves its parent and the scene, or the component
    /// leaves its object, whereas Unity defers destruction to the end of the current frame.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject)
        {
            gameObject.transform.parent = null;
            Engine.remove(gameObject);
        }
        else if (obj is Component component)
        {
            component.gameObject.components.Remove(component);
        }
    }

    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() =>
        Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool live;
    public Transform transform { get; private set; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name = null)
    {
        this.name = name;
        transform = AddComponent<Transform>();
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        // Awake is sent even when the object is inactive, and OnEnable is never sent; Unity waits
        // until the object is active and then calls both.
        if (live && component is MonoBehaviour behaviour)
            behaviour.send("Awake");
        return component;
    }

    /// <summary>
    /// This object's components first, then each child's, depth first in child order.
    /// </summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive)
    {
        List<T> found = new List<T>();
        collect(found, includeInactive);
        return found.ToArray();
    }

    private void collect<T>(List<T> found, bool includeInactive)
    {
        if (!includeInactive && !activeSelf)
            return;
        found.AddRange(components.OfType<T>());
        foreach (Transform child in transform.children)
            child.gameObject.collect(found, includeInactive);
    }

    internal GameObject copy()
    {
        GameObject copy = new GameObject(name) { activeSelf = activeSelf };
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localScale = transform.localScale;
        copy.transform.eulerAngles = transform.eulerAngles;
        foreach (Component component in components.Skip(1))
            copy.components.Add(component.copyTo(copy));
        foreach (Transform child in transform.children)
            child.gameObject.copy().transform.parent = copy.transform;
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal virtual Component copyTo(GameObject owner)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

/// <summary>
/// Unlike the engine, setting parent keeps localPosition; position is in the world, through
/// the parents' position and scale (rotation is not applied to children).
/// </summary>
public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    private Transform parentTransform;
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    /// <summary>
    /// A plain local value that is never combined with the parents' rotation, whereas Unity's
    /// eulerAngles is the rotation in the world.
    /// </summary>
    public Vector3 eulerAngles;

    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

    public Vector3 position
    {
        get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
        set
        {
            Vector3 scale = parent == null ? Vector3.one : parent.lossyScale;
            Vector3 offset = parent == null ? value : value - parent.position;
            localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
        }
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

/// <summary>
/// Awake when added to a scene object or copied into the scene, Start once before its first
/// Update, Update each frame and coroutines after it, all only while enabled and active.
/// </summary>
public class MonoBehaviour : Behaviour
{
    internal bool started;
    private List<(IEnumerator routine, float resumeAt)> routines = new List<(IEnumerator, float)>();

    internal bool running => enabled && gameObject.live && gameObject.activeInHierarchy;

    /// <summary>
    /// Returns nothing here, whereas Unity returns a Coroutine handle.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => resume(routine);

    private void resume(IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
    }

    internal void runCoroutines()
    {
        foreach (var waiting in routines.ToArray())
        {
            if (Time.time >= waiting.resumeAt - 0.0001f)
            {
                routines.Remove(waiting);
                resume(waiting.routine);
            }
        }
    }

    internal void send(string message)
    {
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal override Component copyTo(GameObject owner)
    {
        MonoBehaviour copy = (MonoBehaviour)base.copyTo(owner);
        copy.started = false;
        copy.routines = new List<(IEnumerator, float)>();
        return copy;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0f)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new Color(1f, 1f, 1f, 1f);

    public static Color LerpUnclamped(Color x, Color y, float t) =>
        new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
}

public static class Mathf
{
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
}

public static class Random
{
    private static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    /// <summary>
    /// Writes to standard error with a log: prefix, instead of to the Unity console.
    /// </summary>
    public static void Log(object message) => Console.Error.WriteLine("log: " + message);
}

/// <summary>
/// Kept in memory for the run; Save has nothing to write.
/// </summary>
public static class PlayerPrefs
{
    private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

    public static void SetInt(string key, int value) => values[key] = value;

    public static void SetString(string key, string value) => values[key] = value;

    public static void Save()
    {
    }
}

public static class Resources
{
    public static T Load<T>(string path) where T : Object => Engine.resources.TryGetValue(path, out Object found) ? found as T : null;
}

public static class Application
{
    public static void LoadLevel(string name) => Engine.load(name);

    public static void OpenURL(string url) => Engine.openedURL = url;
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Input
{
    public static Vector3 mousePosition { get; internal set; }
    /// <summary>The keys typed during this frame.</summary>
    public static string inputString { get; set; } = string.Empty;
}

/// <summary>
/// Screen and world are the same here: a screen point maps 1:1 to the world point.
/// </summary>
public class Camera : Behaviour
{
    /// <summary>
    /// A fixed instance attached to no GameObject, whereas Unity returns the enabled camera tagged
    /// MainCamera in the scene, or null.
    /// </summary>
    public static Camera main { get; } = new Camera();

    public Vector3 ScreenToWorldPoint(Vector3 position) => position;
}

/// <summary>
/// No sound device here: Play and Pause only keep the playing state.
/// </summary>
public class AudioSource : Behaviour
{
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;

    public void Pause() => isPlaying = false;

    /// <summary>
    /// Plays nothing, unlike Unity, which plays the clip once on this source.
    /// </summary>
    public void PlayOneShot(AudioClip clip)
    {
    }
}

public static class AudioListener
{
    public static bool pause { get; set; }
}

public class AudioClip : Object
{
}

public class Sprite : Object
{
}

public class TextAsset : Object
{
    public string text { get; }

    public TextAsset(string text)
    {
        this.text = text;
    }
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color = Color.white;
}

public class TextMesh : Component
{
    public string text;
    public Color color = Color.white;
}

public class Animator : Behaviour
{
}

public class Collider2D : Behaviour
{
}

public class BoxCollider2D : Collider2D
{
    public Vector2 offset;
}
