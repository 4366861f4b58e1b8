/*
 * A small currency or energy icon played through the "DooberDecrease" animator state. Reset and
 * Start leave the animation frozen, and DecreaseDoober sets the sprite, moves the icon and
 * restarts the animation from its beginning at normal speed.
 */
using UnityEngine;

public class Doober : MonoBehaviour
{
    public enum DooberType
    {
        CASH,
        GOLD,
        ENERGY,
    }

    public UISprite DooberImage;

    private Vector3 _startPosition;

    private Vector3 _endPosition;

    private Animator _animator;

    private DooberType _type;

    private string _dooberDecreaseAnimation = "DooberDecrease";

    private string _energySprite = "energyicon2";

    void Awake()
    {
    }

    /// <summary>
    /// Plays the state from normalized time 0, then sets speed to 0, which holds it on its first
    /// frame.
    /// </summary>
    public void Reset() {
        _animator = DooberImage.gameObject.GetComponent<Animator>();
        _animator.Play(_dooberDecreaseAnimation, -1, 0.0f);
        _animator.speed = 0.0f;
    }

    /// <summary>
    /// startPosition is a world position.
    /// </summary>
    public void DecreaseDoober(DooberType type, Vector3 startPosition)
    {
        if(_animator == null) {
            _animator = DooberImage.gameObject.GetComponent<Animator>();
        }
        SetDooberImage(type);
        transform.position = startPosition;
        _animator = DooberImage.gameObject.GetComponent<Animator>();
        _animator.Play(_dooberDecreaseAnimation, -1, 0.0f);
        _animator.speed = 1.0f;   
    }

    private void SetDooberImage(DooberType type)
    {
        // Resets the tint to white before the sprite is chosen.
        DooberImage.color = Color.white;
        switch (type)
        {
            case DooberType.CASH:
                DooberImage.spriteName = Helpers.IconCashSpriteName;
                break;
            case DooberType.GOLD:
                DooberImage.spriteName = Helpers.IconHorseshoesSpriteName;
                break;
            case DooberType.ENERGY:
                DooberImage.spriteName = _energySprite;
                break;
        }
        // Resizes the widget to the chosen sprite's native size.
        DooberImage.MakePixelPerfect();
    }

    void Start()
    {
        _animator = DooberImage.gameObject.GetComponent<Animator>();
        // Frozen until DecreaseDoober sets speed to 1.
        _animator.speed = 0.0f;
    }

    void Update()
    {

    }
}
