/*
 * Tints the UIWidget on the same object with the color of a region, following either the current
 * region or the region being viewed, depending on UseCurrentViewRegion. It can halve the color's
 * brightness. Static region-change events are subscribed in Awake and removed in OnDestroy, and
 * OnEnable reapplies the color.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class RegionRecolor : MonoBehaviour
{
    private UIWidget _myWidget;

    public bool UseCurrentViewRegion = false;
    public bool Darken = false;
    private float _darkenAmount = 0.5f;
    
    void Awake()
    {
        _myWidget = GetComponent<UIWidget>();

        RegionDataManager.OnRegionChange += HandleOnRegionChange;
        RegionDataManager.OnViewRegionChange += HandleOnViewRegionChange;
    }

    /// <summary>
    /// The event's value is ignored; the color is read again from the manager's CUR_REGION.
    /// </summary>
    private void HandleOnRegionChange(int newRegion)
    {
        if (!UseCurrentViewRegion)
        {
            _myWidget.color = GetColorForRegion();
        }
    }

    private void HandleOnViewRegionChange(int newViewRegion)
    {
        if (UseCurrentViewRegion)
        {
            _myWidget.color = GetColorForRegion(newViewRegion);
        }
    }

    /// <summary>
    /// Runs after Awake, so _myWidget is set, and it corrects any change missed while the object
    /// was disabled.
    /// </summary>
    private void OnEnable()
    {
        //Force a correct color on load
        if(_myWidget.color != GetColorForRegion())
        {
            _myWidget.color = GetColorForRegion();
        }
    }

    void OnDestroy()
    {
        RegionDataManager.OnRegionChange -= HandleOnRegionChange;

        RegionDataManager.OnViewRegionChange -= HandleOnViewRegionChange;
    }

    private Color GetColorForRegion(int curRegion = -1)
    {
        // −1 means the region is taken from the manager; if the manager is missing, −1 is passed
        // to UIUtils as is.
        if (curRegion < 0 && RegionDataManager.Instance != null)
        {
            if (UseCurrentViewRegion)
            {
                curRegion = RegionDataManager.Instance.CUR_VIEWING_REGION;
            }
            else
            {
                curRegion = RegionDataManager.Instance.CUR_REGION;
            }
        }

        Color col = UIUtils.GetColorForRegion(curRegion);

        if (Darken)
        {
            // The three-argument Color sets alpha to 1; for example, (0.8, 0.4, 0.2) becomes (0.4,
            // 0.2, 0.1).
            col = new Color(col.r * _darkenAmount, col.g * _darkenAmount, col.b * _darkenAmount);
        }

        return col;
    }
}
