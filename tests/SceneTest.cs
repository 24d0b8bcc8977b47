using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh world, fresh saved progress in a temporary folder, the shipped StreamingAssets,
/// and small helpers to build a scene as its scene file would.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string PersistentPath = Path.Combine(Path.GetTempPath(), "courier-tests-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Host.Reset();
        Host.Exceptions.Clear();
        Host.SetPaths(PersistentPath, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
        PlayerProgress.ClearGlobalData();
        DaySettings.ClearGlobalData();
        WeekSettings.ClearGlobalData();
        TasksProgress.ClearGlobalData();
        new OrderDetails().DeselectOrder();
        ActionOnKey.BlockInput(false);
        UICursor.BlockInput(false);
        Timer.TimerEnd = false;
    }

    public void Dispose()
    {
        if (Directory.Exists(PersistentPath)) Directory.Delete(PersistentPath, true);
    }

    /// <summary>A scene object; inside Build its messages wait until the whole scene is set.</summary>
    protected static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component
        => Make(name, parent).AddComponent<T>();

    /// <summary>Flat ground, 1 thick with its top at y 0, centred on (0, z) and width by length wide.</summary>
    protected static void Ground(float z, float width, float length)
    {
        var ground = Add<BoxCollider>("Ground");
        ground.transform.position = new Vector3(0f, -0.5f, z);
        ground.size = new Vector3(width, 1f, length);
    }

    /// <summary>Sets serialized fields by name, as a scene file would.</summary>
    protected static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Host.Set(target, field, value);
        return target;
    }

    /// <summary>Builds objects and fields first, then sends Awake and OnEnable, as loading a scene does.</summary>
    protected static void Build(Action build) => Host.BuildScene(build);

    protected static void Frames(int count, float dt = 1f / 60f) => Host.RunFrames(count, dt);

    /// <summary>An event wired to its actions in order, as a scene wires a UnityEvent.</summary>
    protected static UnityEvent On(params UnityAction[] actions)
    {
        var e = new UnityEvent();
        foreach (UnityAction action in actions) e.AddListener(action);
        return e;
    }

    /// <summary>Presses a control for one frame, then releases it for one.</summary>
    protected static void Tap(string bindingPath)
    {
        Host.Press(bindingPath);
        Frames(1);
        Host.Release(bindingPath);
        Frames(1);
    }
}
