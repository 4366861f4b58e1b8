/*
 * Marks a turn on the track. A horse entering the trigger gets this object's two flags, and only
 * the user's horse also forwards them to the camera manager.
 */
using UnityEngine;

public class TurnHelper : MonoBehaviour {
	public bool isTurnStart;
	public bool isFinalTurn;
	
	void OnTriggerEnter(Collider col) {
        HorseController HC = col.gameObject.GetComponentInParent<HorseController>();

        if(HC != null)
        {
		    HC.SetHorseLeaning(isTurnStart, isFinalTurn);

		    if(HC.IS_USER_HORSE) {
			    InGameCameraManager.Instance.OnTurnCollisions(isTurnStart, isFinalTurn);
		    }
        }
	}
}
