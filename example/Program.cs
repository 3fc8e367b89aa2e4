// The host's part, which Unity and a scene would do: builds one small level in code from the
// game's classes and plays it at 50 frames a second, with input from the command line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Each argument is one step: an input word and how long to hold it. The time uses a dot as
    /// decimal mark on any machine culture.
    /// </summary>
    const string Usage = "usage: dotnet run --project example -- HOLD:SECONDS [HOLD:SECONDS ...]\n" +
                         "  HOLD: idle, right, left, run (right with Shift) or jump (right with Jump)\n" +
                         "  example: dotnet run --project example -- right:3 jump:0.5 right:8";

    /// <summary>
    /// Returns 1 and runs nothing when any argument is malformed. Otherwise it returns 0, after the
    /// last step or at the first level load.
    /// </summary>
    static int Main(string[] args)
    {
        var steps = new List<(string hold, float seconds)>();
        foreach (var arg in args)
        {
            // An argument with no colon or with more than one splits into other than two parts and
            // is refused. So are an unknown word and a negative or unparsable time.
            var parts = arg.Split(':');
            if (parts.Length != 2 || !"idle right left run jump".Split(' ').Contains(parts[0]) ||
                !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            steps.Add((parts[0], seconds));
        }

        // The engine starts from frame 0 with no objects, input or timers, and its random numbers
        // are seeded with 0.
        Engine.Reset();
        var eye = BuildLevel();
        // Color is a struct, so this keeps a copy to compare each frame against the material's
        // current colour.
        var eyeColor = eye.color;
        foreach (var (hold, seconds) in steps)
        {
            // Input stays set until changed, so each step sets all three inputs. Run and jump also
            // push right, and Shift and Jump are released for every other word.
            Input.SetAxis("Horizontal", hold == "idle" ? 0 : hold == "left" ? -1 : 1);
            Input.SetKey(KeyCode.LeftShift, hold == "run");
            Input.SetButton("Jump", hold == "jump");
            Debug.Log("input: " + hold + " for " + seconds + " s");
            // The frame count is seconds times 50, rounded: jump:0.5 holds for 25 frames, right:3
            // for 150, and a time of 0 runs no frame.
            for (int frame = 0; frame < Math.Round(seconds * 50); frame++)
            {
                Engine.Step(0.02f);
                if (!eye.color.Equals(eyeColor))
                {
                    eyeColor = eye.color;
                    // Any colour other than green is reported as red.
                    Debug.Log("robot eye turns " + (eyeColor.Equals(Color.green) ? "green" : "red"));
                }
                // Application.LoadLevel counts every load, such as LevelManager's reload after a
                // death or its next level after a win. The first one ends the run, and the
                // remaining steps are dropped.
                if (Engine.LevelLoads > 0) return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// The position is set before the parent. A null parent leaves the object at top level, and
    /// only top-level objects are destroyed directly by Application.LoadLevel.
    /// </summary>
    static GameObject Make(string name, float x, float y, float z = 0, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// Sizes are full extents centred on the object; CharacterMotor takes half of size.y as the
    /// distance from centre to feet.
    /// </summary>
    static Collider Box(GameObject go, float sx, float sy, float sz, bool trigger = false)
    {
        var box = go.AddComponent<Collider>();
        box.size = new Vector3(sx, sy, sz);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Makes one clip per name, in order, so the engine's "plays" lines show which clip sounded.
    /// Callers take [0] where a single clip is wanted.
    /// </summary>
    static List<AudioClip> Clips(params string[] names)
    {
        return new List<string>(names).ConvertAll(n => new AudioClip { name = n });
    }

    /// <summary>
    /// Fields set here are in place before the component's Awake, which the engine runs on the next
    /// Step rather than inside AddComponent.
    /// </summary>
    static T With<T>(this GameObject go, Action<T> set) where T : Component
    {
        var c = go.AddComponent<T>();
        set(c);
        return c;
    }

    /// <summary>Lays out the level from left to right; returns the robot's eye material.</summary>
    static Material BuildLevel()
    {
        // Both delays are 2 s, so a load, and with it the end of the run, comes 100 frames after
        // KillPlayer or Win is called.
        var levels = Make("LevelManager", 0, 0);
        levels.With<LevelManager>(m => { m.DeathDelay = 2; m.WinDelay = 2; });

        // Centred at y -0.5 and 1 high, the floor's top is at y 0. It spans x -5 to 45 and z -3 to
        // 3.
        Box(Make("Floor", 20, -0.5f), 50, 1, 6);

        var player = Make("Player", 0, 1);
        player.tag = "Player";
        // A box 2 high centred at y 1 puts the player's feet at y 0, so it starts on the floor's
        // top.
        Box(player, 1, 2, 1);
        // CharacterMotor.SwitchToRagdoll makes every rigidbody under the player non-kinematic.
        // Until then this one stays kinematic while the motor moves the transform.
        player.AddComponent<Rigidbody>().isKinematic = true;
        player.AddComponent<AudioSource>();
        // With its default maxForwardSpeed, the motor moves 3 units a second at axis 1 or -1.
        player.AddComponent<CharacterMotor>();
        player.With<RunScript>(r => r.RunSpeed = 0.2f);
        var fire = Make("Fire", 0, 1, 0, player.transform).AddComponent<ParticleEmitter>();
        player.With<PlayerAudio>(a =>
        {
            a.Heartbeat = Clips("heartbeat")[0];
            a.HeartVolume = 1;
            a.Footsteps = Clips("footstep-left", "footstep-right");
            a.StepVolume = 1;
            a.StepDelay = 0.4f;
            a.JumpAudio = Clips("jump");
            a.LandAudio = Clips("land");
            a.MoveRight = Clips("move-right prompt")[0];
            a.PromptDelay = 3;
            a.FallDeath = Clips("fall death");
            a.LaserDeath = Clips("laser death");
            a.CrushDeath = Clips("crush death");
            a.fireEmitters = new[] { fire };
        });

        // Camera.main finds this object only because it has both the MainCamera tag and a Camera
        // component.
        var camera = Make("Main Camera", 0, 2, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.With<SimpleCameraFollow>(f => { f.Target = player.transform; f.Distance = 10; f.FollowSpeed = 2; f.MinY = 1; f.MaxY = 5; });

        var robot = Make("Robot", 3, 3, 2);
        var body = Make("RobotBody", 3, 3, 2, robot.transform).AddComponent<Renderer>();
        // Three materials, because the eye is read from index 2 and a renderer starts with only
        // one.
        body.materials = new[] { new Material(), new Material(), new Material() };
        var alert = Make("RobotAlert", 3, 4, 2, robot.transform).AddComponent<Renderer>();
        alert.enabled = false;
        robot.With<BotControl>(b => { b.BodyRenderer = body; b.AlertRenderer = alert; });

        // The beam runs from z -3 to z 3 at x 11, across the floor's whole depth.
        var laser = Make("Laser", 11, 1);
        laser.AddComponent<AudioSource>();
        var laserScript = laser.With<LaserScript>(l =>
        {
            l.Source = Make("LaserSource", 11, 1, -3, laser.transform).transform;
            l.Dest = Make("LaserDest", 11, 1, 3, laser.transform).transform;
            l.Sparks = Make("Sparks", 11, 1, 0, laser.transform).AddComponent<ParticleSystem>();
            l.LaserColor = Color.red;
            l.Duration = 2;
            l.Delay = 1;
        });
        laser.With<LaserSounds>(s => { s.LaserReference = laserScript; s.WarmUpSound = Clips("laser warm-up")[0]; s.FireSound = Clips("laser fire")[0]; });
        var permit = laser.AddComponent<TriggerPermit>();

        // A trigger 2 wide at x 8 covers x 7 to 9, so the player reaches it before the laser at x
        // 11.
        var zone = Make("CueZone", 8, 1);
        Box(zone, 2, 4, 4, true);
        zone.AddComponent<AudioSource>();
        zone.With<AudioTrigger>(t =>
        {
            t.Audio = Clips("cue: the way is clear");
            t.NonPermitAudio = Clips("cue: wait for the laser");
            t.Controllers = new List<TriggerPermit> { permit };
            t.LaserHazard = laserScript;
            t.HeartEffect = 1;
        });

        // The head starts at HighPoint, y 5. At LowPoint, y 1, the 1-high head would span y 0.5 to
        // 1.5, inside the player's height of 0 to 2.
        var pounder = Make("Pounder", 20, 0);
        var head = Make("PounderHead", 20, 5, 0, pounder.transform);
        Box(head, 2, 1, 2);
        head.AddComponent<Rigidbody>().isKinematic = true;
        head.AddComponent<KillPlayerOnCollision>();
        var pounderBase = Make("PounderBase", 20, 7, 0, pounder.transform);
        pounderBase.AddComponent<AudioSource>();
        pounder.With<PounderScript>(p =>
        {
            p.Base = pounderBase.transform;
            p.Pounder = head.transform;
            p.HighPoint = Make("HighPoint", 20, 5, 0, pounder.transform).transform;
            p.LowPoint = Make("LowPoint", 20, 1, 0, pounder.transform).transform;
            p.DropSpeed = 2;
            p.DropDelay = 2;
            p.DropDuration = 1;
            p.LiftSpeed = 0.5f;
            p.DropAudio = Clips("pounder drop")[0];
            p.CollideAudio = Clips("pounder slam")[0];
            p.LiftAudio = Clips("pounder lift")[0];
        });

        // The goal trigger covers x 29 to 31, past the pounder at x 20 and before the floor ends
        // at x 45.
        var goal = Make("Goal", 30, 1);
        Box(goal, 2, 4, 4, true);
        goal.AddComponent<AudioSource>();
        var fireworks = Make("Fireworks", 30, 3, 0, goal.transform);
        fireworks.AddComponent<AudioSource>().clip = Clips("firework")[0];
        var fanfare = Make("Fanfare", 30, 3, 0, goal.transform).AddComponent<AudioSource>();
        fanfare.clip = Clips("fanfare")[0];
        // The firework emitter and firework sound share one object; the fanfare has its own source
        // beside it.
        goal.With<Goal>(g => { g.emitter = fireworks.AddComponent<ParticleEmitter>(); g.fireworkSound = fireworks.GetComponent<AudioSource>(); g.fanfareSound = fanfare; });

        // Returns the third material, the one Main watches for colour changes.
        return body.materials[2];
    }
}
