/*
 * Runs a crusher as a state machine on one SingleCoroutine that ticks every fixed update.
 * PrepareToDrop waits DropDelay, Drop eases the pounder from HighPoint to LowPoint, PrepareToLift
 * holds for DropDuration, and Lift eases it back up before the cycle repeats. Each state hands off
 * by setting the coroutine's Action, and the shared _moveTimer supplies progress from 0 to 1 for
 * both moves.
 */
using UnityEngine;

public class PounderScript : MonoBehaviour 
{
	public Transform Base;
	public Transform Pounder;
	public Transform HighPoint;
	public Transform LowPoint;
	public float DropSpeed;
	public float DropDelay;
	public AudioClip DropAudio;
	public AudioClip CollideAudio;
	public AudioClip LiftAudio;
	private AudioSource _audio;
	private float _delTimer;

	public float DropDuration;
	private float _durTimer;
	public float LiftSpeed;

	private bool _land;
    
    private SingleCoroutine _pounderEngine;
    private FadeUtility _moveTimer;

    private void Awake()
    {
        _audio = Base.audio;
        _moveTimer = new FadeUtility(this, DropSpeed);
        _pounderEngine = new SingleCoroutine(this, PrepareToDrop);
        _pounderEngine.Yield = new WaitForFixedUpdate();
        _pounderEngine.Run();
    }
	
	void PrepareToDrop()
	{
        _audio.Stop();
		_delTimer += Time.deltaTime;
		if (_delTimer >= DropDelay)
		{
			_delTimer = 0;
			_moveTimer.FadeFromTo(0, 1, DropSpeed);
            _pounderEngine.Action = Drop;
			_land = false;
		}
	}
	
	void Drop()
	{
		// Checking the current clip stops Play from restarting the sound on every tick of the
		// drop.
		if (DropAudio && _audio.clip != DropAudio)
		{
			_audio.clip = DropAudio;
			_audio.Play();
		}
        Pounder.rigidbody.MovePosition(Vector3.Lerp(HighPoint.position, LowPoint.position, NumUtil.Coserp(_moveTimer.Value)));

        // Progress reaching 1 marks the impact: the collide clip plays once, and the next tick
        // starts counting DropDuration.
        if (_moveTimer.Value >= 1)
        {
            _audio.PlayOneShot(CollideAudio);
            _pounderEngine.Action = PrepareToLift;
        }
	}
	
	void PrepareToLift()
	{
		_durTimer += Time.deltaTime;
		if (_durTimer >= DropDuration)
		{
			_durTimer = 0;
            _moveTimer.FadeFromTo(0, 1, LiftSpeed);
            _pounderEngine.Action = Lift;
		}
	}
	
	void Lift()
	{
		if (LiftAudio && _audio.clip != LiftAudio)
		{
			_audio.clip = LiftAudio;
			_audio.Play();
		}
        Pounder.rigidbody.MovePosition(Vector3.Lerp(LowPoint.position, HighPoint.position, NumUtil.Sinerp(_moveTimer.Value)));
        if (_moveTimer.Value >= 1)
        {
            _pounderEngine.Action = PrepareToDrop;
        }
	}
}
