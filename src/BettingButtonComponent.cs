/*
 * A bet option button. SetData shows a Wager's cost and payout. A click checks the user's cash and
 * premium against it; if both suffice, the button turns selected, stores the wager on the active
 * mission, moves under its grandparent and raises the static OnSelected event. Every instance
 * subscribes to that event in Awake, so all other buttons revert to the unselected look and return
 * to their original parent; OnDestroy unsubscribes. A click the user can't afford plays a failure
 * sound, and every click gets a scale punch.
 */
using UnityEngine;
using DG.Tweening;

public class BettingButtonComponent : MonoBehaviour
{
    public UISprite Backing;
    public UILabel TitleLabel;

    [Header("Betting components")]
    public UISprite BettingCurrencyIcon;
    public UILabel BetAmountLabel;

    [Header("Winning components")]
    public UISprite WinCurrencyIcon;
    public UILabel WinAmountLabel;

    [Header("All In Specific components")]
    public BettingButtonLockComponent CooldownComponent;
    public GameObject PremiumCostContainer;
    public UILabel PremiumCostLabel;

    private Wager _myWager;
    /// <summary>
    /// The Backing color set in the editor is kept as the selected color, while the button shows
    /// white until it is selected.
    /// </summary>
    private Color _selectedColor;

    public delegate void SelectHandler(BettingButtonComponent bbc);
    public static event SelectHandler OnSelected;

    public GameObject Highlight;

    /// <summary>
    /// Recorded in Awake so a deselected button can return to the parent it started under.
    /// </summary>
    private Transform _myParent;

    public void RaiseSelected() {
        if(OnSelected != null) {
            OnSelected(this);
        }
    }

    void Awake() {
        _selectedColor = Backing.color;
        Backing.color = Color.white;
        Highlight.SetActive(false);
        BetAmountLabel.color = TextGrey;
        OnSelected += OnAnySelected;

        _myParent = transform.parent;
    }

    void Start() {
        BetAmountLabel.text = "---";
        WinAmountLabel.text = "---";
    }

    public void SetData(Wager wager, bool isBetCapped = false) {
        _myWager = wager;

        // A bet amount of zero shows FREE instead of a number.
        if(_myWager.BetAmount == 0) {
            BetAmountLabel.text = iLoc.T("FREE");
        }
        else {
            BetAmountLabel.text = iLoc.T("BET") + " " + _myWager.BetAmount.ToString("#,0");
        }

        // Shows the total payout, winnings plus the returned bet. Bet 1000 with win 2000 shows
        // "3,000", since "#,0" adds group separators and drops decimals.
        WinAmountLabel.text = (_myWager.WinAmount + _myWager.BetAmount).ToString("#,0");

        // The premium cost line appears only for wagers with a premium cost, and only when both
        // optional objects are assigned.
        if(wager.PremiumCost > 0 && PremiumCostContainer != null && PremiumCostLabel != null) {
            PremiumCostContainer.SetActive(true);
            PremiumCostLabel.text = TTRuntime.Instance.Variables.allInBetPremiumCost.ToString() + " " + iLoc.T("HORSESHOES");
        }

        if(isBetCapped) {
            TitleLabel.text = iLoc.T("MAX WAGER");
        }
    }

    public void OnComponentClicked() {
        uint currCash = UserDataManager.Instance.userData.cash;
        int horseShoes = UserDataManager.Instance.userData.premium;

        // Both cash and premium must cover the wager; failing either check goes to the failure
        // branch.
        if(currCash >= _myWager.BetAmount && horseShoes >= _myWager.PremiumCost) {
            if(Backing != null) {
                Backing.color = _selectedColor;
            }
            if(Highlight != null) {
                Highlight.SetActive(true);
            }
            if(BetAmountLabel != null) {
                BetAmountLabel.color = Color.white;
            }

            AudioManager.instance.PlayButtonSound();

            if(UserDataManager.Instance != null) {
                if(UserDataManager.Instance._activeMission != null) {
                    UserDataManager.Instance._activeMission.wager = _myWager;
                }
            }
            // The button is lifted only while it still sits under its original parent, so repeated
            // clicks don't move it further up.
            if(transform.parent == _myParent && transform != null && transform.parent.parent != null) {
                transform.SetParent(transform.parent.parent);
            }
            RaiseSelected();
        }
        else {
            AudioManager.instance.PlayClip(AudioManager.instance.WHIP_VERYBAD);
        }

        // Resetting the scale and killing running tweens first stops repeated clicks from stacking
        // punches on an already scaled button.
        transform.localScale = Vector3.one;
        transform.DOKill();
        UIUtils.PunchScale(gameObject);
    }

    /// <summary>
    /// The event is static, so every live button receives every selection; only the selected one
    /// ignores it.
    /// </summary>
    void OnAnySelected(BettingButtonComponent bbc) {
        if(bbc != this) {
            if(_myParent != null) {
                transform.parent = _myParent;
            }
            Highlight.SetActive(false);
            Backing.color = Color.white;
            BetAmountLabel.color = TextGrey;
        }
    }

    void OnDestroy() {
        OnSelected -= OnAnySelected;
    }

    /// <summary>
    /// Field initializers run before Awake, so Awake can already use this grey.
    /// </summary>
    private Color32 TextGrey = new Color32(90, 90, 90, 255);

    public Wager GetWager() {
        return _myWager;
    }
}
