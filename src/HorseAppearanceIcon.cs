/*
 * Builds a horse icon from two stacked UISprites, a head and a mask, by swapping sprites and
 * tinting them from a jockey color string and a horse color string. Awake finds either sprite by
 * child name when it was not assigned in the inspector. SetHorseIcon passes a Horse's colors to
 * SetHorseIconFromJockeyColorAndHorseColor. That method sends each string either to a special
 * path, which shows a named icon sprite untinted, or to a colorable path, which tints a generic
 * sprite with a color from Helpers. An empty string and SetLockedHorse both turn a part black.
 * SetDepth stacks the head, the mask and an optional Overlay child in that order.
 */
using UnityEngine;


public class HorseAppearanceIcon : MonoBehaviour 
{
    public UISprite HorseHead;
    public UISprite HorseMask;

    private string HorseIconMaskColorableSpriteName = "HorseIconMaskColorable";
    private string HorseIconHorseColorableSpriteName = "HorseIconHorseColorable";

    // Use this for initialization
    void Awake() 
    {
        // An inspector reference always wins. The child lookup runs only when the field is unset,
        // and it expects children named exactly "HorseHead" and "HorseMask".
        if (HorseHead == null)
        {
         HorseHead = gameObject.transform.FindChild("HorseHead").GetComponent<UISprite>();   
        }
        if (HorseMask == null)
        {
            HorseMask = gameObject.transform.FindChild("HorseMask").GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// An empty color string draws that part as a black silhouette. colorMod multiplies the head
    /// tint only after SetHorseColor has set it. For example, a tint of (1, 0.5, 0.5) times a mod
    /// of (0.5, 1, 1) gives (0.5, 0.5, 0.5). White is skipped because it would leave the tint
    /// unchanged.
    /// </summary>
    public void SetHorseIconFromJockeyColorAndHorseColor(string jockeyColor, string horseColor, Color colorMod)
    {
        if (jockeyColor == string.Empty)
        {
            HorseMask.color = Color.black;
        }
        else
        {
            SetHorseMaskColor(jockeyColor);
        }
        
        if (horseColor == string.Empty)
        {
            HorseHead.color = Color.black;
        }
        else
        {
            SetHorseColor(horseColor);
            if (colorMod != Color.white)
            {
                HorseHead.color = HorseHead.color * colorMod;
            }
        }
    }

    public void SetHorseIcon(Horse myHorse)
    {
        if (myHorse == null)
        {
            return;
        }

        // The base color is applied first. If the horse has a second hybrid texture, the whole
        // call runs again with it, so the head ends up showing the hybrid texture tinted by
        // hybridColorMod, and the mask is set twice from the same jockey color.
        SetHorseIconFromJockeyColorAndHorseColor(myHorse.jockeycolor, myHorse.horsecolor, Color.white);

        if (myHorse != null && myHorse.hybridtexturetwo != string.Empty)
        {
            SetHorseIconFromJockeyColorAndHorseColor(myHorse.jockeycolor, myHorse.hybridtexturetwo,myHorse.hybridColorMod);
        }
  }

    /// <summary>
    /// Only the tints change here, not the sprite names, so whatever sprites were last set show as
    /// black silhouettes.
    /// </summary>
    public void SetLockedHorse()
    {
        HorseMask.color = Color.black;
        HorseHead.color = Color.black;
    }

    private void SetHorseMaskColor(string jockeyColor)
    {
        // A special jockey color is tinted magenta first. SetSpecialHorseMaskSprite turns it white
        // only when a matching icon sprite exists, so a missing sprite shows the generic mask in
        // magenta.
        if (Helpers.instance.GetIsSpecialMaskTexture(jockeyColor))
        {
            HorseMask.color = Color.magenta;
            SetSpecialHorseMaskSprite(jockeyColor);
        }
        else
        {
            HorseMask.spriteName = HorseIconMaskColorableSpriteName;
            Color maskColor = Helpers.instance.GetColorFromJockeyColor(jockeyColor);
            HorseMask.color = maskColor;
        }
     
    }

    private void SetHorseColor(string horseColor)
    {
        // The atlas is reset on every call because the premium path switches it to
        // UIHorseTextures. Without this reset, a later ordinary color would look up the colorable
        // sprite in the wrong atlas.
        HorseHead.atlas = ScreenManager.Instance.Atlas01; // default                
        if (Helpers.instance.GetIsSpecialHorseTexture(horseColor))
        {   
            // Black stays as the result when no icon sprite matches. The helper turns the head
            // white only when it finds one.
            HorseHead.color=Color.black;
            SetSpecialHorseHeadSprite(horseColor);          
        }
        else if (Helpers.instance.GetIsPremiumSpecialHorseTexture(horseColor))
        {
            HorseHead.color=Color.black;
            SetSpecialPremiumHorseHeadSprite(horseColor);  
        }
        else
        {
            HorseHead.spriteName = HorseIconHorseColorableSpriteName;
            HorseHead.color = Helpers.instance.GetColorFromHorseColor(horseColor);
        }
        
    }

    private void SetSpecialPremiumHorseHeadSprite(string HorseTexture)
    {
        
        // Premium icons are looked up in UIHorseTextures as "icon_" plus the texture name. When
        // none exists, the head falls back to the plain colorable sprite in Atlas01, left white.
        HorseHead.atlas = ScreenManager.Instance.UIHorseTextures;
        HorseHead.spriteName = HorseIconHorseColorableSpriteName;
        
        // default icon 
        if (HorseHead.atlas.GetSprite("icon_"+HorseTexture) != null)
         { 
            HorseHead.color =Color.white;   
            HorseHead.spriteName = "icon_"+HorseTexture;              
         }
        else   
        {
             HorseHead.color =Color.white;   
             HorseHead.atlas = ScreenManager.Instance.Atlas01;
             HorseHead.spriteName = HorseIconHorseColorableSpriteName;  
        }
              
    }

    /// <summary>
    /// Looks up "icon_" plus the texture name in the current atlas, which SetHorseColor has set to
    /// Atlas01. On a hit the head shows that sprite in white. On a miss it keeps the colorable
    /// sprite with the black the caller set.
    /// </summary>
    private void SetSpecialHorseHeadSprite(string HorseTexture)
    {
        // default icon 
        HorseHead.spriteName = HorseIconHorseColorableSpriteName;
        
        if (HorseHead.atlas.GetSprite("icon_"+HorseTexture) != null)
         { 
            HorseHead.color =Color.white;   
            HorseHead.spriteName = "icon_"+HorseTexture;              
         }
        // These two texture names skip the result of the lookup above. Both reuse the white zebra
        // icon and tint it with a fixed RGB value.
        if (HorseTexture == "Horse_Zebra_Brown")
        {
            HorseHead.spriteName = "icon_Horse_Zebra_White";
            HorseHead.color = new Color32(174, 134, 99, 255);

        }
        if (HorseTexture == "Horse_Tiger")
        {
            HorseHead.spriteName = "icon_Horse_Zebra_White";
            HorseHead.color = new Color32(174, 75, 20, 255);

        }      
    }

    private void SetSpecialHorseMaskSprite(string HorseTexture)
    {
        // default icon 
        HorseMask.spriteName = HorseIconMaskColorableSpriteName;
        
        // Special mask sprites are named "icon_Mask_" plus the jockey color and are searched in
        // the mask's own atlas.
        if (HorseMask.atlas.GetSprite("icon_Mask_" + HorseTexture) != null)
         { 
            HorseMask.color =Color.white;   
            HorseMask.spriteName = "icon_Mask_"+HorseTexture;              
         }           
    }

    /// <summary>
    /// With a BaseDepth of 10, the head draws at 10, the mask at 11 over it, and an Overlay child,
    /// if present, at 12 on top.
    /// </summary>
    public void SetDepth(int BaseDepth = 0)
    {
        HorseHead.depth = BaseDepth;
        HorseMask.depth = BaseDepth+1;
        if (transform.FindChild("Overlay") != null)
        {
            var overlay= transform.FindChild("Overlay").GetComponent<UISprite>();
            overlay.depth = BaseDepth+2;
        }
        
    }

	// Update is called once per frame
    void Update() 
    {
	
	}
}
