using UnityEngine;

// The HUD's strip of the track: the user horse's marker along it, and the name of the camera view.
public class TrackMeter : MonoBehaviour
{
	public Transform Marker;
	public UILabel ViewLabel;
	public UISprite LongTrack;
	public UISprite ShortTrack;
	public float TrackStartX = -200f;
	public float TrackEndX = 200f;

	public void SetIsLongRace(bool isLong)
	{
		LongTrack.gameObject.SetActive(isLong);
		ShortTrack.gameObject.SetActive(!isLong);
	}

	// fraction: share of the race covered; past 1 the marker stays at the line.
	public void UpdateTrackPosition(float fraction)
	{
		// Below 0 the marker stays at the start. With the default ends, 0.5 gives x = 0 and 0.25
		// gives x = −100.
		float x = Mathf.Lerp(TrackStartX, TrackEndX, Mathf.Clamp01(fraction));
		Marker.localPosition = new Vector3(x, Marker.localPosition.y, Marker.localPosition.z);
	}

	public void SetViewLabel(string text)
	{
		ViewLabel.text = text;
	}
}
