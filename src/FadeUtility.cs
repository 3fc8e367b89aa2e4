using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeUtility {
	
	// Fade Values:
	private float _value;
	private float _goal = 1;
	
	// Storage for inital Settings:
	protected float _initialValue;
	protected float _initialGoal = 1;
	protected float _speed;
	protected float _delta = 1;
	
	// Flags and Switches:
	protected bool _isRunning;
	protected bool _isFading;
	protected bool _isFlashing;
	protected bool _isBlinking;
	protected bool _pause;
	protected int _dir = 1;
	protected bool _inOut;
	protected bool _inOutSwitch;

	// Repeat and loop controls:
	private int _cyclesRemaining;
	private int _cycleCount;
	private int _runCount;
		
	// Public variable switches:
	public bool Loop;
	public bool AutoPlay = true;
	
	// Action methods that do stuff:
	public ActionMethod OnComplete;
	public ActionMethod OnEnd;
	public ActionMethod OnStop;
	public ActionMethod OnBreak;
	public ActionMethod OnPause;
	public ActionMethod WhilePaused;
	public ActionMethod OnUnpause;
	public ActionMethod WhilePlaying;
	public ActionMethod WhileRunning;
	public ActionMethod OnStep;
	public ActionMethod OnStart;
	public ActionMethod OnRewind;
	public ActionMethod OnReverse;
	public ActionMethod WhileFading;
	public ActionMethod WhileFlashing;
	public ActionMethod WhileBlinking;
	public ActionMethod OnCycle;
	
	public bool UseActionMethods = true;
	
	public bool _stopQuiet;
	
	public MonoBehaviour ParentMono;
	
	// Initializing constructors:
	public FadeUtility (MonoBehaviour proxy, float speed = 1) {
		ParentMono = proxy;
		Initialize ();
		// A negative speed leaves Speed at 0.
		if (speed >= 0)
			_speed = speed;
		Refresh ();
	}
	
	public FadeUtility (MonoBehaviour proxy, float startValue, float startGoal, float speed = 1) {
		ParentMono = proxy;
		Initialize ();
		if (speed >= 0)
			_speed = speed;
		// Only Value and Goal are set. InitialValue and InitialGoal stay at 0 and 1 until Config
		// runs, so Rewind returns there.
		_value = startValue;
		_goal = startGoal;
		Refresh ();
	}
	
	//Accessors for the Fade Values:
	public float Value {
		get {
			return _value;
		}
		set {
			_value = value;
		}
	}
	
	public int CyclesRemaining {
		get {
			return _cyclesRemaining;
		}
	}
	
	public int CycleCount {
		get {
			return _cycleCount;
		}
		set {
			// Setting the count also refills the remaining legs.
			_cycleCount = value;
			_cyclesRemaining = value;
		}
	}
	
	public bool _repeatCycle {
		get {
			// True only while a positive CycleCount still has legs left. CycleCount 0 means no
			// repeats.
			return ((CycleCount > 0) && (_cyclesRemaining > 0));
		}
	}

	// Accessors for _initialValue:
	public float InitialValue {
		get {
			return _initialValue;
		}
	}
	
	// Accessors for _goal:
	public float Goal {
		get {
			return _goal;
		}
		set {
			_goal = value;	
		}
	}
	
	// Accessors for _initialGoal:
	public float InitialGoal {
		get {
			return _initialGoal;	
		}
	}
	
	// Accessors for _speed:
	public float Speed {
		set {
			if (value < 0)
				_speed = 0;
			else
				_speed = value;
		}
		get {
			return _speed;
		}
	}
	
	// Accessors for _delta:
	public float Delta {
		get {
			return _delta;	
		}
	}

	// Accessors for _isRunning:
	public bool IsRunning {
		get {
			return _isRunning;
		}
	}

	// Accessors for isFading:
	public bool IsFading {
		get {
			return _isFading;
		}
	}
	
	protected bool FadeControl {
		set {
			// The modes are exclusive, and switching to one also clears in-out. The InOut calls
			// therefore set their switches after this setter.
			if (value) {
				_isBlinking = false;
				_isFlashing = false;
				_inOut = false;
				_inOutSwitch = false;
			}
			_isFading = value;
		}
	}
	
	// Accessors for _isFlashing:
	public bool IsFlashing {
		get {
			return _isFlashing;
		}
	}
	
	protected bool FlashControl {
		set {
			if (value) {
				_isBlinking = false;
				_isFading = false;
				_inOut = false;
				_inOutSwitch = false;
			}
			_isFlashing = value;
		}
	}
	
	// Accessors for _isBlinking:
	public bool IsBlinking {
		get {
			return _isBlinking;
		}
	}
		
	protected bool BlinkControl {
		set {
			if (value) {
				_isFading = false;
				_isFlashing = false;
				_inOut = false;
				_inOutSwitch = false;
			}
			_isBlinking = value;
		}
	}
	
	// Accessors for _pause:
	public bool IsPaused {
		get {
			return _pause;	
		}
	}
	
	public bool IsPlaying {
		get {
			return (IsRunning && !IsPaused);
		}
	}

	//Initialization:
	
	private void Initialize () {
		this.OnComplete = delegate() {};
		this.OnStop = delegate() {};
		this.OnBreak = delegate() {};
		this.OnEnd = delegate() {};
		this.OnPause = delegate() {};
		this.OnUnpause = delegate() {};
		this.OnStep = delegate() {};
		this.OnStart = delegate() {};
		this.WhilePaused = delegate() {};
		this.WhilePlaying = delegate() {};
		this.WhileRunning = delegate() {};
		this.OnRewind = delegate() {};
		this.OnReverse = delegate() {};
		this.WhileFading = delegate() {};
		this.WhileFlashing = delegate() {};
		this.WhileBlinking = delegate() {};
		this.OnCycle = delegate() {};
	}
	
	//Clean Initialization:
	public void Config (float start, float goal, float speed) {
		this.Goal = goal;
		this.Value = start;
		_initialGoal = this.Goal;
		_initialValue = this.Value;
		// A negative speed, the default of every mode call, keeps the current Speed.
		if (speed >= 0)
			this.Speed = speed;
		Refresh ();
	}

	//Basic Fade Methods:
	public void Fade (float speed = -1) {
		// The mode is set before Config because Refresh branches on blink and flash mode.
		this.FadeControl = true;
		this.Config (_value, _goal, speed);
		if (AutoPlay)
			Play();
	}
	
	public void FadeFromTo (float startParam, float goalParam, float speed = -1) {
		this.FadeControl = true;
		this.Config (startParam, goalParam, speed);
		if (AutoPlay)
			Play();
	}
	
	public void FadeTo (float goalParam, float speed = -1) {
		this.FadeControl = true;
		this.Config (_value, goalParam, speed);
		if (AutoPlay)
		Play();
	}
	
	public void FadeInOut (float startParam, float goalParam, float speed = -1) {
		this.FadeControl = true;
		_inOutSwitch = true;
		_inOut = true;
		this.Config (startParam, goalParam, speed);
		if (AutoPlay)
			Play();
	}
	
	//Blink Methods:
	public void Blink (float speed = -1) {
		this.BlinkControl = true;
		this.Config (_value, _goal, speed);
		if (AutoPlay)
			Play();
	}
	
	public void BlinkFromTo (float startParam, float goalParam, float speed = -1) {
		this.BlinkControl = true;
		this.Config (startParam, goalParam, speed);
		if (AutoPlay)
			Play();
	}
	
	public void BlinkTo (float goalParam, float speed = -1) {
		this.BlinkControl = true;
		this.Config (_value, goalParam, speed);
		if (AutoPlay)
			Play();
	}
	
	public void BlinkInOut (float startParam, float goalParam, float speed = -1) {
		this.BlinkControl = true;
		_inOutSwitch = true;
		_inOut = true;
		this.Config (startParam, goalParam, speed);
		if (AutoPlay)
			Play();
	}
	
	//Flash Methods:
	public void Flash (float speed = -1) {
		this.FlashControl = true;
		this.Config (_value, _goal, speed);
		if (AutoPlay)
			Play();
	}
	
	public void FlashFromTo (float startParam, float goalParam, float speed = -1) {
		this.FlashControl = true;
		this.Config (startParam, goalParam, speed);
		if (AutoPlay)
			Play();
	}
	
	public void FlashTo (float goalParam, float speed = -1) {
		this.FlashControl = true;
		this.Config (_value, goalParam, speed);
		if (AutoPlay)
			Play();
	}
	
	public void FlashInOut (float startParam, float goalParam, float speed = -1) {
		this.FlashControl = true;
		_inOutSwitch = true;
		_inOut = true;
		this.Config (startParam, goalParam, speed);
		if (AutoPlay)
			Play();
	}
	
	//Clear Action Slots:
	public void ClearActionMethods () {
		// Clears all action methods to empty functions. Note that you will 
		// want to have done this before attaching your methods from a given
		// object. For example, adding an action method and then clearing 
		// the methods will just leave the method where you put it blank.
		OnComplete = delegate() {};
		OnStop = delegate() {};
		OnBreak = delegate() {};
		OnEnd = delegate() {};
		OnPause = delegate() {};
		OnUnpause = delegate() {};
		OnStep = delegate() {};
		OnStart = delegate() {};
		WhilePaused = delegate() {};
		WhilePlaying = delegate() {};
		WhileRunning = delegate() {};
		OnRewind = delegate() {};
		OnReverse = delegate() {};
		WhileFading = delegate() {};
		WhileFlashing = delegate() {};
		WhileBlinking = delegate() {};
		OnCycle = delegate() {};
	}
	
	//BASIC METHODS:

	//Stop the run coroutine without running any action methods:
	public void StopQuiet() {
		// The flag is cleared when a run ends or a new one starts.
		_stopQuiet = true;
		_isRunning = false;
	}
	
	//Pause:
	public void Pause (bool useMethod = true) {
		
		// Nothing happens if already paused:
		if (!IsRunning || IsPaused)
			return;
		
		_pause = true;
		
		// Run pause action:
		if (useMethod && UseActionMethods)
			OnPause();
	}
	
	//Unpause:
	public void Unpause (bool useMethod = true) {
		// Nothing happens if not paused:
		if (!IsRunning || !IsPaused)
			return;
		
		_pause = false;
		
		// Run unpause action:
		if (useMethod && UseActionMethods)
			OnUnpause();
	}
	
	//Rewind the fade width to the inital values:
	public void Rewind(bool useMethod = true) {
		// Reset fade values:
		_value = _initialValue;
		_goal = _initialGoal;
		
		// Run a rewind method:
		if (useMethod && UseActionMethods)
			OnRewind();
	}
	
	//Stop the flash!
	public bool Stop (bool useMethod = true) {
		// Only stop if running:
		if (!IsRunning)
			return false;
		
		// Stop the fade:
		_isRunning = false;
		
		// Run the Stop method:
		if (useMethod && UseActionMethods)
			OnStop();
		
		// Returns false when no run was active. The loop exits at its next check, and the ending
		// callbacks then still fire, unless a new run has started by then.
		return true;
	}
	
	//Play:
	public void Play (bool autoRewind = false) {
		//Optional rewind flag:
		if (autoRewind)
			Rewind(false);
				
		// Just re-seed the actual command values, in case they have been changed:
		Refresh ();
		
		// Unpause in case we paused mid-run:
		Unpause (true);
		
		// Reset cycle counter:
		_cyclesRemaining = _cycleCount;
		
		// Play it:
		ParentMono.StartCoroutine(RunUtility());
	}
	
	//Reverse:
	public void Reverse(bool useMethod = true) {
		// Swaps the initial start and goal, then aims at the new goal while Value stays where it
		// is. A run from 0 toward 1 becomes initial 1, goal 0.
		_goal = _initialGoal;
		_initialGoal = _initialValue;
		_initialValue = _goal;
		_goal = _initialGoal;
		Refresh ();
		
		if (useMethod && UseActionMethods)
			OnReverse();
	}
	
	//Refresh:
	//Recalculates some of the values used primarily by the fade & flash
	//functions:
	protected void Refresh () {
		if (IsBlinking) {
			if (_speed < 0.001f)
				_speed = 0.001f;
			// In blink mode Delta is a countdown in seconds, not a distance. Speed 2 gives 0.5
			// seconds per blink, and the 0.001 floor keeps the division finite.
			_delta = 1/Speed;
			_dir = -1;
		} else {
			// Reads Delta from before this refresh, so a flash that had already finished restarts
			// from its initial value.
			if (IsFlashing && _delta <= 0)
				_value = _initialValue;
			// Mathf.Sign returns 1 for zero, so a finished fade still reports direction 1.
			_dir = (int)Mathf.Sign (_goal - _value);
			_delta = Mathf.Abs (_goal - _value);
		}
	}
		
	//Run:

	public IEnumerator RunUtility () {
		// OnStart fires before the running check. A Play during an active run fires it again, and
		// otherwise only reseeds values and the cycle count.
		if (UseActionMethods)
			OnStart();
		
		// Prevent multiple coroutine heirarchical abomonations:
		if (_isRunning)
			yield break;
		
		_isRunning = true;
		_stopQuiet = false;
		int run = ++_runCount;
				
		// Reseeded each run because in-out legs flip this switch.
		_inOutSwitch = _inOut;
		// If the delta is zero, but InOut is nonzero, it is initiated:	
		// The loop: 
		while (((Delta > 0) || _inOutSwitch || Loop || _repeatCycle) && _isRunning && run == _runCount) {
			
			// We use a hard out if we're out of time. This is a black
			// hole singularity and for almost every use of Fade, this is a 
			// failure state.
			if (Time.timeScale < 0.01f) {
				// Nothing steps while timescale is below 0.01. WhileRunning still fires and the
				// frame yields again, so this branch waits two frames per pass.
				yield return null;
			}
			//Everyone needs chill time too. Every frame, just fade once and report the data:
			else if (IsPaused) {
				// run pause methods
				if (UseActionMethods)
					WhilePaused();
			} else {
				// Use the flags, runs the fade data:
				if (UseActionMethods) {
					WhilePlaying();
					if (_isFading)
						WhileFading();
					else if (_isBlinking)
						WhileBlinking();
					else if (_isFlashing)
						WhileFlashing();
				}
				SingleStep ();
			}
		
			if (UseActionMethods)
				WhileRunning ();
			
			yield return null;
		}
		
		// A run stopped and replaced by a new one in the same frame leaves the state to the new run.
		if (run != _runCount)
			yield break;
		
		_isRunning = false;
		
		//Run the ending methods:
		if (UseActionMethods && !_stopQuiet) {
			OnEnd();
			// Delta at or below 0.001 counts as reaching the goal. A run ended early by Stop
			// reports OnBreak.
			if (Delta <= 0.001f)
				OnComplete();
			else
				OnBreak();
		}
		
		_stopQuiet = false;
	}
	
	/// <summary>
	/// Advances one frame. A fade moves Speed units per second, so 0 to 1 at Speed 2 takes about
	/// half a second. A flash steps by the inverse of Speed instead. Each step recomputes Delta and
	/// direction from the new Value.
	/// </summary>
	public float SingleStep (bool useMethod = true) {
		
		if (useMethod && UseActionMethods)
			OnStep();
		
		if (IsBlinking) {
			_delta -= Time.deltaTime;
			
			//If this one step pushes it to the end of the speed, stay it's end:
			//(_Delta will be negative here)	
			if (_delta < 0) {
				_cyclesRemaining = Mathf.Clamp(_cyclesRemaining - 1, 0, _cycleCount);
				// A blink jumps straight to Goal instead of moving toward it.
				_value = _goal;
				// In and Out Blinks:
				if (Loop || _repeatCycle) {
					if (_inOut && !_inOutSwitch) {
						_inOutSwitch = true;
					}
				}
				if (_inOutSwitch || Loop || _repeatCycle) {
					// Reverse refreshes Delta back to 1/Speed, so the countdown restarts. With
					// Loop, Value toggles between the two end values every 1/Speed seconds.
					Reverse(false);
					_inOutSwitch = false;
				}
				if (Loop || _repeatCycle)
					OnCycle();
			}
			return _value;
		}
		
		//---------Using Flash or Fade Now (handled the same, but different rates):--------
		
		// Inverted time:
		float singleFade;
		
		// An extra step to up the flash rate on a flat number:
		if (IsFlashing) {
			// Step up Speed safely -- divide by zero is bad!
			singleFade = Time.deltaTime * (1/(NumUtil.ZeroSafe(Speed, 0.01f))) * _dir;
		}	else 
			singleFade = Time.deltaTime * (Speed) * _dir;
		
		//Don't step past the delta:
		if (Mathf.Abs(singleFade) > Delta )
			singleFade = Delta * _dir;
		
		// Increment fade value:
		_value = _value + singleFade;
		
		//recalculate the values of the singleFade:
		Refresh ();
		
		
		//When finished:
		if (_delta <= 0) {
			// Each finished leg counts as one cycle, including each half of an in-out. The count
			// drops before the repeat test, so with CycleCount 3 the third leg ends the run
			// instead of cycling.
			_cyclesRemaining = Mathf.Clamp(_cyclesRemaining - 1, 0, _cycleCount);
			//If InOut, turn delta back up:
			if (_inOutSwitch) {
				Reverse(false);
				_inOutSwitch = false;
			}
			else if (_inOut && !_inOutSwitch) {
				if (Loop || _repeatCycle) {
					Reverse(false);
					_inOutSwitch = true;
				}
			}
			//Cycle:
			if (Loop || _repeatCycle) {
				OnCycle();
				// Rewind does not refresh. If no Reverse ran, Delta is still zero, so the next
				// step moves nothing and only its Refresh restores distance and direction.
				Rewind(false);
			}
		}//_delta <= 0
		return _value;
	}
	
	// ToString override:
	public override string ToString () {
		return string.Format (
		"Fade Utility of {6} (Running: {0})\n\t\t\tValue: {1}, from {2}\n\t\t\tGoal: {3}\n\t\t\tSpeed: {4}\n\t\t\tDelta: {5}",
		IsRunning, Value, InitialValue, Goal, Speed, Delta, ParentMono.ToString ());
	}
	
	public delegate void ActionMethod ();
	
	/// <summary>
	/// Lets a FadeUtility be tested as if (fade). It is false only for null.
	/// </summary>
	public static implicit operator bool(FadeUtility util) {
		return util != null;
	}
}
