/*
 * Lets code that is not a MonoBehaviour run a callback after a delay, using this component's
 * coroutines. The module's Initialize and Dispose only flip the IsInitialized flag.
 */
using System;
using System.Collections;
using Helpers.Extension;
using Helpers.Modules;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour.
/// </summary>
public class CoroutineManager : MonoBehaviour, IModule
{
    public bool IsInitialized { get; set; }

    public void Initialize()
    {
        IsInitialized = true;
    }

    public void Wait(float seconds, Action callback)
    {
        // The coroutine belongs to this component, so it runs only while the component's
        // GameObject is active.
        StartCoroutine(WaitCoroutine(seconds, callback));
    }

    private static IEnumerator WaitCoroutine(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        // A null callback is skipped, so callers may pass null just to wait.
        callback.SafeInvoke();
    }

    public void Dispose()
    {
        IsInitialized = false;
    }
}
