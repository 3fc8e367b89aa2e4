/*
 * Shows safe or unsafe state on the robot as a singleton. SetSafe tints the eye material green or
 * red and replays an alert fader, whose start shows the alert renderer in the eye's color and
 * whose end hides it.
 */
using UnityEngine;

public class BotControl : MonoSingleton<BotControl>
{
    public Renderer AlertRenderer;
    public Renderer BodyRenderer;

    private Material _eye;
    private FadeUtility _alertFader;

    private void Awake()
    {
        // Index 2 requires the body renderer to have at least three materials.
        _eye = BodyRenderer.materials[2];

        _alertFader = new FadeUtility(this);
        _alertFader.OnStart = ShowAlert;
        _alertFader.OnComplete = HideAlert;
    }

    public static void SetSafe(bool state)
    {
        Instance.Safety(state);
    }

    public void Safety(bool state)
    {
        _eye.color = state ? Color.green : Color.red;
        _alertFader.Play(true);
    }

    public void ShowAlert()
    {
        AlertRenderer.enabled = true;
        AlertRenderer.material.color = _eye.color;
    }
    public void HideAlert()
    {
        AlertRenderer.enabled = false;
    }
}
