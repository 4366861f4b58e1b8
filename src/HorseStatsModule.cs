/*
 * Fills a stats module's horse icon from a Horse. The real colors show only for an adult horse
 * while the viewed region is unlocked; in every other case the icon is a black silhouette.
 */
using UnityEngine;

public class HorseStatsModule : MonoBehaviour 
{
    public HorseAppearanceIcon HorseIcon;
    public ReqIconScript SpeedBox;
    public ReqIconScript AccelerationBox;
    public ReqIconScript StaminaBox;
    public ReqIconScript FinishBox;


	// Use this for initialization
	void Start() 
    {
        
	}

    public void SetData(Horse horse, int region, Mission activeMission)
    {
       SetHorseIcon(horse, region);
    }

    private void SetHorseIcon(Horse horse, int region)
    {
        if (HorseIcon == null)
        {
            return;
        }
        // The lock state comes from the region RegionDataManager is currently viewing, not from
        // the region argument.
        bool isLocked = RegionDataManager.Instance.GetIsRegionLocked(RegionDataManager.Instance.CUR_VIEWING_REGION);
        if (!isLocked && horse.lifeStage == Horse.LifeStage.ADULT)
        {
            HorseIcon.SetHorseIcon(horse);            
        }
        else
        {
            HorseIcon.SetLockedHorse();
        }
    }
	// Update is called once per frame
	void Update()
	{

	}
}
