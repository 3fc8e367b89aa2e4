/*
 * Checks level flow: winning at the goal, escaping to the menu, reloading after death, credits,
 * light triggers, spawning and small camera and motion scripts. Each test starts from a reset
 * engine, sets the loaded level directly where needed, and advances time with `Scene.Play`. It
 * reads the outcome from `Application.loadedLevel` and `Engine.LevelLoads`.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void GoalWinsOnceWithFanfareFireworksAndTheNextLevel()
    {
        var stage = new Stage();
        var goal = Scene.Make("Goal", 10, 1);
        Scene.Box(goal, 2, 4, 4, true);
        goal.AddComponent<AudioSource>();
        var win = goal.AddComponent<Goal>();
        win.emitter = Scene.Make("Fireworks").AddComponent<ParticleEmitter>();
        win.fireworkSound = win.emitter.gameObject.AddComponent<AudioSource>();
        win.fireworkSound.clip = Scene.Clip("firework");
        win.fanfareSound = Scene.Make("Fanfare").AddComponent<AudioSource>();
        win.fanfareSound.clip = Scene.Clip("fanfare");
        win.range = 1;

        // Reaching the goal is expected to take control away and play the fanfare once. Over 1.5 s
        // it should fire five fireworks, each within range 1 of the player, and load level 1 after
        // WinDelay.
        stage.Player.MoveTo(10);
        Assert.False(stage.Motor.canControl);
        Assert.Equal(1, win.fanfareSound.Count("fanfare"));
        Scene.Play(1.5f);
        Assert.Equal(5, win.fireworkSound.Count("firework"));
        Assert.Equal(5, win.emitter.bursts.Count);
        foreach (var burst in win.emitter.bursts)
            Assert.InRange(Vector3.Distance(burst, stage.Player.transform.position), 0, win.range);
        Scene.Play(LevelManager.Instance.WinDelay);
        Assert.Equal(1, Engine.LevelLoads);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void EscapeAtTheGoalLoadsTheMainMenu()
    {
        Engine.Reset();
        // Level 2 is set first, so seeing level 0 after one 0.02 s frame shows that Escape went to
        // the main menu.
        Application.LoadLevel(2);
        Scene.Make("Goal").AddComponent<Goal>();
        Input.SetKey(KeyCode.Escape, true);
        Scene.Play(0.02f);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void LevelManagerReloadsWinsAndGoesToTheMenu()
    {
        Engine.Reset();
        var levels = LevelManager.Instance;
        Scene.Play(0.1f);
        Application.LoadLevel(3);
        levels.KillPlayer();
        // LoadLevel(3) is the first counted load. A second load before DeathDelay ends would mean
        // the death reload came early.
        Scene.Play(levels.DeathDelay - 0.1f);
        Assert.Equal(1, Engine.LevelLoads);
        Scene.Play(0.2f);
        Assert.Equal(2, Engine.LevelLoads);
        Assert.Equal(3, Application.loadedLevel);
        // The same instance must outlive the reload, so the manager keeps itself across level
        // loads.
        Assert.Same(levels, LevelManager.Instance);

        levels.Win();
        Scene.Play(levels.WinDelay + 0.1f);
        Assert.Equal(4, Application.loadedLevel);
        levels.MainMenu();
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void CreditsScrollThenGoToTheMainMenuOnce()
    {
        Engine.Reset();
        Application.LoadLevel(1);
        var credits = Scene.Make("Credits").AddComponent<MoveCredits>();
        credits.DurationSeconds = 1;
        Scene.Play(0.5f);
        Assert.Equal(0.5f, credits.transform.position.y, 1);
        Scene.Play(1);
        Assert.Equal(0, Application.loadedLevel);
        // The two loads are LoadLevel(1) and the credits' own jump to the menu, so the credits
        // load only once.
        Assert.Equal(2, Engine.LevelLoads);
    }

    [Fact]
    public void LightTriggerTurnsOnItsSpotlightsOnce()
    {
        var stage = new Stage();
        var spot = Scene.Make("Spot").AddComponent<SpotlightControl>();
        var trigger = Scene.Make("Lights", 5, 1);
        Scene.Box(trigger, 1, 4, 4, true);
        trigger.AddComponent<AudioSource>().clip = Scene.Clip("lights on");
        trigger.AddComponent<LightTrigger>().Spotlights = new List<SpotlightControl> { spot };
        Scene.Play(0.1f);
        // After one frame the spotlight is expected to be inactive until the player enters.
        Assert.False(spot.gameObject.active);

        stage.Player.MoveTo(5);
        Assert.True(spot.gameObject.active);
        stage.Player.MoveTo(0);
        // Leaving and entering again must not replay the sound.
        stage.Player.MoveTo(5);
        Assert.Equal(1, trigger.GetComponent<AudioSource>().Count("lights on"));
    }

    /// <summary>Counts the copies of its object that come to life.</summary>
    class Born : MonoBehaviour
    {
        public static int Count;
        private void Awake() { Count++; }
    }

    [Fact]
    public void SpawnerHidesItsTemplateAndClonesItEachInterval()
    {
        Engine.Reset();
        var template = Scene.Make("Crate", 3, 4);
        var spawner = Scene.Make("Spawner").AddComponent<Spawner>();
        spawner.SpawnedObject = template;
        Scene.Play(0.02f);
        // The counter is zeroed after the spawner's first frame, and Born is added only after
        // that. The count therefore covers only copies made later.
        Born.Count = 0;
        template.AddComponent<Born>();
        Scene.Play(2.1f);
        Assert.False(template.active);
        // Each copy's Born counts as a new awakening because CopyFor clears awoken on copied
        // MonoBehaviours.
        Assert.Equal(2, Born.Count);
    }

    [Fact]
    public void SparksRotationAimingAndCameraFollow()
    {
        Engine.Reset();
        var sparks = Scene.Make("Sparks").AddComponent<ParticleEmitter>();
        var random = sparks.gameObject.AddComponent<RandomSparks>();
        random.Delay = 1;
        random.RandomMargin = 0.4f;
        var spinner = Scene.Make("Fan").AddComponent<Rotator>();
        spinner.RotateSpeed = new Vector3(0, 90, 0);
        var camera = Scene.Make("Main Camera", 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var watcher = Scene.Make("Watcher", 5).AddComponent<LookAtTarget>();
        var turret = Scene.Make("Turret").AddComponent<LookAtTarget>();
        turret.LookTarget = Scene.Make("Target", 0, 10).transform;
        var follow = camera.AddComponent<SimpleCameraFollow>();
        follow.Target = Scene.Make("Hero", 4, 20).transform;
        follow.Distance = 10;
        follow.FollowSpeed = 50;
        follow.MaxY = 5;

        // After 1 s at 90°/s about y, forward turns from +z to +x. The turret looks straight up at
        // its target.
        Scene.Play(1);
        Assert.Equal(Vector3.right, spinner.transform.forward);
        Assert.Equal(Vector3.up, turret.transform.forward);
        // The camera follows the hero at (4, 20) from distance 10. Its height is capped by MaxY 5,
        // which gives (4, 5, -10).
        Assert.Equal(new Vector3(4, 5, -10), camera.transform.position);
        Assert.True(watcher.transform.forward.x < 0 && watcher.transform.forward.z > 0.99f);
        Scene.Play(2.5f);
        // With Delay 1 and RandomMargin 0.4, 3.5 s in total is expected to give two to four
        // bursts.
        Assert.InRange(sparks.bursts.Count, 2, 4);
    }
}
