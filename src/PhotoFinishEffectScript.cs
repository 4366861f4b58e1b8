/*
 * Plays a photo-finish flash and flare on a canvas that stays disabled at rest. Update raises the
 * flash alpha by FLASH_SPEED per second up to 0.75, and grows the square flare by FLARE_SPEED up
 * to 256. When each effect ends it resets itself and leaves the canvas enabled only if the other
 * effect is still running.
 */
using UnityEngine;

public class PhotoFinishEffectScript : MonoBehaviour {
    Canvas _canvas;
    public RectTransform Flare;
    public CanvasGroup Flash;

    bool _flashInProgress = false;
    bool _flareInProgress = false;

    float _alpha = 0f, _flareSize = 0f;

    public float FLASH_SPEED, FLARE_SPEED;

    void Awake() {
        _canvas = this.GetComponent<Canvas>();
        _canvas.enabled = false;
    }

	void Update () {
        if(_flashInProgress == true) {
            if(_alpha < 0.75f) {
                _alpha += FLASH_SPEED * Time.deltaTime;
                Flash.alpha = _alpha;
            }else {
                // For example, if the flare already ended, _flareInProgress is false and the
                // canvas hides.
                _canvas.enabled = _flareInProgress;
                _alpha = 0f;
                _flashInProgress = false;
                Flash.alpha = 0f;
            }
        }

        if(_flareInProgress == true) {
            if(_flareSize < 256f) {
                _flareSize += FLARE_SPEED * Time.deltaTime;
                Flare.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _flareSize);
                Flare.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _flareSize);
            } else {
                // The mirror of the flash case: the canvas stays on only while the flash is still
                // ramping.
                _canvas.enabled = _flashInProgress;
                _flareInProgress = false;
                _flareSize = 0f;
                Flare.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _flareSize);
                Flare.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _flareSize);
            }
        }

	}

    void DoFlash() {
        _flashInProgress = true;
    }

    void DoFlare() {
        _flareInProgress = true;
    }

    /// <summary>
    /// Starts both effects together with the photo-finish sound.
    /// </summary>
    public void DoEffect() {
        AudioManager.instance.PlayPhotoFinishSound();
        _canvas.enabled = true;
        DoFlare();
        DoFlash();
    }

    /// <summary>
    /// Flash only, without the sound or the flare.
    /// </summary>
    public void DoWhiteFade() {
        _canvas.enabled = true;
        _flashInProgress = true;
    }
}
