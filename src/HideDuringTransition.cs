/*
 * Hides a sprite while screens change, then fades it back in. Start disables the sprite unless
 * ShowImmediate is set. The first transition-out hides it again, and the first transition-in
 * restores it with a 0.15 s alpha fade. Each handler removes itself after its first call, and
 * OnDestroy removes both.
 */
using UnityEngine;
using DG.Tweening;

public class HideDuringTransition : MonoBehaviour
{
    private UISprite _sprite;
    private Color _spriteColor;
    private Color _clearSpriteColor;
    public bool ShowImmediate;
    public bool ShowAutomatically = true;

    void Awake()
    {
        ScreenManager.OnScreenTransitionIn += HandleOnScreenTransitionIn;
        ScreenManager.OnScreenTransitionOut += HandleOnScreenTransitionOut;
    }

    void Start()
    {
        _sprite = gameObject.GetComponent<UISprite>();
        if (_sprite != null && !ShowImmediate)
        {
            _sprite.enabled = false;
        }
    }
    

    void HandleOnScreenTransitionOut (string screenName)
    {
        // One-shot: later transition-outs no longer hide the sprite.
        ScreenManager.OnScreenTransitionOut -= HandleOnScreenTransitionOut;
        if (_sprite != null && _sprite.enabled)
        {
            _sprite.enabled = false;
        }
    }

    void HandleOnScreenTransitionIn (string screenName)
    {
        // Returns before unsubscribing, so with ShowAutomatically off the handler stays attached
        // and does nothing.
        if(!ShowAutomatically) {
            return;
        }
        ScreenManager.OnScreenTransitionIn -= HandleOnScreenTransitionIn;
        if ( _sprite != null && !ShowImmediate)
        {
            if(!_sprite.enabled) {
                _sprite.enabled = true;
                // Saves the sprite's colour before setting alpha to 0, so the fade returns to the
                // original colour.
                _spriteColor = _sprite.color;

                _clearSpriteColor = new Color(_spriteColor.r, _spriteColor.g, _spriteColor.b, 0f);
                _sprite.color = _clearSpriteColor;
                FadeElementIn();
            }
        }
    }

    void FadeElementIn()
    {
        TweenColor.Begin(gameObject, 0.15f, _spriteColor);
    }

    void OnDestroy()
    {
        // Removing a handler that is not attached has no effect, so this is fine after the
        // one-shot removals.
        ScreenManager.OnScreenTransitionOut -= HandleOnScreenTransitionOut;
        ScreenManager.OnScreenTransitionIn -= HandleOnScreenTransitionIn;
    }

}
