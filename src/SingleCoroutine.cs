using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One coroutine on its owner that calls Action each step and yields Yield between steps. Action
/// may be swapped while it runs, so the steps can move through states.
/// </summary>
public class SingleCoroutine
{
    public Action Action;

    /// <summary>
    /// What each step yields; null steps every frame.
    /// </summary>
    public object Yield;

    private readonly MonoBehaviour _owner;
    private bool _running;

    public SingleCoroutine(MonoBehaviour owner, Action action)
    {
        _owner = owner;
        Action = action;
    }

    /// <summary>
    /// Starts the coroutine; a second Run while it runs starts nothing.
    /// </summary>
    public void Run()
    {
        if (_running) return;
        _running = true;
        _owner.StartCoroutine(Steps());
    }

    private IEnumerator Steps()
    {
        while (true)
        {
            Action();
            yield return Yield;
        }
    }
}
