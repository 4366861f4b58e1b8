/*
 * Plays the pre-race camera fly-throughs. Start picks the camera list by mission type, or only
 * shows the online camera for online stakes races. StartCurCamera then runs one CameraMover at a
 * time. Each completion, raised through the static CameraMover.OnCameraMoveComplete event,
 * advances _curCamera and starts the next camera, wrapping back to the first, and the rain effect
 * is moved onto each camera as it starts. OnRaceStart or Finish stops the cameras and destroys
 * this object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class IntroCameraManager : MonoBehaviour {

    public static IntroCameraManager Instance;

	public CameraMover[] IntroCameras;
    public CameraMover[] MajorRaceIntroCameras;

    [Header("Online Camera Stuff")]
    public GameObject OnlineCamera;
    public HandHeldCam Handheld;
    public TargetFieldOfView TargetFov;

    private bool _introSequenceRunning;
    private int _curCamera = 0;

    private CameraMover[] _camerasForRaceType;

    public GameObject RainEffect;

	void Awake(){
        Instance = this;
        OnlineCamera.SetActive(false);

		// The event is static, so OnDestroy and Finish both remove the handler; this stops a
		// destroyed manager from receiving completions.
		CameraMover.OnCameraMoveComplete += HandleOnCameraMoveComplete;
        _introSequenceRunning = true;
	}


	void OnDestroy() {
		CameraMover.OnCameraMoveComplete -= HandleOnCameraMoveComplete;
	}

	// Use this for initialization
	void Start () {

        // Online stakes races leave _camerasForRaceType null, so no intro camera runs and Finish
        // skips its stop loop.
        if(UserDataManager.Instance._activeMission.type == TTMissionTypes.onlinestakes) {
            OnlineCamera.SetActive(true);
        }
        else if(UserDataManager.Instance._activeMission.type == TTMissionTypes.major) {
            // About half of major races play their cameras in the reversed order that Randomize
            // returns.
            if(UnityEngine.Random.Range(0.0f, 100.0f) > 50f) {
                _camerasForRaceType = Randomize(MajorRaceIntroCameras);
            }
            else {
                _camerasForRaceType = MajorRaceIntroCameras;
            }
            StartCurCamera();
        }
        else {
            _camerasForRaceType = IntroCameras;
            StartCoroutine(DelayedStart());
        }
	}

    /// <summary>
    /// Returns a new reversed array, so cameras A, B, C become C, B, A; the input array is not
    /// changed.
    /// </summary>
    private CameraMover[] Randomize(CameraMover[] cams) {
        var newArray = new CameraMover[cams.Length];
        for(int i = 0; i < cams.Length; i++) {
            newArray[cams.Length - i - 1] = cams[i];
        }

        return newArray;
    }

    IEnumerator DelayedStart() {

        // The short wait lets the user horse container be found, so the first camera can be
        // aligned with it on x.
        yield return new WaitForSeconds(0.02f);

        GameObject userHorse = GameObject.Find("UserHorseContainer");
        if(userHorse != null) {
            _camerasForRaceType[0].OverrideXPos(userHorse.transform.position.x);
        }

        StartCurCamera();
    }

    public void LookAtHorseController(HorseController controller) {
        Handheld.SetTarget(controller.nose.transform);
        TargetFov.SetTarget(controller.nose.transform);
    }

    public void OnRaceStart() {
        // The flag lets this path call Finish only once, even if OnRaceStart is called again.
        if(_introSequenceRunning) {
            _introSequenceRunning = false;
            Finish();
        }

    }

	void HandleOnCameraMoveComplete (CameraMover mover)
	{
        _curCamera++;
        StartCurCamera();
	}

    public void MoveRainToCurCamera() {

        if(RainEffect != null) {
            if(_camerasForRaceType[_curCamera] != null) {
                RainEffect.transform.SetParent(_camerasForRaceType[_curCamera].transform);
                RainEffect.transform.localPosition = new Vector3(0, 25, 0);
            }
        }

    }

    void StartCurCamera() {

        // With three cameras, finishing the third gives index 3, which resets to 0 and loops the
        // sequence.
        if(_camerasForRaceType.Length <= _curCamera) {
            _curCamera = 0;
        }

        CameraMover camera = _camerasForRaceType[_curCamera];

		if(camera != null) {
            MoveRainToCurCamera();

			camera.gameObject.SetActive (true);
			camera.StartMoving ();

            var bokeh = camera.gameObject.GetComponent<HexBokeh>();
            if(bokeh != null) {
                bokeh.enabled = false;
            }
		}
        
    }

    public void Finish() {
		if (CameraMover.OnCameraMoveComplete != null)
			CameraMover.OnCameraMoveComplete -= HandleOnCameraMoveComplete;

		if (_camerasForRaceType != null) {
			foreach(CameraMover cam in _camerasForRaceType){
				if (gameObject != null && gameObject.activeSelf && cam != null) {
					cam.StopAndKill ();
				}
			}
		}
        
        if(this.gameObject != null) {
			Destroy(this.gameObject);
		}
    }
}
