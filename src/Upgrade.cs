// This class handles the data structure for an Upgrade object
public class Upgrade
{
    /// <summary>
    /// Plain data holder with public fields and no validation.
    /// </summary>
    public string name;
    public int tier;
    public string category;
    public int level;
    public float boost_attr1;
    public float boost_attr2;
    public float boost_attr3;
    public float boost_attr4;
    public int cost_cash;
    public int cost_premium;
    public int import_time;
}
