/*
 * Handles the player's sounds and deaths as a singleton. It plays a looping heartbeat whose rate
 * eases toward HeartSpeed, footsteps while walking on ground, jump and land clips, and a MoveRight
 * prompt when the player is not moving right. Each death handler plays a random clip, tells
 * LevelManager and clears the static IsAlive, which AudioTrigger also checks. Laser and crush
 * deaths also switch the motor to ragdoll, and a laser death starts the fire emitters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAudio : MonoSingleton<PlayerAudio>
{
    public static bool IsAlive = true;

    public float PromptDelay;

    public float HeartSpeed = 1;
    public float BreathVolume;

    public List<AudioClip> CrushDeath;
    public List<AudioClip> FallDeath;
    public List<AudioClip> LaserDeath;

    public List<AudioClip> EasyBreath;
    public List<AudioClip> MedBreath;
    public List<AudioClip> HardBreath;

    public float JumpVolume;
    public List<AudioClip> JumpAudio;
    public float LandVolume;
    public List<AudioClip> LandAudio;
    public AudioClip MoveRight;

    public float StepVolume;
    public float StepDelay;
    public List<AudioClip> Footsteps;

    private bool _playFootsteps;
    
    private bool _inTrigger;

    // heartbeat 
    public float HeartVolume;
    public AudioClip Heartbeat;

    private AudioSource _source;
    private CharacterMotor _motor;

    public FadeUtility HeartTimer;
    public FadeUtility FootTimer;
    private FadeUtility _triggerTimer;

    public ParticleEmitter[] fireEmitters;

    private void Awake()
    {
        // The static flag outlives scene loads, so each new player object sets it back to true.
        IsAlive = true;
        LevelManager.Instance.Player = gameObject;
    }

    private void Start ()
    {
        _source = audio;

        _triggerTimer = new FadeUtility(this, 0, PromptDelay, 1);
        _triggerTimer.OnComplete = MovePrompt;

        _motor = gameObject.GetComponent<CharacterMotor>();

        // heartbeat
        HeartTimer = new FadeUtility(this, HeartSpeed);
        HeartTimer.Loop = true;
        HeartTimer.OnCycle = PlayHeartbeat;
        HeartTimer.Blink(-1);

        FootTimer = new FadeUtility(this, 1);

        StartCoroutine(FootstepPlayer());
        foreach (ParticleEmitter emitter in fireEmitters)
        {
            emitter.emit = false;
        }
    }

    private void Update ()
    {
        // At 60 fps the step factor is 0.05, so a Speed of 1 heading for a HeartSpeed of 3 moves
        // by 0.1 in one frame.
        HeartTimer.Speed = Mathf.Lerp(HeartTimer.Speed, HeartSpeed, Time.deltaTime * 3);
    }

    public void AdjustHeartEffect(int value)
    {
        // Adds to the target rather than replacing it, so repeated triggers build up, and Update
        // eases the timer toward the new value.
        HeartSpeed += value;
    }

    private void PlayHeartbeat()
    {
        _source.PlayOneShot(Heartbeat, HeartVolume);
    }


    private void PlayFootstep()
    {
        PlayRandom(Footsteps, StepVolume);
    }

    private void OnJump()
    {
        PlayRandom(JumpAudio, JumpVolume);
    }

    private void OnLand()
    {
        PlayRandom(LandAudio, LandVolume);
    }

    private void PlayRandom(List<AudioClip> list, float volume = 1)
    {
        if (list.Count < 1) return;
        int index = Random.Range(0, list.Count);
        _source.PlayOneShot(list[index], volume);
    }



    // footsteps
    private IEnumerator FootstepPlayer()
    {
        if (_playFootsteps) yield break;
        _playFootsteps = true;
        float timer = 0;
        while (_playFootsteps)
        {
            // Waits without advancing the timer while input is idle, horizontal speed is under
            // 0.02 or the motor is off the ground, so the step interval resumes where it stopped.
            while (!InputManager.Instance.HorizontalActive || (Mathf.Abs(_motor.movement.velocity.x) < 0.02 || !_motor.IsGrounded()))
            {
                yield return null;
            }
            timer += Time.deltaTime;
            if (timer >= StepDelay)
            {
                timer = 0;
                PlayFootstep();
            }
            yield return null;
        }
    }


    private void FixedUpdate()
    {
        bool active = InputManager.Instance.HorizontalActive;
        float input = Input.GetAxis("Horizontal");
        bool moving = Mathf.Abs(_motor.movement.velocity.x) > 0.02;

        // still or moving = left input
        if ((!active || !moving || input < 0) && !_triggerTimer.IsRunning)
        {
            // OnTriggerStay sets _inTrigger during the physics step, and it is cleared at the end
            // of each FixedUpdate, so standing in any trigger holds back the prompt.
            if (!_inTrigger)
            {
                // Restarts the prompt timer, whose OnComplete plays MoveRight; right input while
                // it runs stops it.
                _triggerTimer.FlashFromTo(0, 1, PromptDelay);
            }
        }
        // moving right
        else if (input > 0 && _triggerTimer.IsRunning)
        {
            _triggerTimer.Stop(true);
        }
        _inTrigger = false;
    }

    private void OnTriggerStay()
    {
        _inTrigger = true;
    }

    private void MovePrompt()
    {
        audio.PlayOneShot(MoveRight);
    }

    private void OnFallDeath()
    {
        // The IsAlive guard makes only the first death in a life take effect.
        if (!IsAlive) return;

        PlayRandom(FallDeath);
        LevelManager.Instance.KillPlayer();
        IsAlive = false;
    }

    private void OnLaserHit(LaserScript laser)
    {
        if (!IsAlive) return;

        PlayRandom(LaserDeath);
        LevelManager.Instance.KillPlayer();

        IsAlive = false;
        _motor.SwitchToRagdoll();

        foreach (ParticleEmitter emitter in fireEmitters)
        {
            emitter.emit = true;
            // Advances each emitter by one second so the flames appear already burning.
            emitter.Simulate(1f);
        }
    }

    private void OnCrushed()
    {
        if (!IsAlive) return;

        PlayRandom(CrushDeath);
        LevelManager.Instance.KillPlayer();

        IsAlive = false;
        _motor.SwitchToRagdoll();
    }
}
