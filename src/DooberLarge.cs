/*
 * A single-use reward icon that pops out of its spawn point, arcs sideways while tilting, falls
 * off screen, shrinks and then destroys its own GameObject. The flight path is chosen at random on
 * every call, and each tween stage starts the next one through OnComplete.
 */
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public class DooberLarge : MonoBehaviour {
    private UISprite _dooberImage;
    private Vector3 _spawnPosition;
    private float height;

	void Awake() {
        _dooberImage = GetComponent<UISprite>();
	}

    void Start() {
        // Captures the placed position. Animate starts every flight from here.
        _spawnPosition = transform.localPosition;
        Reset();
    }
	
	private void Reset() {
        gameObject.transform.localScale = Vector3.zero;
        gameObject.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// For BUNDLE, the sprite is cash or gold with equal odds, since the int Random.Range(0, 2)
    /// returns 0 or 1.
    /// </summary>
    public void Animate(CurrencyRewardIcon.RewardType type = CurrencyRewardIcon.RewardType.HORSEBUCKS) {
        if(type == CurrencyRewardIcon.RewardType.BUNDLE) {
            int popH = 1;
            if (Random.Range(0, 2) == 1) {
                popH = -1;
            }
            if(popH == 1) {
                _dooberImage.spriteName = "Cash01";
            } else {
                _dooberImage.spriteName = "Gold01";
            }
        } else {
            if(type == CurrencyRewardIcon.RewardType.HORSEBUCKS) {
                _dooberImage.spriteName = "Cash01";
            } else {
                _dooberImage.spriteName = "Gold01";
            }
        }


        gameObject.transform.gameObject.SetActive(true);
        int side = 1;
        if(Random.Range(0, 2) == 1) {
            side = -1;
        }
        // The int overloads give tilt 20–79 and height and width 100–399.
        float tilt = Random.Range(20, 80);
        height = Random.Range(100, 400);
        float width = Random.Range(100, 400);

        transform.localPosition = _spawnPosition;


        // A random start delay of up to 0.75 s for the scale, move and rise tweens. The rotation
        // tween has no delay.
        float delay = Random.Range(0f, 0.75f);

        transform.DOScale(Vector3.one, 0.25f).SetDelay(delay);
        transform.DOLocalMoveX(transform.localPosition.x + width * side, 1.5f).SetDelay(delay);
        transform.DOLocalRotate(new Vector3(0, 0, tilt * -side), 1.5f);
        // The rise lasts 0.5 s, while the sideways move continues for 1.5 s and carries on through
        // part of the fall.
        transform.DOLocalMoveY(transform.localPosition.y + height, 0.5f).SetDelay(delay).SetEase(Ease.OutSine).OnComplete(Fall);
    }

    private void Fall() {
        // Drops twice the rise height plus half the screen height. For example, height 200 and a
        // 1536-high screen give a drop of 1168 from the peak.
        transform.DOLocalMoveY(transform.localPosition.y - height * 2 - ScreenManager.Instance.GetNGUIScreenSize().y * 0.5f, 1f).SetEase(Ease.InSine).OnComplete(Finish);
    }

    private void Finish() {
        transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InOutElastic).OnComplete(DestroyDoober);
    }

    private void DestroyDoober() {
        // Removes the whole GameObject, so each instance animates once.
        Destroy(this.gameObject);
    }
	
	private void Update () {
	    
	}
}
