/*
 * Checks the input manager, the fade utility, the fadeable image and the game state flags against
 * the engine. The input tests start from Mouse, which resets the engine, adds a tagged main camera
 * and plays one frame so that InputManager.Instance has run once. Fade tests give each FadeUtility
 * a MonoBehaviour owner and count its callbacks. With a second constructor argument of 2, they
 * expect the value to move 0.5 in 0.25 s.
 */
using UnityEngine;
using Xunit;

public class UtilityTests
{
    class Owner : MonoBehaviour { }

    static InputManager Mouse()
    {
        Engine.Reset();
        var camera = Scene.Make("Main Camera", 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var input = InputManager.Instance;
        Scene.Play(0.02f);
        return input;
    }

    static void Click(int button)
    {
        Input.PressMouseButton(button);
        Engine.Step(0.02f);
        Input.ReleaseMouseButton(button);
        // The press frame and the release frame each run once, so a click spans two frames.
        Engine.Step(0.02f);
    }

    [Fact]
    public void InputManagerSmoothsAxesAndCountsClicks()
    {
        var input = Mouse();
        Input.SetAxis("Horizontal", 0.3f);
        Scene.Play(0.26f);
        // The smoothed axis is expected to climb about 2 per second toward 1 although the raw axis
        // is 0.3: 13 frames give about 0.5, and 15 more reach exactly 1.
        Assert.Equal(0.5f, input.HorizontalAxis, 1);
        Scene.Play(0.3f);
        Assert.Equal(1f, input.HorizontalAxis);

        Input.PressMouseButton(0);
        Engine.Step(0.02f);
        // The press frame sets both click and hold, the next frame keeps only hold, and the
        // release clears both.
        Assert.True(MouseState.Includes(MState.LClick | MState.LHold));
        Engine.Step(0.02f);
        Assert.Equal(MState.LHold, MouseState.Current);
        Input.ReleaseMouseButton(0);
        Engine.Step(0.02f);
        Assert.Equal(MState.None, MouseState.Current);

        Click(1);
        Input.PressMouseButton(1);
        Engine.Step(0.02f);
        // A second press soon after a click reports a double click only on its press frame, and a
        // third press reports double and triple together.
        Assert.True(MouseState.Includes(MState.RDouble));
        Input.ReleaseMouseButton(1);
        Engine.Step(0.02f);
        Assert.False(MouseState.Includes(MState.RDouble));
        Input.PressMouseButton(1);
        Engine.Step(0.02f);
        Assert.True(MouseState.Includes(MState.RDouble | MState.RTriple));
        Input.ReleaseMouseButton(1);
        Scene.Play(0.3f);
        Click(1);
        // After 0.3 s idle, a new click ends on its release frame with no state left.
        Assert.Equal(MState.None, MouseState.Current);
    }

    [Fact]
    public void InputManagerClicksOnMouseUpReadsTheWheelAndThePlane()
    {
        var input = Mouse();
        input.ClickOnMouseUp = true;
        Input.PressMouseButton(0);
        Engine.Step(0.02f);
        // With ClickOnMouseUp, the press frame shows only hold and the click is reported on
        // release.
        Assert.Equal(MState.LHold, MouseState.Current);
        Input.ReleaseMouseButton(0);
        Engine.Step(0.02f);
        Assert.Equal(MState.LClick, MouseState.Current);

        Input.SetAxis("Mouse ScrollWheel", -0.5f);
        Engine.Step(0.02f);
        // A negative wheel reading reports WheelDown only while the reading lasts.
        Assert.True(MouseState.Includes(MState.WheelDown));
        Input.SetAxis("Mouse ScrollWheel", 0);
        Engine.Step(0.02f);
        Assert.False(MouseState.Includes(MState.WheelDown));

        var wall = Scene.Make("Wall", 0, 0, -5);
        Scene.Box(wall, 100, 100, 1);
        var plane = Scene.Make("Plane");
        plane.layer = 8;
        Scene.Box(plane, 100, 100, 1);
        Input.mousePosition = new Vector3(450, 400, 0);
        Engine.Step(0.02f);
        // The wall lies between the camera and the layer-8 plane, yet the expected point has z
        // -0.5, which is the plane's near face and not the wall.
        Assert.Equal(new Vector3(1, 2, -0.5f), input.MousePlanar);
    }

    [Fact]
    public void FadeReachesItsGoalOrBreaksOnStop()
    {
        Engine.Reset();
        var fade = new FadeUtility(Scene.Make("Owner").AddComponent<Owner>(), 2);
        int completed = 0, broken = 0;
        fade.OnComplete = () => completed++;
        fade.OnBreak = () => broken++;
        fade.FadeTo(1);
        Scene.Play(0.25f);
        Assert.Equal(0.5f, fade.Value, 1);
        Scene.Play(0.3f);
        Assert.Equal(1f, fade.Value);
        // At rate 2 the value reaches its goal in 0.5 s, and OnComplete fires once on arrival.
        Assert.Equal(1, completed);

        fade.FadeTo(0);
        Scene.Play(0.2f);
        fade.Stop();
        Scene.Play(0.1f);
        Assert.False(fade.IsRunning);
        Assert.Equal(1, broken);
        // After 0.2 s from 1 at 2 per second the value is 0.6, and Stop holds it there and calls
        // OnBreak once.
        Assert.Equal(0.6f, fade.Value, 1);

        // Stop and Play in one frame leave one run, at the same speed, that completes once.
        fade.FadeTo(0);
        Scene.Play(0.1f);
        fade.Stop();
        fade.Play();
        Scene.Play(0.1f);
        Assert.Equal(0.1f, fade.Value, 1);
        Scene.Play(0.2f);
        Assert.Equal(2, completed);
        Assert.Equal(1, broken);

        fade.FadeFromTo(1, 0, 100);
        // The value reads 0 straight after the call, before any frame runs.
        Assert.Equal(0f, fade.Value);
    }

    [Fact]
    public void FadeBlinksFlashesGoesInOutAndCounts()
    {
        Engine.Reset();
        var owner = Scene.Make("Owner").AddComponent<Owner>();
        int cycles = 0;
        var blink = new FadeUtility(owner, 2) { Loop = true };
        blink.OnCycle = () => cycles++;
        blink.Blink();
        Scene.Play(1.05f);
        // The looping blink is expected to finish two cycles in 1.05 s and rest at 0.
        Assert.Equal(2, cycles);
        Assert.Equal(0f, blink.Value);

        var flash = new FadeUtility(owner);
        flash.FlashFromTo(0, 1, 0.5f);
        Scene.Play(0.24f);
        Assert.Equal(0.5f, flash.Value, 1);

        var inOut = new FadeUtility(owner, 2);
        inOut.FadeInOut(0, 1);
        Scene.Play(0.5f);
        Assert.Equal(1f, inOut.Value, 1);
        Scene.Play(0.6f);
        // The value rises to 1 by 0.5 s, falls back to 0 by 1.1 s, and then the run ends by
        // itself.
        Assert.Equal(0f, inOut.Value);
        Assert.False(inOut.IsRunning);

        var blinkInOut = new FadeUtility(owner, 2);
        blinkInOut.BlinkInOut(0, 1);
        Scene.Play(1.2f);
        Assert.Equal(0f, blinkInOut.Value);
        Assert.False(blinkInOut.IsRunning);

        int legs = 0;
        var counted = new FadeUtility(owner, 2) { CycleCount = 3 };
        counted.OnCycle = () => legs++;
        counted.FadeFromTo(0, 1);
        Scene.Play(2);
        // With CycleCount 3 the test expects OnCycle twice and then the run to stop.
        Assert.Equal(2, legs);
        Assert.False(counted.IsRunning);
    }

    [Fact]
    public void FadePausesAndUnpauses()
    {
        Engine.Reset();
        var fade = new FadeUtility(Scene.Make("Owner").AddComponent<Owner>());
        int paused = 0;
        fade.OnPause = () => paused++;
        fade.FadeFromTo(0, 1);
        Scene.Play(0.3f);
        fade.Pause();
        float held = fade.Value;
        Scene.Play(0.5f);
        // While paused, the value stays put over 25 frames, and OnPause fires once.
        Assert.Equal(held, fade.Value);
        Assert.Equal(1, paused);
        fade.Unpause();
        Scene.Play(0.8f);
        Assert.Equal(1f, fade.Value);
    }

    [Fact]
    public void FadeableImageShowsAndHides()
    {
        Engine.Reset();
        var go = Scene.Make("Image");
        var texture = go.AddComponent<GUITexture>();
        var image = go.AddComponent<FadeableImage>();
        Scene.Play(0.02f);
        // One frame leaves the texture fully transparent before any Show.
        Assert.Equal(0f, texture.color.a);

        image.Show();
        Assert.True(texture.enabled);
        Scene.Play(1.1f);
        Assert.Equal(1f, texture.color.a);
        image.Hide();
        Scene.Play(1.1f);
        Assert.Equal(0f, texture.color.a);
        Assert.False(texture.enabled);
    }

    [Fact]
    public void GameStateKeepsPhasesAsFlags()
    {
        GameState.Init();
        Assert.True(GameState.ShouldPause);
        GameState.Add("menu", State.UserPaused | State.StageStart);
        GameState.BeginPlay(null);
        // BeginPlay drops StageStart but keeps UserPaused, and adds InPlay.
        Assert.Equal(State.InPlay | State.UserPaused, GameState.Current);
        Assert.True(GameState.ShouldPause);
        GameState.Remove("menu", State.UserPaused);
        Assert.False(GameState.ShouldPause);
        // Includes needs every given flag, so None, which holds no flags, matches, while
        // IncludesAny needs just one.
        Assert.True(GameState.Includes(State.None));
        Assert.False(GameState.Includes(State.InPlay | State.Victory));
        Assert.True(GameState.IncludesAny(State.InPlay | State.Victory));
    }
}
