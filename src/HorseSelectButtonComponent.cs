/*
 * Labels a button with a horse's name and tier. On press it punches both labels and raises a
 * static event that carries the button itself and the horse. SetAlphaLow and SetAlphaHigh dim or
 * restore both labels and set their scale back to one.
 */
using UnityEngine;

public class HorseSelectButtonComponent : MonoBehaviour 
{
    public UILabel HorseNameLabel;
    public UILabel HorseTierLabel;
    public delegate void SelectedHandler(HorseSelectButtonComponent component, Horse horse);


    public static event SelectedHandler OnSelect;

    public void RaiseSelected()
    {
        if (OnSelect != null)
            OnSelect(this, _horse);
    }

    private Horse _horse;

    public void Init(Horse horse, int tier)
    {
        _horse = horse;
        // A horse whose attr1 is exactly 100 shows as "TBD" and takes the tier passed in, which is
        // also written onto the horse. Any other horse shows its own stored tier.
        if (_horse.attr1 == 100)
        {
            HorseNameLabel.text = "TBD";
            HorseTierLabel.text = "TIER " + tier;
            _horse.tier = tier;
        }
        else 
        {
            HorseNameLabel.text = _horse.name;
            HorseTierLabel.text = "TIER " + _horse.tier;
            
        }

    }

    public void OnPressed()
    {
        UIUtils.PunchScale(HorseNameLabel.gameObject, new Vector3(0.3f, 0.3f, 0.3f));
        UIUtils.PunchScale(HorseTierLabel.gameObject, new Vector3(0.1f, 0.1f, 0.1f));
        RaiseSelected();
    }

    public void SetAlphaLow()
    {
        HorseNameLabel.alpha = 0.3f;
        HorseTierLabel.alpha = 0.3f;
        HorseNameLabel.transform.localScale = Vector3.one;
        HorseTierLabel.transform.localScale = Vector3.one;
    }

    public void SetAlphaHigh()
    {
        HorseNameLabel.alpha = 1.0f;
        HorseTierLabel.alpha = 1.0f;
        HorseNameLabel.transform.localScale = Vector3.one;
        HorseTierLabel.transform.localScale = Vector3.one;
    }
}
