using UnityEngine;

// One lane of the track: its waypoints from the gate on, and the horse running in it.
[System.Serializable]
public class LaneData
{
	public Transform[] LaneTransforms;
	public Transform CurHorseInLane;
}
