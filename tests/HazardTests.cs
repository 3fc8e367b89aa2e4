/*
 * Drives the hazard, trigger and moving-platform scripts through scripted scenes and checks the
 * sounds, eye and alert colours, destruction and positions they produce. Each test builds a fresh
 * scene, either with `new Stage()` or with `Engine.Reset()` when no player is needed. It then
 * moves objects with `MoveTo` or advances time with `Scene.Play`, and asserts on what the scripts
 * left behind. Trigger and collision scripts only react through `Physics.Step`, which pairs two
 * colliders only when at least one of them has a Rigidbody.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests
{
    /// <summary>
    /// Builds a permit-gated AudioTrigger at x with one controller, "clear" as the permitted cue
    /// and "wait" as the non-permitted one. The AudioSource is added first so the trigger has
    /// somewhere to play.
    /// </summary>
    static AudioTrigger Zone(float x, TriggerPermit permit)
    {
        var zone = Scene.Make("Zone", x, 1);
        Scene.Box(zone, 1, 4, 4, true);
        zone.AddComponent<AudioSource>();
        var trigger = zone.AddComponent<AudioTrigger>();
        trigger.Audio = new List<AudioClip> { Scene.Clip("clear") };
        trigger.NonPermitAudio = new List<AudioClip> { Scene.Clip("wait") };
        trigger.Controllers = new List<TriggerPermit> { permit };
        return trigger;
    }

    [Fact]
    public void AudioTriggerCuesByPermitWithCooldownRunOnceAndColours()
    {
        var stage = new Stage();
        // The permit area is 6 wide at x = 10, so it covers the zones at 10 and 12 but not the one
        // at 20.
        var area = Scene.Make("PermitArea", 10, 1);
        Scene.Box(area, 6, 4, 4, true);
        var permit = area.AddComponent<TriggerPermit>();
        var zone = Zone(10, permit);
        zone.HeartEffect = 2;
        var forced = Zone(12, permit);
        forced.ForceRed = forced.RunOnce = true;
        var inverted = Zone(20, permit);
        inverted.InvertBotColor = true;
        var cues = zone.GetComponent<AudioSource>();

        // Stepping to 8 first puts the player outside the zone, so the move to 10 is a fresh
        // entry. With HeartEffect 2 the heart speed is expected to read 3.
        stage.Player.MoveTo(8);
        stage.Player.MoveTo(10);
        Assert.Equal(new[] { "clear" }, cues.played.Select(c => c.name));
        Assert.Equal(Color.green, stage.Eye.color);
        Assert.Equal(3f, stage.Audio.HeartSpeed);

        // A second entry during the cooldown takes the non-permit branch.
        stage.Player.MoveTo(8);
        stage.Player.MoveTo(10);
        Assert.Equal("wait", cues.played.Last().name);
        Assert.Equal(Color.red, stage.Eye.color);

        // After it, the cue plays again and starts a cooldown as long as the first.
        stage.Player.MoveTo(8);
        Scene.Play(1);
        stage.Player.MoveTo(10);
        Assert.Equal("clear", cues.played.Last().name);
        stage.Player.MoveTo(8);
        stage.Player.MoveTo(10);
        Assert.Equal("wait", cues.played.Last().name);

        // The forced zone plays its permitted cue only once across two entries because of RunOnce.
        // ForceRed keeps the eye red even though the player holds the permit.
        stage.Player.MoveTo(12);
        stage.Player.MoveTo(8);
        stage.Player.MoveTo(12);
        Assert.Equal(new[] { "clear" }, forced.GetComponent<AudioSource>().played.Select(c => c.name));
        Assert.Equal(Color.red, stage.Eye.color);

        // At x = 20 the player is outside the permit area, so the non-permitted "wait" plays,
        // while InvertBotColor turns the eye green instead of red.
        stage.Player.MoveTo(0);
        stage.Player.MoveTo(20);
        Assert.Equal(new[] { "wait" }, inverted.GetComponent<AudioSource>().played.Select(c => c.name));
        Assert.Equal(Color.green, stage.Eye.color);
    }

    [Fact]
    public void BotShowsEyeColourAndAlertEachTime()
    {
        var stage = new Stage();
        // The first frame runs before SetSafe so the bot's scripts are live. The alert is expected
        // to stay on at 0.1 s, be gone by 1.2 s, and light again, in red, when the state changes
        // to unsafe.
        Scene.Play(0.1f);
        BotControl.SetSafe(true);
        Assert.Equal(Color.green, stage.Eye.color);
        Assert.True(stage.Alert.enabled);
        Assert.Equal(Color.green, stage.Alert.material.color);
        Scene.Play(1.1f);
        Assert.False(stage.Alert.enabled);

        Scene.Play(0.5f);
        BotControl.SetSafe(false);
        Assert.Equal(Color.red, stage.Eye.color);
        Scene.Play(0.8f);
        Assert.True(stage.Alert.enabled);
        Assert.Equal(Color.red, stage.Alert.material.color);
        Scene.Play(0.3f);
        Assert.False(stage.Alert.enabled);
    }

    [Fact]
    public void JumpAndDeactivateTriggersAnswerThePlayer()
    {
        var stage = new Stage();
        var pad = Scene.Make("JumpPad", 5, 1);
        Scene.Box(pad, 1, 4, 4, true);
        pad.AddComponent<AudioSource>().clip = Scene.Clip("boing");
        pad.AddComponent<JumpOnTrigger>();
        var bridge = Scene.Make("Bridge");
        var plank = Scene.Make("Plank");
        // The plank has no collider and is only a child of the bridge, so it going inactive shows
        // that the gate deactivates the whole hierarchy.
        plank.transform.parent = bridge.transform;
        var gate = Scene.Make("Gate", 10, 1);
        Scene.Box(gate, 1, 4, 4, true);
        gate.AddComponent<DeactivateOnTrigger>().deactivateObject = bridge;

        stage.Player.MoveTo(5);
        Assert.Equal(1, pad.GetComponent<AudioSource>().Count("boing"));
        Assert.Equal(Color.green, stage.Eye.color);
        Assert.True(bridge.active);
        stage.Player.MoveTo(10);
        Assert.False(bridge.active);
        Assert.False(plank.active);
    }

    [Fact]
    public void FalloutKillsThePlayerAndDestroysOthers()
    {
        var stage = new Stage();
        var pit = Scene.Make("Pit", 0, -20);
        Scene.Box(pit, 10, 4, 10, true);
        // The pit's trigger has no Rigidbody, so the crate and the keeper each need one before
        // Physics.Step will pair them with it.
        pit.AddComponent<DestroyObject>();
        var crate = Scene.Make("Crate", 0, 10);
        Scene.Box(crate, 1, 1, 1);
        crate.AddComponent<Rigidbody>();
        var keeper = Scene.Make("Keeper", 0, 10);
        keeper.tag = "DontDestroyOnFallout";
        Scene.Box(keeper, 1, 1, 1);
        keeper.AddComponent<Rigidbody>();
        // One frame runs before anything moves, so the scripts have started before the first
        // overlap.
        Scene.Play(0.1f);

        crate.MoveTo(0, -20);
        keeper.MoveTo(0, -20);
        // `crate == null` relies on the overloaded equality, under which a destroyed object equals
        // null.
        Assert.True(crate == null);
        Assert.True(keeper);
        stage.Player.MoveTo(0, -20);
        Assert.Equal(1, stage.Sound.Count("fall"));
        Assert.False(PlayerAudio.IsAlive);
    }

    [Fact]
    public void SolidHazardCrushesThePlayer()
    {
        var stage = new Stage();
        var ram = Scene.Make("Ram", 0, 5);
        Scene.Box(ram, 2, 1, 2);
        // The ram is solid and kinematic; the stub still sends OnCollisionEnter for it, because
        // only one of the pair needs a body.
        ram.AddComponent<Rigidbody>().isKinematic = true;
        ram.AddComponent<KillPlayerOnCollision>();
        ram.MoveTo(0, 1.5f);
        Assert.Equal(1, stage.Sound.Count("crush"));
        Assert.False(stage.Motor.canControl);
    }

    [Fact]
    public void LaserCyclesHitsOncePerObjectAndSounds()
    {
        Engine.Reset();
        var laser = Scene.Make("Laser");
        var script = laser.AddComponent<LaserScript>();
        // The beam runs along z from -3 to 3 at y = 1 and crosses the crate's unit box, which
        // spans z from -0.5 to 0.5.
        script.Source = Scene.Make("Source", 0, 1, -3).transform;
        script.Dest = Scene.Make("Dest", 0, 1, 3).transform;
        script.Sparks = Scene.Make("Sparks").AddComponent<ParticleSystem>();
        script.Delay = 2;
        script.Duration = 1;
        var sound = laser.AddComponent<AudioSource>();
        var sounds = laser.AddComponent<LaserSounds>();
        sounds.LaserReference = script;
        sounds.WarmUpSound = Scene.Clip("warm");
        sounds.FireSound = Scene.Clip("fire");
        var crate = Scene.Make("Crate", 0, 1);
        Scene.Box(crate, 1, 1, 1);
        var heard = crate.AddComponent<Heard>();

        // With Delay 2 and Duration 1 the laser is checked idle at 1.5 s, firing at 2.5 s and 2.9
        // s, and idle again at 3.2 s.
        Scene.Play(1.5f);
        Assert.False(script.IsActive);
        Assert.Equal(new[] { "fire", "warm" }, sound.played.Select(c => c.name));
        Scene.Play(1);
        Assert.True(script.IsActive);
        Assert.True(script.Sparks.isPlaying);
        // The line ends where the beam meets the crate's near face: z = 0 - 1 / 2 = -0.5.
        Assert.Equal(new Vector3(0, 1, -0.5f), script.Source.GetComponent<LineRenderer>().positions[1]);
        Scene.Play(0.4f);
        Assert.Equal(2, heard.Messages.Count);
        Assert.Equal("fire", sound.played.Last().name);
        Scene.Play(0.3f);
        Assert.False(script.IsActive);
        // Once the beam is off, the line end goes back to Dest at z = 3.
        Assert.Equal(new Vector3(0, 1, 3), script.Source.GetComponent<LineRenderer>().positions[1]);
    }

    [Fact]
    public void PounderWaitsDropsRestsAndLifts()
    {
        Engine.Reset();
        var machine = Scene.Make("Pounder");
        var pounderBase = Scene.Make("Base", 0, 7);
        var sound = pounderBase.AddComponent<AudioSource>();
        var head = Scene.Make("Head", 0, 5);
        head.AddComponent<Rigidbody>().isKinematic = true;
        var pounder = machine.AddComponent<PounderScript>();
        pounder.Base = pounderBase.transform;
        pounder.Pounder = head.transform;
        pounder.HighPoint = Scene.Make("High", 0, 5).transform;
        pounder.LowPoint = Scene.Make("Low", 0, 1).transform;
        pounder.DropDelay = 1;
        pounder.DropSpeed = 2;
        pounder.DropDuration = 1;
        pounder.LiftSpeed = 1;
        pounder.DropAudio = Scene.Clip("drop");
        pounder.CollideAudio = Scene.Clip("slam");
        pounder.LiftAudio = Scene.Clip("lift");

        // The head is expected at the high point y = 5 until DropDelay 1 has passed, to reach the
        // low point y = 1 by 1.6 s and still be there at 2.4 s. By 3.6 s it should be back at y =
        // 5 with the lift sound.
        Scene.Play(0.9f);
        Assert.Equal(5f, head.transform.position.y);
        Assert.Empty(sound.played);
        Scene.Play(0.7f);
        Assert.Equal(1f, head.transform.position.y, 3);
        Assert.Equal(new[] { "drop", "slam" }, sound.played.Select(c => c.name));
        Scene.Play(0.8f);
        Assert.Equal(1f, head.transform.position.y, 3);
        Scene.Play(1.2f);
        Assert.Equal(5f, head.transform.position.y, 3);
        Assert.Equal("lift", sound.played.Last().name);
    }

    /// <summary>The platform's x at the given times, to the nearest 5.</summary>
    static float[] Patrol(bool pingPong, int startPoint, params float[] at)
    {
        Engine.Reset();
        var route = Scene.Make("Route");
        var platform = Scene.Make("Platform");
        var patrol = route.AddComponent<PatrolPlatform>();
        patrol.Platform = platform.transform;
        patrol.Speed = 1;
        patrol.PingPong = pingPong;
        patrol.EaseIn = patrol.EaseOut = false;
        // Four points at x = 0, 10, 20 and 30 become children of the route in order. A startPoint
        // outside 0 to 3, such as -1, sets no StartPoint.
        for (int i = 0; i < 4; i++)
        {
            var point = Scene.Make("P" + i, i * 10);
            point.transform.parent = route.transform;
            if (i == startPoint) patrol.StartPoint = point.transform;
        }
        float time = 0;
        // Each sample plays only the time since the previous sample, so the given times are
        // absolute.
        return at.Select(t => { Scene.Play(t - time); time = t; return (float)System.Math.Round(platform.transform.position.x / 5) * 5; }).ToArray();
    }

    [Fact]
    public void PlatformPatrolsInLoopsAndPingPong()
    {
        // Legs are sampled half way: a loop from the third point goes 3, 4, 1, 2.
        var loop = Patrol(false, 2, 0.5f, 1.5f, 2.5f);
        // Half-way points of the legs 20→30, 30→0 and 0→10 are 25, 15 and 5. Each leg is expected
        // to take one second even though they differ in length.
        Assert.Equal(new[] { 25f, 15f, 5f }, loop);
        // Without a StartPoint the run begins at the first point, 0→10→20→30, then turns back, so
        // the samples are 5, 15, 25, 25 and 15.
        var pingPong = Patrol(true, -1, 0.5f, 1.5f, 2.5f, 3.5f, 4.5f);
        Assert.Equal(new[] { 5f, 15f, 25f, 25f, 15f }, pingPong);
    }
}
