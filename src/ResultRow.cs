/*
 * Displays one row of a race results table. SetData stores a horse, place, time and odds, fills
 * the labels and activates the row, optionally sliding it in with a tween. Awake hides the row, so
 * it stays invisible until SetData runs. SetDepths stacks the row's sprites and labels above
 * BaseDepth so the layers draw in a fixed order. SetIsUserRow restyles the background for the
 * player's own horse.
 */
using UnityEngine;

using DG.Tweening;

public class ResultRow : MonoBehaviour
{
	public int BaseDepth;
	
	public GameObject PlaceObj;
	public UILabel PlaceLabel;
	public UISprite PlaceBackground;
	
	public UILabel NameLabel;
	public UILabel TimeLabel;
	public UILabel OddsLabel;
	
	public UILabel NumberLabel;
	public UISprite NumberBackground;
	
	Horse _horse;
	int _place;
	string _time;
	string _odds;
	
	public UISprite BG;
	public UISprite UpperBevel;
	public UISprite LowerBevel;
	public UISprite Shadow;
	
	public bool IsUserHorseInRow = false;

	public HorseAppearanceIcon HorseIcon;
	
	void Awake()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Depth order from BaseDepth: background +0; name, time and horse icon share +1; upper bevel
	/// +2; shadow +3; place background +4; lower bevel +5. The odds label is set straight to +19
	/// instead. With BaseDepth 10 the background is 10 and the lower bevel 15. A missing part is
	/// skipped, but the counter still advances, so every other layer keeps its slot.
	/// </summary>
	public void SetDepths()
	{
		//set the depth of all things (except the icon, which handles itself)
		int adjustedDepth = BaseDepth;
		
		if (BG)
		{
			BG.depth = adjustedDepth;
		}
		adjustedDepth += 1;
		
		if (NameLabel)
		{
			NameLabel.depth = adjustedDepth;
		}

		if(TimeLabel)
		{
			TimeLabel.depth = adjustedDepth;
		}
		
		if (HorseIcon)
		{
			HorseIcon.SetDepth(adjustedDepth);
		}
		adjustedDepth += 1;
		
		if (UpperBevel)
		{
			UpperBevel.depth = adjustedDepth;
		}
		adjustedDepth += 1;
		
		if (Shadow)
		{
			Shadow.depth = adjustedDepth;
		}
		adjustedDepth += 1;
		
		if (PlaceBackground)
		{
			PlaceBackground.depth = adjustedDepth;
		}
		adjustedDepth += 1;
		
		if (LowerBevel)
		{
			LowerBevel.depth = adjustedDepth;
		}
		adjustedDepth += 1;
		
		if(OddsLabel)
		{
			OddsLabel.depth = BaseDepth + 19;
		}
	}
	
		
	/// <summary>
	/// The optional animate and delay values are passed through to the show step, where delay
	/// postpones both tweens by that many seconds.
	/// </summary>
	public void SetData(Horse horse, int place, string time, string odds, bool animate=false, float delay=0)
	{
		_horse = horse;
		_place = place;
		_time=time;
		_odds=odds;
		
		UpdateAndShowRow(animate,delay);
	}
	
	public void SetBackGroundColor(Color32 col)
	{
		if (BG != null)
		{
			BG.color = col;
		}
	}

	public void SetIsUserRow()
	{
		if (BG != null)
		{
			// When a RegionRecolor component is present, it is disabled first, then the background
			// is forced white and the place text greyed. Without that component only the
			// background turns white.
			if (BG.GetComponent<RegionRecolor>() != null)
			{
				BG.GetComponent<RegionRecolor>().enabled = false;
				BG.color = Color.white;
				if (PlaceLabel != null) PlaceLabel.color = Color.gray;
			}
			SetBackGroundColor(Color.white);
		}
	}

	private void UpdateAndShowRow(bool animate=false, float delay=0)
	{
		
		// A null horse leaves the name, number, number colour and icon as they were. Time and odds
		// are still written, and so is place when its label exists.
		if (_horse != null)
		{
			NameLabel.text = _horse.name;
			NumberLabel.text= _horse.number.ToString();
			NumberBackground.color = Helpers.instance.GetColorFromJockeyColor( _horse.jockeycolor);

			if (HorseIcon != null)
				HorseIcon.SetHorseIcon(_horse);
		}

		if (PlaceLabel != null) PlaceLabel.text = _place.ToString();

		TimeLabel.text = _time;
		OddsLabel.text=_odds;
		gameObject.SetActive(true);
		
		if (animate)
		{
			Debug.Log("Trying to animate");
			// The resting localPosition is read before the offset so it can serve as the move
			// target. The row starts 132 left of and 640 below that spot and tweens back over 0.33
			// s while a punch-scale plays, both after the same delay.
			Vector3 originalPosition = transform.localPosition;
			transform.localPosition = new Vector3(originalPosition.x-132f,originalPosition.y-640f, originalPosition.z);
			transform.DOLocalMove(originalPosition, .33f).SetDelay(delay);
			transform.DOPunchScale(Vector3.one*1.25f,.33f,1,1f).SetDelay(delay);
		}
	}
}
