/*
 * Shows progress as a row of segment sprites: full alpha up to a count, 0.2 alpha beyond it. It
 * can punch the last lit segment and writes an "active/total" label. GetNextInactiveSegment
 * depends on those exact alpha values to find the first unlit segment.
 */
using UnityEngine;

public class SegmentBar : MonoBehaviour
{
	public UISprite[] Segments;
	public UILabel SegmentStatusLabel;
	private float _emptyAlpha = .2f;
	private float _activeAlpha = 1f;
	
	public void SetActiveSegments(int ActiveSegments, bool animateSegments = true)
	{
		if(this == null || gameObject == null)
		{
			Logger.Error("Somehow SegmentBar pointers were bad");
			return;
		}
		
		if(Segments == null || Segments.Length == 0)
		{
			Logger.Error("Somehow Segments are empty");
			return;
		}
		
		// Counts above the total are clamped, so a request for 7 of 5 lights all five and the
		// label reads 5/5. A count of zero or less dims every segment.
		if(ActiveSegments > Segments.Length)
		{
			Logger.Error(string.Format("Trying to activate more segments than exist! {0} vs {1}", ActiveSegments, Segments.Length));
			ActiveSegments = Segments.Length;
		}
		
		GameObject lastActivated = null;
		
		for(int i = 0; i < Segments.Length; i++)
		{
			UISprite segment = Segments[i];
			
			if(segment == null)
			{
				Logger.Error("A Segment was null!");
				continue;
			}
			
			if(i < ActiveSegments)
			{
				segment.alpha = _activeAlpha;
				lastActivated = segment.gameObject;
			}
			else
			{
				segment.alpha = _emptyAlpha;
			}
		}
		
		if(animateSegments && lastActivated != null)
		{
			UIUtils.PunchScale(lastActivated);
		}
		
		if(SegmentStatusLabel != null)
		{
			SegmentStatusLabel.text = ActiveSegments + "/" + Segments.Length;
		}
	}
	
	/// <summary>
	/// Returns the first segment whose alpha equals the dimmed value, or the last segment when
	/// every segment is lit. Segments must be non-empty here, because the last element is read
	/// before the loop.
	/// </summary>
	public Transform GetNextInactiveSegment()
	{
		Transform retTranform = null;
		
		UISprite retSegment = Segments[Segments.Length - 1];
		if(retSegment != null)
		{
			retTranform = retSegment.transform;
		}
		
		for(int i = 0; i < Segments.Length; i++)
		{
			UISprite segment = Segments[i];
			
			if(segment == null)
			{
				Logger.Error("A Segment was null!");
				continue;
			}
			
			if(segment.alpha == _emptyAlpha)
			{
				retTranform = segment.transform;
				break;
			}
		}
		
		return retTranform;
	}
	
}
