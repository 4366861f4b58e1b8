/*
 * Shows one horse's cost and four attributes on a button, and broadcasts that horse through a
 * static event when the button is pressed. The button starts hidden. InitializeWithHorse must run
 * before ShowButton so that the labels and the horse raised on press are set.
 */
using UnityEngine;
using DG.Tweening;

public class HorseBreedingButton : MonoBehaviour 
{
    public UILabel CostLabel;
    public UILabel SpeedLabel;
    public UILabel AccelLabel;
    public UILabel StaminaLabel;
    public UILabel FinishLabel;
    public GameObject MedalComponent; //Defaults to inactive.  

    private Horse _myHorse = null;

    public delegate void HorseSelectHandler(Horse horse);

    /// <summary>
    /// The event is static, so all buttons share it, and listeners can tell horses apart only by
    /// the Horse argument.
    /// </summary>
    public static event HorseSelectHandler OnHorseSelected;


    public static void RaiseHorseSelected(Horse horse)
    {
        if (OnHorseSelected != null)
            OnHorseSelected(horse);
    }

    void Awake()
    {
        this.gameObject.SetActive(false);
        if (MedalComponent != null)
        {
            MedalComponent.SetActive(false);

            // The scale starts at zero so that the DOScale tween in ShowButton grows the medal
            // from nothing to full size over 0.3 seconds.
            MedalComponent.transform.localScale = Vector3.zero;
        }
    }

    public void InitializeWithHorse(Horse h)
    {
        _myHorse = h;
        if (CostLabel != null)
        {
            CostLabel.text = h.cost.ToString("#,0");
        }
        SpeedLabel.text = h.attr1.ToString();
        AccelLabel.text = h.attr2.ToString();
        StaminaLabel.text = h.attr3.ToString();
        FinishLabel.text = h.attr4.ToString();
    }

    public void ShowButton()
    {
        Logger.Debug("Calling show! " + gameObject.name);
        this.gameObject.SetActive(true);
        UIUtils.PunchScale(this.gameObject, new Vector3(0, 0, 0));

        if (MedalComponent != null)
        {
            MedalComponent.SetActive(true);
            MedalComponent.transform.DOScale(1.0f, 0.3f);
        }
    }

    public void HideButton()
    {
        this.gameObject.SetActive(false);
    }

    public void OnHorseButtonSelected()
    {
        AudioManager.instance.PlayButtonSound();
        // Passes null if the button is pressed before InitializeWithHorse has run.
        RaiseHorseSelected(_myHorse);
    }
}
