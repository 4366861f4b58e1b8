using UnityEngine;

public class FirstTimeOfferScreenScript : MonoBehaviour
{
	// Seconds of the player's elapsedGameTime during which the first-time offer stays available.
	public const float FIRSTTIME_OFFER_DURATION = 86400f;
}
