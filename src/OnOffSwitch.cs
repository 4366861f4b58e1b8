/*
 * A two-state settings switch that stores 1 or 0 in PlayerPrefs under settingKey. Start reads the
 * stored value and snaps the knob into place without animation. SwitchStatus flips the value,
 * plays a button sound, slides the knob, saves the value and raises a static event, while the
 * collider stays disabled until the slide tween finishes.
 */
using UnityEngine;
using DG.Tweening;

public class OnOffSwitch : MonoBehaviour {
    public string settingKey;
    public UISprite sprite;
    public UILabel statusLabel;
    public BoxCollider myCollider;
    public int defaultValue = 1; //Default to sound/music enabled
    private bool _enabled;
    
    public delegate void SettingChangeHandler(string settingName, bool settingValue);
    /// <summary>
    /// Static, so one subscriber hears every switch and tells them apart by the setting name.
    /// </summary>
    public static event SettingChangeHandler OnSettingChanged;
    
    public static void RaiseSettingChanged(string settingName, bool settingValue)
    {
        if (OnSettingChanged != null)
        {
            OnSettingChanged(settingName, settingValue);
        }
    }
    
    void Start()
    {
        int curSetting = PlayerPrefs.GetInt(settingKey, defaultValue);
        // Any stored value other than 1 counts as off.
        if (curSetting == 1)
        {
            _enabled = true;
        }
        else
        {
            _enabled = false;
        }
        
        DoGuiUpdate(false);
    }
    
    public void SwitchStatus()
    {
        // Blocks further taps during the 0.25 s slide; the tween's OnComplete turns the collider
        // back on.
        myCollider.enabled = false;
        _enabled = !_enabled;
        
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }

        DoGuiUpdate();
        RaiseSettingChanged(settingKey, _enabled);
    }
    
    /// <summary>
    /// Also writes the preference on every call, including the non-animated call from Start.
    /// </summary>
    private void DoGuiUpdate(bool animate = true)
    {
        if (_enabled)
        {
            statusLabel.text = iLoc.T("ON");
            PlayerPrefs.SetInt(settingKey, 1);
            sprite.alpha = 1.0f;
            
            if (animate)
            {
                // On puts the knob at local x 0 at full alpha; off puts it at x 60 at half alpha.
                sprite.transform.DOLocalMoveX(0, 0.25f, false).OnComplete(ReenableCollider);
            }
            else
            {
                sprite.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            statusLabel.text = iLoc.T("OFF");
            PlayerPrefs.SetInt(settingKey, 0);
            sprite.alpha = 0.5f;
            
            if (animate)
            {
                sprite.transform.DOLocalMoveX(60, 0.25f, false).OnComplete(ReenableCollider);
            }
            else
            {
                sprite.transform.localPosition = new Vector3(60, 0, 0);
            }
        }
    }
    
    //Called by Tweener after switch is pressed!
    public void ReenableCollider()
    {
        myCollider.enabled = true;
    }
}
