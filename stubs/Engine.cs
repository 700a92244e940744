// Stand-in for the Unity engine, the host's side: what the engine does around the scripts. The
// example calls it to put scenes together, run frames and pass on the pointer.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>What Resources.Load finds, by path.</summary>
    public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
    /// <summary>Builds the scene of the given name; Application.LoadLevel calls it.</summary>
    public static System.Action<string> sceneLoader;
    public static string scene { get; private set; }
    /// <summary>The last URL that Application.OpenURL was given.</summary>
    public static string openedURL;

    /// <summary>
    /// Puts a built object with its children into the scene, then wakes their scripts.
    /// </summary>
    public static void add(GameObject root)
    {
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.live = true;
            objects.Add(t.gameObject);
        }
        foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
            behaviour.send("Awake");
    }

    internal static void remove(GameObject root)
    {
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.live = false;
            objects.Remove(t.gameObject);
        }
    }

    internal static void load(string name)
    {
        foreach (GameObject o in objects)
            o.live = false;
        objects.Clear();
        scene = name;
        sceneLoader(name);
    }

    /// <summary>
    /// One frame of the given length: Start where it is due, then Update, then coroutines.
    /// </summary>
    public static void frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (MonoBehaviour behaviour in running())
        {
            if (!behaviour.started && behaviour.running)
            {
                behaviour.started = true;
                behaviour.send("Start");
            }
        }
        foreach (MonoBehaviour behaviour in running())
        {
            if (behaviour.started && behaviour.running)
                behaviour.send("Update");
        }
        foreach (MonoBehaviour behaviour in running())
        {
            if (behaviour.running)
                behaviour.runCoroutines();
        }
        Input.inputString = string.Empty;
    }

    private static MonoBehaviour[] running() =>
        objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.running).ToArray();

    /// <summary>
    /// Sends a pointer message (OnMouseDown, OnMouseDrag, OnMouseUp) with the pointer at the
    /// given screen point to the scripts of an active scene object that has a Collider2D;
    /// false where there is none.
    /// </summary>
    public static bool pointer(GameObject target, string message, Vector3 screenPosition)
    {
        if (target == null || !target.live || !target.activeInHierarchy || target.GetComponent<Collider2D>() == null)
            return false;
        Input.mousePosition = screenPosition;
        foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            behaviour.send(message);
        return true;
    }
}
