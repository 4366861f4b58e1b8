/*
 * On wake, when the active mission is a championship, this labels the ad board's text meshes with
 * the localized championship name for the current region's country and puts that country's flag
 * texture on the given materials. Boards in other mission types are destroyed, and with no active
 * mission the board is left unchanged.
 */
using UnityEngine;

public class AdBoardHelper : MonoBehaviour
{
    public Material[] FlagMaterials;

    public TextMesh[] TextMeshes;
	// Use this for initialization
	void Awake ()
	{
	    var mission = UserDataManager.Instance._activeMission;
        if (mission != null)
	    {
            if (mission.type == TTMissionTypes.championship)
            {
                var countryEnum = TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_REGION);
                var str = "championship" + countryEnum.ToString().ToLower();
                string localized = iLoc.T(str);

                foreach (var m in TextMeshes)
                {
                    m.text = localized;
                }

                var spriteName = TTCountry.GetSpriteNameFromCountry(countryEnum);
                var tex = Resources.Load("Art/UI/countries/" + spriteName) as Texture2D;

                // If the flag texture fails to load, the materials are left unchanged, but the
                // text above is still updated.
                if (tex != null)
                {
                    foreach (var f in FlagMaterials)
                    {
                        f.mainTexture = tex;
                    }
                }
            }
            else
            {
                Destroy(gameObject);
            }
	    }
	}
}
