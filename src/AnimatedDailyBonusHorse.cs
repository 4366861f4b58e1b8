/*
 * Moves a horse along local x to 345 at a steady speed over the given time while a small
 * back-and-forth tilt rocks it. On arrival it stops the tilt, straightens the horse and raises the
 * static finish event with its place label and index. Start hides the place label.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class AnimatedDailyBonusHorse : MonoBehaviour
{
    Tweener rotator;

    public GameObject MyPlaceLabel;
    public int MyIndex;

    public delegate void FinishHandler(GameObject placeLabel, int myIdx);
    public static event FinishHandler OnFinishLineCrossed;

    public static void RaiseHorseAcrossFinishLine(GameObject placeLabel, int myIdx)
    {
        if (OnFinishLineCrossed != null)
            OnFinishLineCrossed(placeLabel, myIdx);
    }

    void Start()
    {
        MyPlaceLabel.SetActive(false);
    }

    void Update()
    {
    }

    public void StartRace(float time)
    {
        transform.DOLocalMoveX(345, time, true).SetEase(Ease.Linear).OnComplete(OnRaceFinish);
        // The tilt runs 1000 half-cycles of 0.4 s each, about 400 s in total. The random delay of
        // up to 0.5 s keeps horses from rocking in step.
        rotator = transform.DOLocalRotate(new Vector3(0, 0, -8), 0.4f).SetLoops(1000, LoopType.Yoyo).SetDelay(UnityEngine.Random.Range(0.0f, 0.5f));
    }

    void OnRaceFinish()
    {
        // Kill(false) stops the tilt where it is rather than snapping it to its end. The 0.1 s
        // tween then brings the rotation back to zero.
        rotator.Kill(false);
        transform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f);
        RaiseHorseAcrossFinishLine(MyPlaceLabel, MyIndex);
    }
}
