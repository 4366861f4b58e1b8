using System;
using UnityEngine;

public class UserHorseAnimListener : MonoBehaviour {

    public delegate void RunLoopHandler();
    /// <summary>
    /// Static, so every instance raises the same event and subscribers hear all horses.
    /// </summary>
    public static event RunLoopHandler OnRunLoop;
    public static void RaiseRunLooped() {
        // Invoking an event with no subscribers would throw, hence the null check.
        if (OnRunLoop != null) {
            OnRunLoop.Invoke();
        }
    }

    public delegate void WhipEndHandler();
    public static event WhipEndHandler OnWhipComplete;
    public static void RaiseWhipEnd() {
        if (OnWhipComplete != null)
        {
            OnWhipComplete.Invoke();
        }
    }

    private Animation _animation;

    // Track the number of whips to occur before broadcasting we're done, so we can transition to exit_whip...
    int _numWhips;
    /// <summary>
    /// The first round needs 6 whips; later rounds pick a new count.
    /// </summary>
    int _maxWhips = 6;
	
	// Use this for initialization
	void Start () {
        _animation = GetComponent<Animation>();
        CreateEvents();
	}

    /// <summary>
    /// Create the animation events manually.
    /// </summary>
    private void CreateEvents() {
        AnimationEvent _loopEvent = new AnimationEvent();
        // An event at the clip's length fires at the end of every loop. DontRequireReceiver keeps
        // SendMessage quiet when nothing handles it.
        _loopEvent.time = _animation["gallop"].clip.length;
        _loopEvent.functionName = "OnHorseRunLoop";
        _loopEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
        _animation["gallop"].clip.AddEvent(_loopEvent);

        AnimationEvent _whipEvent = new AnimationEvent();
        _whipEvent.time = _animation["gallop_whip"].clip.length;
        _whipEvent.functionName = "OnHorseWhipEnd";
        _whipEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
        _animation["gallop_whip"].clip.AddEvent(_whipEvent);
    }

    public void OnHorseRunLoop() {
        UserHorseAnimListener.RaiseRunLooped();
    }

    public void OnHorseWhipEnd() {
        _numWhips++;

        // Once we reach 3-7 number of whips, move onto whip_exit, then back into idle...
        if(_numWhips >= _maxWhips) {
            UserHorseAnimListener.RaiseWhipEnd();
            _numWhips = 0;
            _maxWhips = UnityEngine.Random.Range(3, 8);
        }
    }
}
