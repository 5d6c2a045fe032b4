using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time, each on a cleared world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    protected World() { Host.Reset(); }

    /// <summary>An object built inactive, so its fields can be wired before Awake, as a scene's.</summary>
    protected static GameObject Make(string name, Transform parent = null, bool active = false)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    protected static void Frames(int n, float dt = 0.02f)
    {
        for (int i = 0; i < n; i++) Host.Frame(dt);
    }
}
