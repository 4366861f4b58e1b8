/*
 * Places the user's horse in the winners circle and swaps background music for crowd sound.
 */
using UnityEngine;

public class WinnersCircleHelper : MonoBehaviour {

    public Transform UserHorseLocator;
    public AudioSource WinnerCrowdSound;

    /// <summary>
    /// Reparents first, then copies the locator's world pose.
    /// </summary>
    public void PutUserHorseInWinnersCircle(Transform userHorseTransform) {
        userHorseTransform.SetParent(transform);
        userHorseTransform.position = UserHorseLocator.position;
        userHorseTransform.rotation = UserHorseLocator.rotation;
    }

	// Use this for initialization
	void Start () {
        // An unset setting counts as 1, so the crowd sound plays unless music was turned off.
        if(PlayerPrefs.GetInt(PlayerPrefKeys.SettingMusic, 1) == 1) {
            AudioManager.instance.StopBackgroundMusic();
            WinnerCrowdSound.Play();
        }
	}

    void OnDestroy() {
        AudioManager.instance.PlayBackgroundMusic();
        ScreenManager.Instance.ShowEngineTexture();
    }
	
}
