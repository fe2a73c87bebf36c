using System;
using System.Collections.Generic;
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
        ClearSingletons();
        ApplicationModel.gameType = default(GameType);
        Application.logMessageReceived += OnLog;
    }

    /// <summary>A new process starts with empty singleton slots; tests share one process.</summary>
    static void ClearSingletons()
    {
        foreach (Type t in typeof(PL_DefaultBooter).Assembly.GetTypes())
            if (t.IsClass && !t.ContainsGenericParameters)
                typeof(PlatformLayer.Singleton<>).MakeGenericType(t).GetMethod("DestroyBySettingToNull").Invoke(null, null);
        // The platform layer's frame events are static too: a new process starts with no handlers.
        foreach (Type t in new[] { typeof(PL_UpdateFirst), typeof(PL_UpdateLast) })
            foreach (var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
    }

    void OnLog(string message, string stack, LogType type) { log.Add(message); }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
    }

    /// <summary>A new object holding a component of the given type, as a scene would.</summary>
    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
