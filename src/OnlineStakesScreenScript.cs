/*
 * Sets up the online stakes selection screen. Awake shows the background and HUD, subscribes to
 * button selection, and lays out ten numbered clones of a template button in a row before
 * destroying the template. Start then raises the scroll view panel above the screen's panel.
 */
using UnityEngine;

public class OnlineStakesScreenScript : MonoBehaviour {

    [Header("Components")]
    public GameObject StakesButtonTemplate;
    public Transform StakeButtonContainer;
    public UIScrollView ScrollView;

    void Awake() {
        ScreenManager.Instance.SetBackgroundVisibility(true);
        HUDScript.Instance.ShowHUD();
        OnlineStakesButton.OnSelected += OnStakesButtonSelected;
        UIWidget widget = StakesButtonTemplate.GetComponent<UIWidget>();
        if (widget != null) {
            int width = widget.width;
            float interval = 10.0f;
            float startX = widget.transform.localPosition.x;
            // Buttons are spaced by the template width plus 10 and shifted 20 right. For example,
            // width 200 and startX 0 place i = 2 at 2 × 210 + 20 = 440, and that button is
            // numbered 3.
            for (int i = 0; i < 10; i++) {
                GameObject stakeButton = GameObject.Instantiate(StakesButtonTemplate);
                stakeButton.name = "StakesButton" + (i + 1);
                stakeButton.transform.SetParent(StakeButtonContainer, false);
                float xLocation = startX + (i * (width + interval));
                stakeButton.transform.localPosition = new Vector3(xLocation+20, 0, 0);
                OnlineStakesButton stakeScript = stakeButton.GetComponent<OnlineStakesButton>();
                if (stakeScript != null) {
                    stakeScript.Initialize(i + 1);
                }
            }
            // The template is destroyed only when it has a UIWidget; otherwise no buttons are made
            // and it stays.
            GameObject.Destroy(StakesButtonTemplate);
        }
    }

    private void Start() {
        SetPanelDepth();
    }

    void SetPanelDepth() {
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel == null) { return; }

        UIPanel scrollViewPanel = this.ScrollView.GetComponent<UIPanel>();
        if (scrollViewPanel == null) { return; }

        // Depth plus one draws the scroll view above this panel.
        scrollViewPanel.depth = panel.depth + 1;
    }

    void OnStakesButtonSelected(OnlineStakesButton osb) {
        
    }

    /// <summary>
    /// Removes the static event handler added in Awake.
    /// </summary>
    void OnDestroy() {
        OnlineStakesButton.OnSelected -= OnStakesButtonSelected;
    }
}
