/*
 * Labels each sign in TextMeshes in array order with tiers 1, 2, 3 and so on; a sign whose horse
 * is an adult also shows that horse's uppercased name above the localized tier text.
 */
using UnityEngine;

public class StallSignHelper : MonoBehaviour
{
    public TextMesh[] TextMeshes;

    public void UpdateSigns()
    {
        int tier = 1;
        foreach (TextMesh textMesh in TextMeshes)
        {
            string text = string.Empty;
            Horse displayHorse = UserHorseManager.GetHorseByTier(tier);
            if(displayHorse.lifeStage == Horse.LifeStage.ADULT)
            {
                text = displayHorse.name.ToUpper() + "\n";
            }
            text += iLoc.T("Tier").ToUpper() + " " + tier;
            textMesh.text = text;
            tier++;
        }
    }
}
