/*
 * Pops up a panel that shows a horse's four attributes as animated bars, each running from the
 * current value to the value after training rewards. The panel destroys itself when its backing is
 * tapped. Awake leaves the panel inactive at zero scale. Init then activates it, spawns one bar
 * under each locator and tweens the panel to full scale over 0.4 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class HorseRatingComponent : MonoBehaviour
{
    public GameObject AttributeBarPrefab;
    public UILabel Title;
    public Transform AttributeOneLocator;
    public Transform AttributeTwoLocator;
    public Transform AttributeThreeLocator;
    public Transform AttributeFourLocator;

    void Awake()
    {
        gameObject.SetActive(false);
        transform.localScale = Vector3.zero;
    }

    public void Init(Horse h, float[] trainingRewards)
    {
        gameObject.SetActive(true);
        Title.text = h.name;

        // Each end value is capped at the attribute's max and never drops below its current value,
        // so a negative reward shows no change. For example, attr1 60 with reward 15 and max 70
        // gives 70. trainingRewards needs at least four entries.
        var endAttr1 = Mathf.Clamp(h.attr1 + trainingRewards[0], h.attr1, h.maxAttr1);
        var endAttr2 = Mathf.Clamp(h.attr2 + trainingRewards[1], h.attr2, h.maxAttr2);
        var endAttr3 = Mathf.Clamp(h.attr3 + trainingRewards[2], h.attr3, h.maxAttr3);
        var endAttr4 = Mathf.Clamp(h.attr4 + trainingRewards[3], h.attr4, h.maxAttr4);

        // One range, from the lowest min to the highest max of the four attributes, is shared by
        // every bar so that all bars use the same scale.
        float rangeMin = Mathf.Min(h.minAttr1, h.minAttr2, h.minAttr3, h.minAttr4);
        float rangeMax = Mathf.Max(h.maxAttr1, h.maxAttr2, h.maxAttr3, h.maxAttr4);

        CreateBarPrefabForAttribute(AttributeOneLocator, h.attr1, endAttr1, h.maxAttr1, "Speed", rangeMin, rangeMax);
        CreateBarPrefabForAttribute(AttributeTwoLocator, h.attr2, endAttr2, h.maxAttr2,  "Acceleration", rangeMin, rangeMax);
        CreateBarPrefabForAttribute(AttributeThreeLocator, h.attr3, endAttr3, h.maxAttr3,  "Stamina", rangeMin, rangeMax);
        CreateBarPrefabForAttribute(AttributeFourLocator, h.attr4, endAttr4, h.maxAttr4,  "Finish", rangeMin, rangeMax);

        transform.DOScale(Vector3.one, 0.4f);
    }

    private void CreateBarPrefabForAttribute(Transform toParentTo, 
        float startAttrib, 
        float endAttrib,
        float maxAttrib, 
        string attributeName, 
        float rangeMin, 
        float rangeMax)
    {
        var bar = GameObject.Instantiate(AttributeBarPrefab);
        bar.transform.SetParent(toParentTo);
        TTUtils.ResetToZero(bar.transform);
        AttributeBarComponent barComponent = bar.GetComponent<AttributeBarComponent>();
        barComponent.SetData(startAttrib, endAttrib, maxAttrib, attributeName, rangeMin, rangeMax);
        barComponent.Animate();
    }

    public void OnBackingTapped()
    {
        GameObject.Destroy(this.gameObject);
    }
}
