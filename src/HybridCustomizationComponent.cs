/*
 * Runs the hybrid-horse customization panel: a grid of premium breed buttons, a blend slider and a
 * color slider, all feeding the shared HybridHorseHelper taken from BarnHelpers. Start wires both
 * sliders, fills the grid from PremiumHorseManager and subscribes to the static breed-selected
 * event. That event sets the helper's second texture, the lock overlay and the cost display.
 * SetSelectedHorse stores an id that SetInitialSelection later replays by pressing the matching
 * button. OnDestroy removes the slider delegates and the event subscription.
 */
using UnityEngine;
using System.Collections.Generic;

public class HybridCustomizationComponent : MonoBehaviour 
{
    public UISlider BlendSlider;
    public UISlider ColorSlider;
    public UISprite ColorSprite;
    public UISprite CostIcon;
    public UILabel CostLabel;
    public GameObject LockPanel;

    [Header("Horse Textures")]
    public UIGrid TextureGrid;
    public GameObject PremiumBreedPrefab;

    private List<SelectPremiumBreedComponent> horseButtons;
    private HybridHorseHelper _hybridHelper;
    private string _selectedHorseID;

    void Awake()
    {
        horseButtons = new List<SelectPremiumBreedComponent>();
        // The panel starts locked until a selected breed reports that it is unlocked.
        LockPanel.SetActive(true);
    }

	// Use this for initialization
	void Start () 
    {
        _hybridHelper = BarnHelpers.Instance.HybridHorse;

        BlendSlider.onChange.Add(new EventDelegate(this, "OnBlendSliderValueChanged"));                       
        ColorSlider.onChange.Add(new EventDelegate(this, "OnColorSliderValueChanged"));

        PopulateHorseTextures();

        SelectPremiumBreedComponent.OnHorseSelected += OnHorseSelected;
	}

    /// <summary>
    /// Presses every button whose id matches _selectedHorseID. It needs the grid that Start fills,
    /// and it does nothing when no id was set or none matches.
    /// </summary>
    public void SetInitialSelection() {
        foreach (SelectPremiumBreedComponent breedComponent in horseButtons) {
            if (breedComponent.GetPremiumHorseID() == _selectedHorseID) {
                breedComponent.OnBreedSelected();
            }
        }
    }

    public void SetSelectedHorse(string premiumHorseID) {
        _selectedHorseID = premiumHorseID;
    }

    private void OnHorseSelected(PremiumHorse horse, bool isUnlocked)
    {
        LockPanel.SetActive(!isUnlocked);               

        //update the slider texture here so the breed picker
        //logic is here and controls your texture selection

        Texture tex = Helpers.instance.GetTexture("Horse_Hybrid", horse.id);
        // The texture is fetched by the pair "Horse_Hybrid" and the breed id. The as cast gives
        // null when the result is not a Texture2D.
        _hybridHelper.SetSecondTexture(tex as Texture2D, horse.id);

        //hardcoding these icons due to time constraints
        if (horse.costPremium > 0)
        {
            // Any premium cost above zero shows the horseshoe icon and that price. Only a premium
            // cost of zero switches to the cash price.
            CostIcon.spriteName = Helpers.IconHorseshoesSpriteName;
            CostLabel.text = horse.costPremium.ToString("#,0");
        }
        else
        {
            CostIcon.spriteName = Helpers.IconCashSpriteName;
            CostLabel.text = horse.costCash.ToString("#,0");
        }
    }

    private void PopulateHorseTextures()
    {

        List<PremiumHorse> premiumTextures = PremiumHorseManager.Instance.GetPremiumHorseTextures();

        foreach (PremiumHorse horse in premiumTextures)
        {
            GameObject go = Instantiate(PremiumBreedPrefab);
            go.transform.SetParent(TextureGrid.transform);            
            Transform t = go.transform;
            TTUtils.ResetToZero(t);
            SelectPremiumBreedComponent comp = go.GetComponent<SelectPremiumBreedComponent>();
            comp.SetData(horse);
            horseButtons.Add(comp);
        }

        // The template is destroyed once its clones exist, so the grid can be filled only once per
        // panel.
        Object.Destroy(PremiumBreedPrefab);

        //made things act strange when called immediately, so wait a bit
        Invoke("GridRefresh", 0.1f);       
    }

