/*
 * Cycles a laser beam on and off between Source and Dest. Start builds a line renderer, may wait a
 * random part of Delay, then runs UpdateLaser repeatedly through SingleCoroutine. UpdateLaser
 * counts the time spent in each phase and flips IsActive, with each phase length jittered by
 * RandomMargin. While the laser is active, FixedUpdate linecasts between the endpoints, cuts the
 * beam short at the first hit, plays sparks there and sends OnLaserHit once to each newly hit
 * object.
 */
using UnityEngine;
using System.Collections;

public class LaserScript : MonoBehaviour 
{

	public Transform Source;
	public Transform Dest;
	public ParticleSystem Sparks;
    public float Duration;
    public Color LaserColor;

    /// <summary>
    /// This counter and OffTimeRemaining both count elapsed time upward from zero; LaserSounds
    /// reads the off counter.
    /// </summary>
    [HideInInspector]
	public float OnTimeRemaining;
    public float Delay;
    [HideInInspector]
    public float OffTimeRemaining;

    public bool RandomStart;
    public float RandomMargin;
    private float _randDur;
    private float _randDel;

	private LineRenderer _lineA;
	private LineRenderer _lineB;
    [HideInInspector]
	public bool IsActive;
	private GameObject _hitObject;
	private SingleCoroutine _laserProcess;

    private void Awake()
    {

    }

	private IEnumerator Start () 
    {
		Source.LookAt(Dest);
        Dest.LookAt(Source);

	    if (!Source) 
        {
			Debug.Log("no source?!");	
		}

		_lineA = Source.gameObject.AddComponent<LineRenderer>();
		_lineA.material = new Material (Shader.Find("Particles/Additive"));
		_lineA.SetColors(LaserColor, LaserColor);
		_lineA.SetWidth(0.2f, 0.2f);
		_lineA.SetVertexCount(2);
		_lineA.SetPosition(0, Source.position);
		_lineA.SetPosition(1, Dest.position);

	    // Starting the counters at their limits makes the first UpdateLaser call switch the laser
	    // on at once, because IsActive starts false and Delay + 0 has already been reached.
	    OffTimeRemaining = Delay;
		OnTimeRemaining = Duration;

		if (RandomStart) 
        {
			// With Delay 4 and a Random.value of 0.25, cycling starts after 1 second.
			yield return new WaitForSeconds(Random.value * Delay);
		}

        _laserProcess = new SingleCoroutine(this, UpdateLaser);
        _laserProcess.Run();
	}

	private void FixedUpdate () 
    {
		_lineA.SetPosition(0, Source.position);
		_lineA.SetPosition(1, Dest.position);
		if (!IsActive) return;

	    RaycastHit hit;
		if (Physics.Linecast(Source.position, Dest.position, out hit)) 
        {
			Sparks.transform.position = hit.point;
			Sparks.transform.LookAt(Source);
			_lineA.SetPosition(1, hit.point);
		    Sparks.Play();
            
			// Remembering the hit object means a target standing in the beam gets one message, not
			// one per fixed step.
			if (_hitObject != hit.collider.gameObject) 
            {
				_hitObject = hit.collider.gameObject;
				_hitObject.SendMessage("OnLaserHit", this, SendMessageOptions.DontRequireReceiver);
			}
		} 
        else if (_hitObject)
        {
		    Reset();
		}

        _lineA.enabled = true;
	}

	private void UpdateLaser()
	{
        if (IsActive)
        {
            OnTimeRemaining += Time.deltaTime;
            if (OnTimeRemaining >= Duration + _randDur)
            {
                // With RandomMargin 2 and a Random.value of 0.75, the next on phase lasts Duration
                // + 0.5.
                _randDur = (Random.value - 0.5f) * RandomMargin;
                OnTimeRemaining = 0;
                _hitObject = null;
                IsActive = false;
                _lineA.enabled = false;
                Reset();
            }
        }
        else
        {
            OffTimeRemaining += Time.deltaTime;
            if (OffTimeRemaining >= Delay + _randDel)
            {
                _randDel = (Random.value - 0.5f) * RandomMargin;
                OffTimeRemaining = 0;
                IsActive = true;
            }
        }
	}

	private void Hide()
	{
		_lineA.SetColors(Color.black, Color.black);
	}

	private void Show()
	{
		_lineA.SetColors(LaserColor, LaserColor);
	}

	private void Reset()
    {
        _hitObject = null;
        Sparks.Stop();
        _lineA.SetPosition(1, Dest.position);
    }
}
