/*
 * Drives a free and a premium prize wheel. Initialize fills the slots from
 * DynamicPrizeDataManager, mapping each reward's item type to a texture. SpinTheWheel picks a
 * prize through GetRandomSpinPosition, which also stores _targetPrizeID, and tweens the chosen
 * wheel to that slot's angle. OnWheelStop then reads the peg last touched by the stopper, or falls
 * back to _targetPrizeID, and passes the matching reward to the callback. SetIsSpinPremium must be
 * called before a spin, because every later step chooses the wheel and the prize dictionary from
 * _isSpinPremium.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PrizeWheelManager : MonoBehaviour
{
    /// <summary>
    /// GetRandomSpinPosition aims at a slot only when the prize dictionary holds exactly this many
    /// entries, matching the offset table's keys 0 to 13.
    /// </summary>
    private const int MAX_PRIZES = 14;
    /// <summary>
    /// Number of full turns added before the slot angle: 3 × 360 = 1080 degrees.
    /// </summary>
    private const int SPIN_COUNT = 3;

    public Camera MyCamera;
    public Light MyLight;
    public Transform RotationParent;
    public Transform StopperVisual;


    [Header("Texture Resources")]
    public Texture2D Horseshoe;
    public Texture2D Bucks;
    public Texture2D Seasonal;

    [Header("Physics")]
    public Rigidbody StopperRigidbody;
    public Collider StopperCollider;
    public Transform FreeWheel;
    public Transform PremiumWheel;

    public StopperTrigger StopperComponent;

    [Header("Tunables")]
    public float SpinDuration;

    private Vector3 _standardPosition = new Vector3(0f, 3.47f, 5.18f);
    private Vector3 _standardLocalRotation = new Vector3(0, 180, 0);

    private Vector3 _zoomedPosition = new Vector3(0, 4.59f, 3.54f);
    private Vector3 _zoomedLocalRotation = new Vector3(0, 180, 0);


    [Header("Prizes")]
    public Renderer[] FreePrizeImages;
    public TextMesh[] FreePrizeLabels;

    public Renderer[] PremiumPrizeImages;
    public TextMesh[] PremiumPrizeLabels;

    [Header("Audio Stuff")]

    public AudioSource SpinSource;
    public AudioSource ExtraSource;
    public AudioClip SpinIntro;
    public AudioClip SpinStartNormal;
    public AudioClip SpinStartPremium;
    public AudioClip SpinLoop;
    public AudioClip SpinSlowdown;
    public AudioClip SpinPrize;
    public AudioClip SpinRotateToPremium;

    private Dictionary<int, DynamicPrize> _freePrizes;
    private Dictionary<int, DynamicPrize> _premiumPrizes;

    private Dictionary<string, Texture2D> _textureReferences;

    private Action<CollectibleReward> _onWheelSpinComplete;
    private bool _isSpinPremium;

    private Tweener _lightTweener;
    private bool _isPhysicsAudioEnabled;

    private Transform _spinningWheel;
    /// <summary>
    /// -1 means no slot matched. GetRandomSpinPosition writes it, and OnWheelStop uses it when no
    /// peg was recorded.
    /// </summary>
    private int _targetPrizeID = -1;

    // Use this for initialization
    void Start()
    {
        DisablePhysics();

        Initialize();
    }

    void Update()
    {

    }

    public void Initialize()
    {
        // The keys are CollectibleType names and are looked up with
        // reward.Item.ItemType.ToString(). An item type whose name is not one of these three keys
        // throws KeyNotFoundException in the indexer.
        _textureReferences = new Dictionary<string, Texture2D>();
        _textureReferences.Add(CollectibleType.Cash.ToString(), Bucks);
        _textureReferences.Add(CollectibleType.Premium.ToString(), Horseshoe);
        _textureReferences.Add(CollectibleType.Seasonal.ToString(), Seasonal);

        PlayClip(SpinSource, SpinIntro);

        InitFreePrizes();
        InitPremiumPrizes();
    }

    void InitFreePrizes()
    {
        _freePrizes = DynamicPrizeDataManager.Instance.GetFreePrizes();
        // i serves both as the dictionary key and as the array index. So the keys must run from 0
        // to Count-1, and the image and label arrays need at least Count entries.
        for (int i = 0; i < _freePrizes.Count; i++)
        {
            var reward = _freePrizes[i].AttachedReward;
            SetupSpace(FreePrizeImages[i], _textureReferences[reward.Item.ItemType.ToString()], FreePrizeLabels[i], reward.Amount);
        }
    }

    void InitPremiumPrizes()
    {
        _premiumPrizes = DynamicPrizeDataManager.Instance.GetPremiumPrizes();
        for (int i = 0; i < _premiumPrizes.Count; i++)
        {
            var reward = _premiumPrizes[i].AttachedReward;
            SetupSpace(PremiumPrizeImages[i], _textureReferences[reward.Item.ItemType.ToString()], PremiumPrizeLabels[i], reward.Amount);
        }
    }

    public void DoLightFlicker(bool stop = false, int loopCount = 8)
    {
        if (stop)
        {
            if (_lightTweener != null)
            {
                _lightTweener.Kill();
            }

            MyLight.intensity = 0.9f;
        }
        else
        {
            var intensity = 0.9f;

            // Tweens a local value from 0.9 to 2 over 0.2 s, and each update copies it to the
            // light. In Yoyo mode each loop runs one direction, so loopCount 8 gives four bright
            // pulses over 1.6 s. _lightTweener keeps only the latest tween, for the stop path to
            // kill.
            _lightTweener = DOTween.To(() => intensity, x => intensity = x, 2f, 0.2f).SetLoops(loopCount, LoopType.Yoyo).OnUpdate(() => MyLight.intensity = intensity);
        }
    }

    public void SetIsSpinPremium(bool isPremium)
    {
        _isSpinPremium = isPremium;
    }

    void SetupSpace(Renderer quad, Texture2D image, TextMesh mesh, int value)
    {
        quad.material.mainTexture = image;
        // "#,0" adds group separators and drops decimals, so 12500 becomes "12,500", with the
        // separator depending on the current culture.
        mesh.text = value.ToString("#,0");
    }

    void DoPrizeZoom()
    {
        MyCamera.transform.DOKill();
        // After the 25% move back in DoCameraToStandard, the zoom takes the other 75%. For
        // example, with SpinDuration 8 the camera takes 2 s back and then 6 s to zoom, ending as
        // the wheel stops.
        MyCamera.transform.DOLocalMove(_zoomedPosition, SpinDuration * 0.75f);
        MyCamera.transform.DOLocalRotate(_zoomedLocalRotation, SpinDuration * 0.75f, RotateMode.Fast);
    }

    void DoCameraToStandard()
    {
        MyCamera.transform.DOKill();
        MyCamera.transform.DOLocalMove(_standardPosition, SpinDuration * 0.25f).OnComplete(DoPrizeZoom);
        MyCamera.transform.DOLocalRotate(_standardLocalRotation, SpinDuration * 0.25f, RotateMode.Fast);
    }

    public void SpinTheWheel(Action<CollectibleReward> onWheelSpinComplete)
    {
        MyCamera.transform.DOKill();
        DoCameraToStandard();
        DoLightFlicker(false, 4);

        _onWheelSpinComplete = onWheelSpinComplete;

        _spinningWheel = FreeWheel;

        float zRotation = 0;

        if (_isSpinPremium)
        {
            _spinningWheel = PremiumWheel;
            // The premium wheel's base pose is 180 degrees about y, and this value is used as the
            // y angle in both rotations below.
            zRotation = 180;
        }

        if (_isSpinPremium)
        {
            PlayClip(ExtraSource, SpinStartPremium);
        }
        else
        {
            PlayClip(ExtraSource, SpinStartNormal);
        }
        // The loop clip replaces whatever SpinSource was playing, such as the intro.
        PlayClip(SpinSource, SpinLoop, false, true);
        _spinningWheel.DOKill();
        // Killing any earlier spin tween and resetting to the base pose means the target angle is
        // measured from slot zero rather than from where the last spin ended.
        _spinningWheel.localRotation = Quaternion.Euler(0, zRotation, 0);

        DisablePhysics();

        // FastBeyond360 makes the wheel turn the full 1080 degrees plus the slot angle instead of
        // the shortest path, and OutSine slows it into the slot. GetRandomSpinPosition runs here,
        // after the wheel is chosen, so both use the same _isSpinPremium.
        _spinningWheel.DOLocalRotate(new Vector3(0, zRotation, GetRandomSpinPosition()), SpinDuration, RotateMode.FastBeyond360).SetEase(Ease.OutSine).OnComplete(OnWheelStop);

        // The slowdown clip starts 2 seconds before the rotation tween ends.
        Invoke("StartSlowdownAudio", SpinDuration - 2f);
    }

    void StartSlowdownAudio()
    {
        PlayClip(SpinSource, SpinSlowdown);
    }

    void OnWheelStop()
    {
        DoLightFlicker(false, 8);

        PlayClip(SpinSource, SpinPrize);

        // Without a peg touched (no physics), the wheel stopped on the slot it was turned to
        Collider lastPeg = StopperComponent.GetLastCollider();
        // A peg named "PegCollider7" yields 7. The fallback builds the same form from
        // _targetPrizeID, so -1 gives "PegCollider-1", which parses to -1 and fails the check
        // below.
        string coll = lastPeg != null ? lastPeg.name : "PegCollider" + _targetPrizeID;
        int prizeID = -1;

        string numberField = coll.Replace("PegCollider", string.Empty);

        bool success = int.TryParse(numberField, out prizeID) && prizeID >= 0;

        CollectibleReward wonReward = null;

        if (success)
        {
            if (_isSpinPremium)
            {
                // The dictionary indexer throws if prizeID is not a key, for example a peg number
                // of 14 or more.
                wonReward = _premiumPrizes[prizeID].AttachedReward;
            }
            else
            {
                wonReward = _freePrizes[prizeID].AttachedReward;
            }

            Logger.Info("YOU WON " + wonReward.Amount + " " + wonReward.Item.ItemType + "!", "cyan");
        }

        // Notify popup of spin result
        if (_onWheelSpinComplete != null && wonReward != null)
        {
            _onWheelSpinComplete(wonReward);
        }
    }

    void DisablePhysics()
    {
        StopperCollider.enabled = false;
        // Kinematic keeps physics forces from moving the stopper while its collider is off.
        StopperRigidbody.isKinematic = true;
        StopperComponent.SetPhysics(false);
    }

    public float GetRandomSpinPosition()
    {
        float desiredSpinPosition = -1f;

        DynamicPrize wonPrize = null;
        Dictionary<int, DynamicPrize> currentPrizes = null;

        if (_isSpinPremium)
        {
            wonPrize = DynamicPrizeDataManager.Instance.GetRandomPremiumPrize();
            currentPrizes = _premiumPrizes;
        }
        else
        {
            wonPrize = DynamicPrizeDataManager.Instance.GetRandomFreePrize();
            currentPrizes = _freePrizes;
        }

        int prizeID = -1;

        float spotOffset = 0f;

        // With any other prize count, prizeID stays -1 and the random fallback angle below is
        // used.
        if (currentPrizes != null && currentPrizes.Count == MAX_PRIZES)
        {
            for (int i = 0; i < MAX_PRIZES; i++)
            {
                var iterPrize = currentPrizes[i];
                // A slot is matched by amount and Type, and the first match wins, so duplicate
                // prizes resolve to the lowest index.
                if (iterPrize != null && iterPrize.amount == wonPrize.amount && iterPrize.Type == wonPrize.Type)
                {
                    Logger.Info("Found the prize " + wonPrize.Type + "-" + wonPrize.amount, "cyan");
                    prizeID = i;
                    break;
                }
            }

            // Maps slot index to a range of angles in degrees, of which only First is read. For
            // example, prize 2 gives 311, so the target is 1080 + 311 = 1391 degrees. Indices run
            // opposite to the angle, with slot 1 near 337 and slot 13 near 29.
            var offsetMap = new Dictionary<int, WheelPositions>
            {
                {0, new WheelPositions(3, 9)},
                {13, new WheelPositions(29, 35)},
                {12, new WheelPositions(54, 61)},
                {11, new WheelPositions(80, 86)},
                {10, new WheelPositions(107, 112)},
                {9, new WheelPositions(132, 137)},
                {8, new WheelPositions(157, 162)},
                {7, new WheelPositions(183, 184)},
                {6, new WheelPositions(208, 213)},
                {5, new WheelPositions(233, 240)},
                {4, new WheelPositions(258, 263)},
                {3, new WheelPositions(285, 290)},
                {2, new WheelPositions(311, 316)},
                {1, new WheelPositions(337, 348)}
            };

            WheelPositions offset;
            // A prizeID of -1 has no entry, so desiredSpinPosition stays -1 here.
            if (offsetMap.TryGetValue(prizeID, out offset) && offset != null)
            {
                spotOffset = offset.First;
                desiredSpinPosition = 360 * SPIN_COUNT + spotOffset;

                Logger.Info("Final Positions " + offset.First + "," + offset.Second, "cyan");
            }
        }

        _targetPrizeID = prizeID;

        if (prizeID == -1)
        {
            // The OKAY button calls OnErrorClosed on this gameObject by method name.
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("PRIZE WHEEL IS UNDER MAINTENANCE. PLEASE TRY AGAIN.", null),
                new PopupButton("OKAY", gameObject, "OnErrorClosed"));
        }

        if (desiredSpinPosition < 0f)
        {
            // When no slot was found, the float Range gives an angle from 1090 to 1707, so the
            // wheel still spins.
            desiredSpinPosition = UnityEngine.Random.Range(360 * SPIN_COUNT + 10, 360 * SPIN_COUNT + 348);
        }

        return desiredSpinPosition;
    }

    public void OnErrorClosed()
    {
        // Closes the first WheelSpinPopupScript found in the scene, if there is one.
        WheelSpinPopupScript ws = FindObjectOfType<WheelSpinPopupScript>();
        if (ws != null)
        {
            ws.OnCloseClicked();
        }
    }

    public void RotateToPremium(Action onComplete, float speed = 3)
    {
        PlayClip(ExtraSource, SpinRotateToPremium);

        MyCamera.transform.DOKill();
        MyCamera.transform.DOLocalMove(_standardPosition, SpinDuration * 0.25f);
        MyCamera.transform.DOLocalRotate(_standardLocalRotation, SpinDuration * 0.25f, RotateMode.Fast);

        StopperComponent.Reset();
        // speed is the tween duration in seconds, not a rate. The light flicker starts only when a
        // callback was supplied.
        RotationParent.DOLocalRotate(new Vector3(0, 180, 0), speed, RotateMode.Fast).OnComplete(()=>{
            if(onComplete != null)
            {
                onComplete();
                DoLightFlicker(false, 4);
            }
        });

        // LocalAxisAdd adds one full turn about the stopper's local x axis to its current
        // rotation.
        StopperVisual.DOLocalRotate(new Vector3(360, 0, 0), speed, RotateMode.LocalAxisAdd);
    }

    public void PlayClip(AudioSource src, AudioClip clip, bool allowOneShot = false, bool loop = false)
    {
        src.loop = loop;

        // A one-shot layers the clip over the current sound. Otherwise the source is stopped and
        // restarted on the new clip, and loop is already set for that case.
        if (src.isPlaying && allowOneShot)
        {
            src.PlayOneShot(clip);
        }
        else
        {
            src.Stop();
            src.clip = clip;
            src.Play();
        }
    }

    void FixedUpdate()
    {

    }
}

/// <summary>
/// Holds a pair of wheel angles in degrees for one slot; GetRandomSpinPosition reads only First.
/// </summary>
public class WheelPositions
{
    public float First;
    public float Second;

    public WheelPositions(float first, float second)
    {
        First = first;
        Second = second;
    }
}
