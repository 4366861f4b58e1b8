/*
 * Data of one mystery box: its id, class, list of rewards, a weight, and whether it is a crown
 * box.
 */
using System.Collections.Generic;

public class MysteryBox
{
	public string Id;
	public CollectibleClass Class;
	public List<CollectibleReward> CollectibleRewards = new List<CollectibleReward>();
	public int Weight;
	public bool IsCrownBox;
}
