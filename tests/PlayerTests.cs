using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void RunScriptRaisesSpeedOnlyWhileHorizontalInputIsHeld()
    {
        Scene.New();
        var player = Scene.Make("Player");
        var motor = player.AddComponent<CharacterMotor>();
        player.AddComponent<RunScript>().RunSpeed = 2;
        Scene.Play(1);
        Assert.Equal(3f, motor.movement.maxForwardSpeed, 3);
        Input.SetAxis("Horizontal", 1);
        Scene.Play(1);
        Assert.Equal(5f, motor.movement.maxForwardSpeed, 1);
    }
}
