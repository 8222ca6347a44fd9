/*
 * Gives static code a MonoBehaviour on which to run coroutines. The first call creates a
 * GameObject with this component, and later calls reuse it. When that object is destroyed the
 * reference is cleared, so the next call creates a new one. The CallActionCoroutine overloads run
 * an action after a delay, once a condition holds, or after an AsyncOperation finishes. Only the
 * delay form is started here, while the others are returned for callers to run.
 */
using System;
using System.Collections;
using UnityEngine;

public class GlobalCoroutine : MonoBehaviour
{
    private static GlobalCoroutine instance;

    /// <summary>
    /// ?? skips Unity's destroyed-object check, which is why OnDestroy must reset the field.
    /// </summary>
    private static GlobalCoroutine Instance =>
        instance ?? (instance = new GameObject(nameof(GlobalCoroutine)).AddComponent<GlobalCoroutine>());

    private void Start()
    {
        transform.SetParent(GameRoot.Parent);
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static Coroutine CallAction(Action action, float delay, bool isTimeScaled = true)
    {
        return Instance.StartCoroutine(CallActionCoroutine(action, delay, isTimeScaled));
    }

    public static IEnumerator CallActionCoroutine(Action action, float delay, bool isTimeScaled = true)
    {
        if (isTimeScaled)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return new WaitForSecondsRealtime(delay);
        }

        action?.Invoke();
    }
    
    public static IEnumerator CallActionCoroutine(Action action, Func<bool> waitingForThis)
    {
        // The condition is polled once per frame at end of frame; if it already holds, the action
        // runs without yielding.
        while (!waitingForThis())
        {
            yield return new WaitForEndOfFrame();
        }

        action?.Invoke();
    }
    
    public static IEnumerator CallActionCoroutine(Action action, AsyncOperation operation)
    {
        yield return operation;
        
        action?.Invoke();
        
    }

    public static IEnumerator Empty()
    {
        yield return null;
    }
}
