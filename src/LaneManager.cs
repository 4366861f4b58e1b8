/*
 * Holds the lane definitions for a race, looks them up by a zero-based lane number and records
 * which horse is in each lane.
 */
using UnityEngine;

public class LaneManager : MonoBehaviour {

    public static LaneManager Instance;

    public LaneData[] LaneDataList;

	// Use this for initialization
	void Awake () {
        // Only the first instance registers; later ones leave Instance pointing at it.
        if(Instance == null) {
            Instance = this;
        }
	}

    /// <summary>
    /// Adding 1 and then subtracting 1 leaves the index equal to the input, so lane 0 reads
    /// LaneDataList[0]; numbers past the end log an error and return null.
    /// </summary>
    LaneData GetLaneDataFromNumber(int lane) {
        // always add 1. e.g. Lane 0, is USUALLY display lane 1
        lane += 1;

        int index = lane - 1;
        LaneData data = null;
        if(LaneDataList.Length-1 >= index) {
            data = LaneDataList[index];
        }
        else {
            Logger.Error("Not enough lanes defined, didn't find lane " + lane);
        }

        return data;

    }

    public Transform[] GetLaneTransformsFromLaneNumber(int lane) {
        LaneData data = GetLaneDataFromNumber(lane);

        if(data == null) {
            Logger.Error("No transforms in lane " + lane);
            return null;
        }

        return data.LaneTransforms;
    }

    public void SetHorseToLaneNumber(int lane, Transform horse) {
        LaneData data = GetLaneDataFromNumber(lane);

        if(data != null && horse != null) {
            data.CurHorseInLane = horse;
        } else {
            Logger.Error("No lane data to add horse to!");
        }
    }

}
