/*
 * Moves Platform along its sibling child transforms, which serve as waypoints visited in name
 * order. Awake gathers and sorts the waypoints, picks the first leg and starts Patrol. Patrol
 * advances an interpolation value each fixed step, applies optional easing, and moves the platform
 * by its rigidbody or its transform. At each waypoint it waits Delay seconds, then heads for the
 * next index, either wrapping around or reversing when PingPong is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatrolPlatform : MonoBehaviour
{
    public Transform Platform;
	public float Delay;
	public float Speed;
	public bool PingPong;
    public float StartLerp;
    public Transform StartPoint;

    public bool EaseOut = true;
    public bool EaseIn = true;

	private List<Transform> _patrolPoints;
	private bool _isPatroling;
	private Transform _startLoc;
	private Transform _goalLoc;
	private int _pointIndex;

    private void Awake()
    {
        _patrolPoints = new List<Transform>();
        foreach (Transform point in transform)
        {
            if (point == transform) continue;
            // Platform may itself be a child, so it is left out of the waypoints.
            if (point == Platform) continue;
            _patrolPoints.Add(point);
            
        }

        // At least two waypoints are needed; with fewer, no patrol starts.
        if (_patrolPoints.Count > 1)
        {
            _patrolPoints.Sort(SortByName);
            if (StartPoint)
            {
                _startLoc = StartPoint;
                int index = 1;
                // With waypoints A, B, C and StartPoint B, the goal is index 2 (C); with
                // StartPoint C, (2+1)%3 gives A. A StartPoint that is not a waypoint still serves
                // as the first start position, with index 1 as the goal.
                if (_patrolPoints.Contains(StartPoint)) index = (_patrolPoints.IndexOf(StartPoint) + 1)%_patrolPoints.Count;
                _goalLoc = _patrolPoints[index];
                _pointIndex = index;
            }
            else
            {
                _startLoc = _patrolPoints[0];
                _goalLoc = _patrolPoints[1];
                _pointIndex = 1;
            }
            StartCoroutine(Patrol());
        }
    }

    private IEnumerator Patrol()
    {
        if (_isPatroling) yield break;
        _isPatroling = true;
        float posLerp = StartLerp;
        float delayTimer = Delay;

        int dir = 1;

        while (_isPatroling)
        {
            posLerp += Time.deltaTime * Speed;
            float modLerp = posLerp;
            if (EaseIn && !EaseOut) modLerp = NumUtil.Sinerp(posLerp);
            else if (EaseOut && !EaseIn) modLerp = NumUtil.Coserp(posLerp);
            else if (EaseOut && EaseIn) modLerp = NumUtil.Hermite(posLerp);


            if (Platform.rigidbody)
            {
                Platform.rigidbody.MovePosition(Vector3.Lerp(_startLoc.position, _goalLoc.position, modLerp));
            }
            else
            {
                Platform.position = Vector3.Lerp(_startLoc.position, _goalLoc.position, modLerp);
            }

            if (posLerp >= 1)
            {                
                while (delayTimer > 0)
                {
                    delayTimer -= Time.deltaTime;
                    // The platform holds at the waypoint while the delay runs down in fixed steps.
                    yield return new WaitForFixedUpdate();
                }
                if (PingPong)
                {
                    // With three points, PingPong visits 0, 1, 2, 1, 0, 1; without it, the modulo
                    // wraps 2 back to 0.
                    if (_pointIndex == _patrolPoints.Count - 1) dir = -1;
                    else if (_pointIndex == 0) dir = 1;
                }
                _pointIndex = (_pointIndex + dir) % _patrolPoints.Count;                

                _startLoc = _goalLoc;
                _goalLoc = _patrolPoints[_pointIndex];
                posLerp = 0;
                delayTimer = Delay;
            }

            yield return new WaitForFixedUpdate();
        }
        _isPatroling = false;
    }


    private int SortByName(Transform a, Transform b)
    {
        return a.name.CompareTo(b.name);
    }
}
