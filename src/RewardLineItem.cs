/*
 * Shows one reward tier: rank text plus premium and cash amounts with their icons, or placeholder
 * text while the reward is unknown.
 */
using UnityEngine;

public class RewardLineItem : MonoBehaviour
{
	public UILabel RankLabel;
	public UILabel CashLabel;
	public UILabel PremiumLabel;
	public UISprite CashIcon;
	public UISprite PremiumIcon;
	
	void Start ()
	{
		//this is just here to turn the enabled flag to toggle;
	}
	
	public void SetBlank()
	{
		string blankText = iLoc.T("???");
		PremiumLabel.text = blankText;
		CashLabel.text = blankText;
	}
	
	/// <summary>
	/// An amount of zero or less hides that icon and writes a single space. When both amounts are
	/// positive, " + " is appended to the premium text, so 500 premium and 2000 cash show "500 + "
	/// beside the N0-grouped cash figure. An empty rankText keeps the current rank label.
	/// </summary>
	public void SetData(int CashAmount, int PremiumAmount, string rankText = "")
	{
		if(rankText != string.Empty)
		{
			RankLabel.text = iLoc.T(rankText);
		}
		
		if(PremiumAmount > 0)
		{
			PremiumIcon.enabled = true;
			PremiumLabel.text = PremiumAmount.ToString("N0");
		}
		else
		{
			PremiumIcon.enabled = false;
			PremiumLabel.text = " ";
		}
		
		if(PremiumAmount > 0 && CashAmount > 0)
		{
			PremiumLabel.text += " + ";
		}
		
		if(CashAmount > 0)
		{
			CashIcon.enabled = true;
			CashLabel.text = CashAmount.ToString("N0");
		}
		else
		{
			CashIcon.enabled = false;
			CashLabel.text = " ";
		}
		
	}
}
