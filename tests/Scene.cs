using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds objects as a scene would hold them and plays frames through the stand-in.</summary>
static class Scene
{
    public static void New()
    {
        Engine.Reset();
    }

    public static GameObject Make(string name, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    public static Collider Box(GameObject go, float sx, float sy, float sz, bool trigger = false)
    {
        var c = go.AddComponent<Collider>();
        c.size = new Vector3(sx, sy, sz);
        c.isTrigger = trigger;
        return c;
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>Plays the given seconds at 50 frames a second.</summary>
    public static void Play(float seconds)
    {
        for (int i = 0; i < Mathf.Clamp((int)(seconds * 50 + 0.5f), 1, 100000); i++) Engine.Step(0.02f);
    }
}
