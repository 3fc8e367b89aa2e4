/*
 * Drives the player's scripts through frames on a freshly built Stage and checks speeds,
 * positions, messages, sounds and deaths. Values set with Input.SetAxis and Input.SetButton stay
 * set across later Play calls until changed, so each step of a test starts from the state the
 * earlier steps left.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void RunScriptRaisesSpeedOnlyWhileHorizontalInputIsHeld()
    {
        var stage = new Stage();
        stage.Player.AddComponent<RunScript>().RunSpeed = 2;
        Scene.Play(1);
        // With no input the cap stays at 3; holding Horizontal adds RunSpeed, giving 3 + 2 = 5.
        Assert.Equal(3f, stage.Motor.movement.maxForwardSpeed);
        Input.SetAxis("Horizontal", 1);
        Scene.Play(1);
        Assert.Equal(5f, stage.Motor.movement.maxForwardSpeed, 1);
    }

    [Fact]
    public void MotorWalksStandsJumpsLandsAndStops()
    {
        var stage = new Stage();
        var heard = stage.Player.AddComponent<Heard>();
        Input.SetAxis("Horizontal", 1);
        Scene.Play(1);
        // One second at full input moves about 3 units, while y stays 1 because the 2-high box
        // centred at 1 rests on the floor top at 0.
        Assert.Equal(3f, stage.Player.transform.position.x, 1);
        Assert.Equal(1f, stage.Player.transform.position.y, 3);
        Assert.True(stage.Motor.IsGrounded());

        Input.SetButton("Jump", true);
        Scene.Play(0.1f);
        Input.SetButton("Jump", false);
        Assert.False(stage.Motor.IsGrounded());
        Assert.True(stage.Player.transform.position.y > 1.5f);
        Scene.Play(1);
        Assert.True(stage.Motor.IsGrounded());
        Assert.Equal(1f, stage.Player.transform.position.y, 3);
        // Exactly one message of each kind arrives, in this order, so holding Jump over five
        // frames raises OnJump once.
        Assert.Equal(new[] { "OnJump", "OnLand" }, heard.Messages);

        stage.Motor.canControl = false;
        float x = stage.Player.transform.position.x;
        // Horizontal is still 1 from earlier, so an unchanged x shows that clearing canControl
        // alone stops the movement.
        Scene.Play(0.5f);
        Assert.Equal(x, stage.Player.transform.position.x);

        var limb = Scene.Make("Arm").AddComponent<Rigidbody>();
        limb.isKinematic = true;
        limb.transform.parent = stage.Player.transform;
        // The arm is a kinematic child body, and ragdoll mode is expected to free it and the
        // player's own body and to zero the motor velocity.
        stage.Motor.SwitchToRagdoll();
        Assert.False(limb.isKinematic);
        Assert.False(stage.Player.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Vector3.zero, stage.Motor.movement.velocity);
    }

    [Fact]
    public void PlayerAudioPlaysHeartbeatPromptFootstepsJumpAndLand()
    {
        var stage = new Stage();
        // 1.1 s is 55 frames, which passes PromptDelay 1 without movement, so the move-right
        // prompt plays once.
        Scene.Play(1.1f);
        Assert.Equal(1, stage.Sound.Count("heartbeat"));
        Assert.Equal(1, stage.Sound.Count("move right"));
        Assert.Equal(0, stage.Sound.Count("step"));

        Input.SetAxis("Horizontal", 1);
        Scene.Play(1);
        Assert.Equal(2, stage.Sound.Count("heartbeat"));
        Assert.Equal(1, stage.Sound.Count("move right"));
        // StepDelay 0.25 gives about four steps a second, and the range allows for where the first
        // step falls among the frames.
        Assert.InRange(stage.Sound.Count("step"), 3, 4);

        Input.SetButton("Jump", true);
        Scene.Play(0.1f);
        Input.SetButton("Jump", false);
        Scene.Play(1);
        Assert.Equal(1, stage.Sound.Count("jump"));
        Assert.Equal(1, stage.Sound.Count("land"));
    }

    [Theory]
    [InlineData("OnFallDeath", "fall")]
    [InlineData("OnLaserHit", "laser")]
    [InlineData("OnCrushed", "crush")]
    public void EachDeathPlaysOnceAndReloadsTheLevel(string message, string clip)
    {
        var stage = new Stage();
        Scene.Play(0.1f);
        stage.Player.SendMessage(message);
        Assert.False(PlayerAudio.IsAlive);
        // These later death messages must add no sound, because IsAlive is already false.
        stage.Player.SendMessage("OnFallDeath");
        stage.Player.SendMessage("OnCrushed");
        Assert.Equal(1, stage.Sound.Count(clip));
        Assert.Equal(1, stage.Sound.Count("fall") + stage.Sound.Count("laser") + stage.Sound.Count("crush"));
        // Only a laser death starts the fire emitter, and only a fall leaves control on.
        Assert.Equal(clip == "laser", stage.Audio.fireEmitters[0].emit);
        Assert.Equal(clip == "fall", stage.Motor.canControl);

        // The reload is expected between DeathDelay - 0.1 and DeathDelay + 0.1 seconds after the
        // death, and it loads level 0 once.
        Scene.Play(LevelManager.Instance.DeathDelay - 0.1f);
        Assert.Equal(0, Engine.LevelLoads);
        Scene.Play(0.2f);
        Assert.Equal(1, Engine.LevelLoads);
        Assert.Equal(0, Application.loadedLevel);
    }
}
