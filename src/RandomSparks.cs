/*
 * Fires a burst from the attached particle emitter at jittered intervals.
 */
using UnityEngine;

public class RandomSparks : MonoBehaviour 
{
	private ParticleEmitter _emitter;
    public float Delay;
    public float RandomMargin;

    private float _dur;
    private float _timer;

    private void Awake() 
	{
        _emitter = gameObject.GetComponent<ParticleEmitter>();
    }

    private void Start() 
	{
        // The interval is Delay plus an offset within ±RandomMargin/2: with Delay 2, RandomMargin
        // 1 and Random.value 0.2, it is 0.2 − 0.5 + 2 = 1.7 s.
        _dur = Random.value * RandomMargin - RandomMargin / 2f + Delay;
    }

    // Update is called once per frame
    private void Update () 
	{
        _timer += Time.deltaTime;
        if (_timer >= _dur)
        {
            _timer = 0;
            _emitter.Emit();
            _dur = Random.value * RandomMargin - RandomMargin / 2f + Delay;
        }
    }
    
}
