using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's part of every test: a fresh engine, and the log that it writes.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly List<string> log = new List<string>();

    protected EngineTest()
    {
        Engine.Reset();
        UnityEngine.Networking.NetworkHost.Reset();
        Steamworks.SteamHost.Reset();
        RestoreStatics();
        Application.logMessageReceived += OnLog;
    }

    /// <summary>A new process starts with the game's static fields at their first values and empty
    /// singleton slots; tests share one process.</summary>
    static readonly List<KeyValuePair<FieldInfo, object>> s_firstStatics = CaptureStatics();

    static List<KeyValuePair<FieldInfo, object>> CaptureStatics()
    {
        var found = new List<KeyValuePair<FieldInfo, object>>();
        foreach (Type t in typeof(PL_DefaultBooter).Assembly.GetTypes())
            if (!t.ContainsGenericParameters)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral) found.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
        return found;
    }

    static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if ((value is IList || value is IDictionary) && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
        return value;
    }

    static void RestoreStatics()
    {
        foreach (var first in s_firstStatics)
        {
            if (!first.Key.IsInitOnly) { first.Key.SetValue(null, Copy(first.Value)); continue; }
            object now = first.Key.GetValue(null);
            if (now is IList list && !(now is Array)) { list.Clear(); foreach (object item in (IList)first.Value) list.Add(item); }
            else if (now is IDictionary map) { map.Clear(); foreach (DictionaryEntry e in (IDictionary)first.Value) map.Add(e.Key, e.Value); }
        }
        foreach (Type t in typeof(PL_DefaultBooter).Assembly.GetTypes())
            if (t.IsClass && !t.ContainsGenericParameters)
                typeof(PlatformLayer.Singleton<>).MakeGenericType(t).GetMethod("DestroyBySettingToNull").Invoke(null, null);
    }

    void OnLog(string message, string stack, LogType type) { log.Add(message); }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
    }

    /// <summary>The child at a path of names ("A/B") under the parent, made with the parents it needs.</summary>
    protected static Transform ChildAtPath(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(parent, false);
            }
            parent = next;
        }
        return parent;
    }

    /// <summary>The component at a path of children under the parent, made as needed.</summary>
    protected static T Child<T>(Transform parent, string path) where T : Component
    {
        Transform t = ChildAtPath(parent, path);
        return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
    }

    /// <summary>A canvas object inside its wrapper, whose ChildCanvasEnabler shows and hides it.</summary>
    protected static GameObject WrappedCanvas(string wrapperName, string canvasName)
    {
        ChildCanvasEnabler enabler = new GameObject(wrapperName).AddComponent<ChildCanvasEnabler>();
        GameObject canvas = new GameObject(canvasName);
        canvas.transform.SetParent(enabler.transform);
        enabler.childTransform = canvas.transform;
        return canvas;
    }

    /// <summary>The local player as the network would have spawned him: held inactive, only his object is used.</summary>
    protected static Collider Player()
    {
        var root = new GameObject("Player");
        root.SetActive(false);
        var armature = new GameObject("Armature");
        armature.transform.SetParent(root.transform);
        PlayerMovement.current = armature.AddComponent<PlayerMovement>();
        return armature.AddComponent<CapsuleCollider>();
    }

    /// <summary>A new object holding a component of the given type, as a scene would.</summary>
    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
