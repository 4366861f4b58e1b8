/*
 * Shows one attribute as a vertical bar. SetData stores the start, end and max values with their
 * range and empties the bar, so it must run before Animate. Animate's coroutine then maps the end
 * and max values into bar pixels, places the max marker, counts the value label up, shows the
 * gain, and grows the fill one pixel per frame.
 */
using System.Collections;
using UnityEngine;

public class AttributeBarComponent : MonoBehaviour
{
    public UISprite BackingBar;
    public UISprite FillBar;
    public UILabel AttribName;
    public UILabel AttribValue;
    public UILabel AttribGain;
    public UISprite Max;
    public GameObject MaxContainer;

    private float _startAttrib;
    private float _endAttrib;
    private float _maxAttrib;

    private float _rangeMin;
    private float _rangeMax;

    void Start() {
    }

    public void SetData(float startAttr, float endAttr, float maxAttr, string attrName, float rangeMin, float rangeMax) {
        _startAttrib = startAttr;
        _endAttrib = endAttr;
        _maxAttrib = maxAttr;
        _rangeMin = rangeMin;
        _rangeMax = rangeMax;
        AttribValue.text = string.Empty;
        AttribName.text = iLoc.T(attrName);
        MaxContainer.SetActive(false);
        FillBar.height = 0;
    }

    public void Animate() {
        StartCoroutine(DoAnimation());
    }

    private IEnumerator DoAnimation() {
        // Values are mapped through TTUtils.MapRange into a span from 0 to the backing bar's
        // height minus 5.
        float endHeight = TTUtils.MapRange(_endAttrib, _rangeMin, _rangeMax, 0f, BackingBar.height - 5);  
        float maxIconHeight = TTUtils.MapRange(_maxAttrib, _rangeMin, _rangeMax, 0f, BackingBar.height - 5);  

        MaxContainer.SetActive(true);
        // The marker's y is offset by the backing bar's own y, so it lines up with the bar rather
        // than with the parent's origin.
        Max.transform.localPosition = new Vector3(Max.transform.localPosition.x, maxIconHeight + BackingBar.transform.localPosition.y, Max.transform.localPosition.z);
        float curHeight = 0f;

        ScreenManager.Instance.AnimateText(AttribValue, (int)_startAttrib, (int)_endAttrib);
        // The gain is floored, so a gain under 1 or a loss shows no gain text.
        int gain = Mathf.FloorToInt(_endAttrib - _startAttrib);

        if(gain > 0) {
            AttribGain.text = "(+" + gain + ")";
        }
        else {
            AttribGain.text = string.Empty;
        }

        // The fill grows one pixel per frame, so the animation time scales with height: about 100
        // frames for an end height of 100.
        while (curHeight <= endHeight && gameObject != null && this != null) {
            curHeight++;
            FillBar.height = Mathf.FloorToInt(curHeight);
            yield return new WaitForEndOfFrame();
        }
    }
}
