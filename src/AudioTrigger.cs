/*
 * Plays a clip when anything enters this trigger, choosing between Audio and NonPermitAudio from
 * the state of its TriggerPermit controllers, and sets the bot's eye color through BotControl.
 * Each play starts a shared cooldown and sends an OnCooldown message to the controllers. While the
 * cooldown runs, every controller counts as not permitting. Each list keeps its own index, which
 * steps through the list in a cycle and can skip ahead at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioTrigger : MonoBehaviour
{
    public List<AudioClip> Audio;
    public List<AudioClip> NonPermitAudio;
    public bool InvertBotColor;

    public bool RunOnce;
    public bool Randomize;

    public List<TriggerPermit> Controllers;
    public LaserScript LaserHazard;

    [HideInInspector]
    public FadeUtility Cooldown;


    private bool _laserSwitch;
    private int _audioIndex;
    private int _nonPermitIndex;
    private bool _alreadyPlayed;

    public int HeartEffect;
    public int BreathEffect;

    public bool ForceRed;
    public bool ForceGreen;

    [HideInInspector]
    public bool IsOnCooldown { get { return Cooldown.IsRunning; } }

    
    private void Awake()
    {
        Cooldown = new FadeUtility(this, 2);
        if (ForceRed) ForceGreen = false;
    }

    private void OnTriggerEnter()
    {
        if (!PlayerAudio.IsAlive) return;
        if (_alreadyPlayed && RunOnce) return;

        // The heart effect is applied on every counted entry, even when no clip ends up playing.
        _alreadyPlayed = true;
        PlayerAudio.Instance.AdjustHeartEffect(HeartEffect);
        if (Controllers.Count > 0)
        {
            foreach (TriggerPermit controller in Controllers)
            {
                if (controller == null) continue;
                // The permitted path is reached only if every non-null controller permits and no
                // cooldown is running. The first controller that fails plays a non-permit clip and
                // ends the method, and an empty NonPermitAudio ends it with no sound.
                if (controller.Permit && !IsOnCooldown) continue;
                if (NonPermitAudio.Count < 1) return;
                // Randomize adds 0 to Count-2 before the step: with Count 3, index 0 and a skip of
                // 1, the index becomes 1, then ++ and %3 give 2. Without Randomize the order is 1,
                // 2, 0.
                if (Randomize) _nonPermitIndex += Random.Range(0, NonPermitAudio.Count - 1);
                _nonPermitIndex = ++_nonPermitIndex%NonPermitAudio.Count;
                audio.PlayOneShot(NonPermitAudio[_nonPermitIndex]);
                // ForceGreen can hold here only without ForceRed, because Awake clears it when
                // both are set.
                if (InvertBotColor || ForceGreen) BotControl.SetSafe(true);
                else BotControl.SetSafe(false);
                OnCooldown();
                return;
            }
        }

        if (Audio.Count < 1) return;

        if (Randomize) _audioIndex += Random.Range(0, Audio.Count - 1);
        _audioIndex = ++_audioIndex%Audio.Count;
        if (InvertBotColor || ForceRed) BotControl.SetSafe(false);
        else BotControl.SetSafe(true);
        OnCooldown();
        audio.PlayOneShot(Audio[_audioIndex]);
    }

    private void OnCooldown()
    {
        if (IsOnCooldown) return;
        Cooldown.Play(true);
        foreach (TriggerPermit controller in Controllers)
        {
            if (controller == null) continue;
            controller.gameObject.SendMessage("OnCooldown", SendMessageOptions.DontRequireReceiver);
        }
    }
}
