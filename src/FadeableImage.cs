/*
 * Fades a GUITexture in and out by copying a FadeUtility's value into its alpha and switching the
 * texture on or off around the fade. Awake starts the value at 0, applies that alpha and then
 * wires the fader's callbacks, so it must run before Show or Hide. Show and Hide fade toward 1 or
 * 0, while the Immediate variants stop the fader and set the value and visibility at once.
 */
using UnityEngine;

public class FadeableImage : MonoBehaviour
{
    public FadeUtility Fader;
    public bool Invis;
    GUITexture _gt;
    public Texture2D Tex {
        get {
            // Looks up the component on first read and reuses it afterwards.
            if(!_gt) _gt = guiTexture;
            return _gt.texture as Texture2D;
        }
    }
    void Awake() {
         Fader = new FadeUtility(this, 1, 0, 1);
         Fader.Value = 0;
         AlphaAdjust();
         // Plain assignment first drops any handler set earlier; HideIfInvis is added after it, so
         // alpha is updated before visibility on each step.
         Fader.WhileRunning = AlphaAdjust;
        Fader.OnStart = ShowOnStart;
        Fader.WhileRunning += HideIfInvis;
        OnAwake();
    }
    public virtual void OnAwake() {}
    public virtual void SetTex(Texture2D tex) {
        guiTexture.texture = tex;
    }
    public virtual void SetCol(Color c) {
        guiTexture.color = c;
    }
    public virtual void Show(float spd=-1) {
         Fader.FadeTo(1, spd);
    }
    public void ShowImmediate() {
        Fader.Stop(true);
        Fader.Value = 1;
        AlphaAdjust();
        guiTexture.enabled = true;
        // Calls the completion handler directly, since the value is set here rather than reached
        // by a fade.
        Fader.OnComplete();
    }
    public virtual void Hide(float spd=-1) {
         Fader.FadeTo(0, spd);
    }
    public void HideImmediate() {
        Fader.Stop(true);
        Fader.Value = 0;
        guiTexture.enabled = false;
    }
    public void AlphaAdjust() {
        guiTexture.color = ColorUtil.SetAlpha(guiTexture.color, Fader.Value);
    }
    public void HideIfInvis() {
        // The texture is disabled once the value drops below .02 while heading toward 0 (for
        // example 0.01 with goal 0), or at any time when Invis is set.
        if ( (Fader.Value < .02f && Fader.Goal < .04f) || Invis) guiTexture.enabled = false;
        else if(Fader.IsRunning) guiTexture.enabled = true;
    }
    public void ShowOnStart() {
        if (Fader.Goal > .02f && !Invis) guiTexture.enabled = true;
        else if (Fader.IsRunning) guiTexture.enabled = false;
    }
}
