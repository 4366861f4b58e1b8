/*
 * A pager for tiers with dots, a label and left/right arrows. A press records the pointer's world
 * x, and each Update turns the horizontal drag into an index offset that is only previewed
 * (saveChanges false). Release commits that preview and raises the static OnPageChanged when it
 * differs from the committed page. The increment and decrement methods wrap within 1..10. In lock
 * mode, dots for locked regions become lock icons with their own sizes and heights.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class PageDotComponent : MonoBehaviour {
    public UISprite[] PageDots;
    public UILabel PageLabel;
    
    public GameObject LeftArrow;
    public GameObject RightArrow;
    
    /// <summary>
    /// _curIndex is the committed 1-based page; _possibleIndex is the drag preview that release may
    /// commit.
    /// </summary>
    public int _curIndex;
    public int _possibleIndex;
    private bool _isBeingPressed;
    private Vector3 _pressTouchPos;
    private int _dragAmount;
    
    public bool useLockSprites = false;
    private string _dotSpriteName = "64px_circle";
    private string _lockSpriteName = "lockSmall";
    
    //EVENT
    public delegate void PageChangeHandler(int idx);
    public static event PageChangeHandler OnPageChanged;
    public static void RaisePageChanged(int idx) {
        if (OnPageChanged != null) {
            OnPageChanged(idx);
        }
    }
    
    void Start() {
        UpdateLockIcons();
    }
    
    void Update() {
        if (_isBeingPressed) {
            float deltaX = _pressTouchPos.x - UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition).x;
            // Dragging right makes deltaX negative, so the index goes up; a 0.3 world-unit drag to
            // the right gives deltaX −0.3, which becomes 3 pages.
            _dragAmount = -Mathf.RoundToInt(deltaX * 10.0f);
            UpdateDotsFromDragging();
        }
    }
    
    public void UpdateDotsFromDragging() {
        // Clamps to 1..MAX_REGIONS, so a drag cannot go past either end, unlike the arrows, which
        // wrap.
        _possibleIndex = Mathf.Clamp(_curIndex + _dragAmount, 1, RegionDataManager.Instance.MAX_REGIONS);
        
        SetPageIndex(_possibleIndex, false);
    }
    
    /// <summary>
    /// With saveChanges false, only the label and dots change; the committed index stays the same.
    /// </summary>
    public void SetPageIndex(int index, bool saveChanges = true) {
        if (saveChanges) {
            _curIndex = index;
        }
        
        if (!useLockSprites) {
            // Normal mode shows "TIER n/10 - COUNTRY"; lock mode shows only "TIER n".
            PageLabel.text = iLoc.T("tier").ToUpper() + " " + index.ToString() + "/10" + " - " + iLoc.T(TTCountry.GetCountryFromRegion(index).ToString()).ToUpper();
        } else {
            PageLabel.text = iLoc.T("tier").ToUpper() + " " + index.ToString();
        }
        
        // An index outside 1..PageDots.Length still updates the label but leaves every dot
        // unchanged.
        if (index > 0 && index < PageDots.Length + 1) {
            for (int i = 0; i < PageDots.Length; i++) {
                UISprite dot = PageDots[i];
                
                // Lock icons use 64×30 when selected and 45×21 otherwise; plain dots use 18×18 and
                // 12×12, and unselected ones are half transparent.
                if (dot.spriteName == _lockSpriteName && useLockSprites) {
                    if (i == index - 1) {
                        //Selected Lock
                        dot.width = 64;
                        dot.height = 30;
                        dot.alpha = 1;
                    } else {
                        //Unselect Lock	
                        dot.width = 45;
                        dot.height = 21;
                        dot.alpha = 0.5f;
                    }
                } else {

                    if (i == index - 1) {
                        //Selected Dot
                        dot.width = 18;
                        dot.height = 18;
                        dot.alpha = 1;
                    } else {
                        //Unselect Dot
                        dot.width = 12;
                        dot.height = 12;
                        dot.alpha = 0.5f;
                    }
                }
            }
        }
    }
    
    public void UpdateLockIcons() {
        if (!useLockSprites) {
            return;
        }
        
        for (int i = 0; i < PageDots.Length; i++) {
            UISprite dot = PageDots[i];
            if (RegionDataManager.Instance != null) {
                if (RegionDataManager.Instance.GetIsRegionLocked(i + 1)) {
                    dot.spriteName = _lockSpriteName;
                    // Lock icons sit at y −12 and plain dots at y −14.
                    dot.transform.localPosition = new Vector3(dot.transform.localPosition.x, -12f, dot.transform.localPosition.z);
                } else {
                    dot.spriteName = _dotSpriteName;
                    dot.transform.localPosition = new Vector3(dot.transform.localPosition.x, -14f, dot.transform.localPosition.z);
                }
            }
        }
        // Reapplied so the selected and unselected sizes match the sprites just swapped in.
        SetPageIndex(_curIndex);
    }
    
    //ONPRESS/ONRELEASE
    public void OnContainerPress() {
        if (_isBeingPressed == false) {
            _isBeingPressed = true;
            _pressTouchPos = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            LeftArrow.SetActive(true);
            RightArrow.SetActive(true);
        }
    }
    
    public void OnContainerRelease() {
        LeftArrow.SetActive(false);
        RightArrow.SetActive(false);
        
        _isBeingPressed = false;
        // A release with no horizontal movement leaves the preview equal to the committed page, so
        // nothing is committed and no event fires.
        if (_curIndex != _possibleIndex) {
            SetPageIndex(_possibleIndex);
            RaisePageChanged(_curIndex);
        }
    }
    
    public void IncrementPage() {
        _curIndex++;
        
        // Going past 10 wraps to 1.
        if (_curIndex > 10) {
            _curIndex = 1;
        }
        
        SetPageIndex(_curIndex);
        
        RaisePageChanged(_curIndex);
    }
    
    public void DecrementPage() {
        _curIndex--;
        
        // Going below 1 wraps to 10.
        if (_curIndex < 1) {
            _curIndex = 10;
        }
        
        SetPageIndex(_curIndex);
        
        RaisePageChanged(_curIndex);
    }
}
