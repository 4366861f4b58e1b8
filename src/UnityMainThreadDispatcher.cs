using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();

    public void Update()
    {
        Action[] actions;
        lock (_executionQueue)
        {
            // Copied and cleared under the lock, then run outside it, so an action can enqueue
            // more without deadlock. Those new actions run on the next Update.
            actions = _executionQueue.ToArray();
            _executionQueue.Clear();
        }
        foreach (Action action in actions)
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// Locks the queue and adds the IEnumerator to the queue
    /// </summary>
    /// <param name="action">IEnumerator function that will be executed from the main thread.</param>
    public void Enqueue(IEnumerator action)
    {
        lock (_executionQueue)
        {
            _executionQueue.Enqueue(() =>
            {
                StartCoroutine(action);
            });
        }
    }

    /// <summary>
    /// Locks the queue and adds the Action to the queue
    /// </summary>
    /// <param name="action">function that will be executed from the main thread.</param>
    public void Enqueue(Action action)
    {
        // StartCoroutine runs the wrapper up to its first yield at once, so the action still runs
        // in the Update that dequeues it.
        Enqueue(ActionWrapper(action));
    }
    
    private IEnumerator ActionWrapper(Action a)
    {
        a();
        yield return null;
    }
    
    private static UnityMainThreadDispatcher _instance = null;

    public static bool Exists()
    {
        return _instance != null;
    }

    public static UnityMainThreadDispatcher Instance
    {
        get
        {
            if (!Exists())
            {
                throw new Exception("UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. Please ensure you have added the MainThreadExecutor Prefab to your scene.");
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Only the first instance is kept and survives scene loads; later ones remain but do not
        // replace it.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void OnDestroy()
    {
        // Only the registered instance clears the reference, so destroying a duplicate leaves it
        // in place.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
