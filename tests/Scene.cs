/*
 * Helpers build game objects with positions, box colliders and named clips, count the plays of a
 * clip by name, and advance the engine in fixed 0.02 s steps. Stage resets the engine and then
 * lays out a floor, a tagged main camera, and a robot with body and alert renderers. It also
 * builds a player with a collider, a kinematic body, an audio source, a motor and a PlayerAudio.
 * Each of the player's clips has its own name, so Count can tell them apart. Heard logs the
 * messages that reach its object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds objects as a scene would hold them and plays frames through the stand-in.</summary>
static class Scene
{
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

    /// <summary>
    /// Counts each entry in the source's played list whose name matches, and gives zero for a clip
    /// that was never played.
    /// </summary>
    public static int Count(this AudioSource source, string clip)
    {
        return source.played.Count(c => c.name == clip);
    }

    /// <summary>Plays the given seconds at 50 frames a second.</summary>
    public static void Play(float seconds)
    {
        // Seconds are rounded to a whole number of frames, with at least one: 0.1 gives 5.5, which
        // truncates to 5 frames, and 0 still runs one frame.
        for (int i = 0; i < Mathf.Clamp((int)(seconds * 50 + 0.5f), 1, 100000); i++) Engine.Step(0.02f);
    }

    /// <summary>
    /// y defaults to 1, the player's standing height on the floor, and the five frames played let
    /// the scripts react to the move.
    /// </summary>
    public static void MoveTo(this GameObject go, float x, float y = 1)
    {
        go.transform.position = new Vector3(x, y, 0);
        Play(0.1f);
    }
}

/// <summary>A floor, the main camera, the robot, and the player on the floor at x 0 with its motor
/// and sounds.</summary>
class Stage
{
    public readonly GameObject Player;
    public readonly CharacterMotor Motor;
    public readonly PlayerAudio Audio;
    public readonly AudioSource Sound;
    public readonly Material Eye;
    public readonly Renderer Alert;

    public Stage()
    {
        // Reset comes first so that nothing from an earlier test is left in the static engine
        // state.
        Engine.Reset();
        // The floor's top face is at y 0, and the floor spans x -100 to 100.
        Scene.Box(Scene.Make("Floor", 0, -0.5f), 200, 1, 10);
        var camera = Scene.Make("Main Camera", 0, 1, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var robot = Scene.Make("Robot", 0, 5);
        var body = Scene.Make("Body").AddComponent<Renderer>();
        body.materials = new[] { new Material(), new Material(), new Material() };
        // Eye is the third of the body's three materials.
        Eye = body.materials[2];
        Alert = Scene.Make("Alert").AddComponent<Renderer>();
        // The alert renderer starts hidden.
        Alert.enabled = false;
        var bot = robot.AddComponent<BotControl>();
        bot.BodyRenderer = body;
        bot.AlertRenderer = Alert;

        // The 1x2x1 box centred at y 1 puts the player's feet on the floor top.
        Player = Scene.Make("Player", 0, 1);
        Player.tag = "Player";
        Scene.Box(Player, 1, 2, 1);
        // The body starts kinematic, and the ragdoll test checks that it is freed.
        Player.AddComponent<Rigidbody>().isKinematic = true;
        Sound = Player.AddComponent<AudioSource>();
        Motor = Player.AddComponent<CharacterMotor>();
        Audio = Player.AddComponent<PlayerAudio>();
        Audio.Heartbeat = Scene.Clip("heartbeat");
        Audio.Footsteps = new List<AudioClip> { Scene.Clip("step") };
        // A StepDelay of 0.25 s and a PromptDelay of 1 s set the step and prompt counts that the
        // audio test expects.
        Audio.StepDelay = 0.25f;
        Audio.JumpAudio = new List<AudioClip> { Scene.Clip("jump") };
        Audio.LandAudio = new List<AudioClip> { Scene.Clip("land") };
        Audio.MoveRight = Scene.Clip("move right");
        Audio.PromptDelay = 1;
        Audio.FallDeath = new List<AudioClip> { Scene.Clip("fall") };
        Audio.LaserDeath = new List<AudioClip> { Scene.Clip("laser") };
        Audio.CrushDeath = new List<AudioClip> { Scene.Clip("crush") };
        // The death test checks this one emitter.
        Audio.fireEmitters = new[] { Scene.Make("Fire").AddComponent<ParticleEmitter>() };
    }
}

/// <summary>Keeps the messages its object receives.</summary>
class Heard : MonoBehaviour
{
    public readonly List<string> Messages = new List<string>();
    private void OnJump() { Messages.Add("OnJump"); }
    private void OnLand() { Messages.Add("OnLand"); }
    private void OnLaserHit() { Messages.Add("OnLaserHit"); }
}