    private void GridRefresh() {
        // Runs through Invoke 0.1 seconds after the grid is filled, which asks UIGrid to lay out
        // the new children.
        TextureGrid.repositionNow = true;
    }
    
    // Update is called once per frame
    void Update () 
    {
	    
	}  

    #region iGUI/Action Handling methods 

    public void OnBlendSliderValueChanged()
    {
        // The slider value, from 0 to 1, is passed to the helper unchanged.
        _hybridHelper.SetBlendAmount(BlendSlider.value);
    }

    public void OnColorSliderValueChanged()
    {
        Color topColor = Color.white;
        Color botColor = Color.white;

        // Value bands: exactly 0 is white, up to 0.2 red, 0.3 crimson, 0.5 blue, 0.6 cyan, 0.8
        // green, 0.9 gold, and anything above is orange. For example, 0.45 fails the first four
        // tests and lands on blue. The swatch gets the stronger bottom color, and the horse gets
        // the lighter top color.
        if (ColorSlider.value == 0f)//white
        {
            topColor = UIUtils.GetSpriteColorFromRGB(255,255,255);
            botColor = UIUtils.GetSpriteColorFromRGB(255, 255, 255);
        }
        else if (ColorSlider.value <= 0.2f)//red
        {
            topColor = UIUtils.GetSpriteColorFromRGB(255, 122, 122);
            botColor = UIUtils.GetSpriteColorFromRGB(255,0, 0); 
                    
        }
        else if (ColorSlider.value <= 0.3f)//crimson
        {
            topColor = UIUtils.GetSpriteColorFromRGB(255, 122, 255);
            botColor = UIUtils.GetSpriteColorFromRGB(255, 0, 255); 
        }
        else if (ColorSlider.value <= 0.5f)//blue
        {
            topColor = UIUtils.GetSpriteColorFromRGB(122, 122, 255);
            botColor = UIUtils.GetSpriteColorFromRGB(0,0,255);
        }
        else if (ColorSlider.value <= 0.6f)//cyan
        {
            topColor = UIUtils.GetSpriteColorFromRGB(122, 255, 255);
            botColor = UIUtils.GetSpriteColorFromRGB(0, 255, 255);
        }
        else if (ColorSlider.value <= 0.8f)//green
        {
            topColor = UIUtils.GetSpriteColorFromRGB(122, 255, 122);
            botColor = UIUtils.GetSpriteColorFromRGB(0, 255, 0);
        }
        else if (ColorSlider.value <= 0.9f)//gold
        {            
            topColor = UIUtils.GetSpriteColorFromRGB(255, 255, 122);  
            botColor = UIUtils.GetSpriteColorFromRGB(255, 255, 0);
        }
        else//orange
        {            
            topColor = UIUtils.GetSpriteColorFromRGB(255, 200, 122); 
            botColor = UIUtils.GetSpriteColorFromRGB(255, 90, 1); 
        }
        ColorSprite.color = botColor;
        _hybridHelper.SetColor(topColor);

    }

    private void OnDestroy()
    {
        if (BlendSlider != null)
        {
            if (BlendSlider.onChange != null && BlendSlider.onChange.Count > 0)
            {
                // RemoveAt(0) drops each slider's first delegate. That is the one Start added only
                // if nothing else was added before it.
                BlendSlider.onChange.RemoveAt(0);
            }
        }
        if (ColorSlider != null)
        {
            if (ColorSlider.onChange != null && ColorSlider.onChange.Count > 0)
            {
                ColorSlider.onChange.RemoveAt(0);
            }
        }

        SelectPremiumBreedComponent.OnHorseSelected -= OnHorseSelected;
    }
    #endregion

        
}
