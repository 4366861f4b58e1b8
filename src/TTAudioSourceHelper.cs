/*
 * Silences this object's AudioSource at startup when the stored SFX setting is anything but 1; a
 * missing setting counts as 1.
 */
using UnityEngine;

public class TTAudioSourceHelper : MonoBehaviour
{
    void Start()
    {
        AudioSource sound = GetComponent<AudioSource>();

        if (sound != null && PlayerPrefs.GetInt(PlayerPrefKeys.SettingSFX, 1) != 1)
        {
            sound.playOnAwake = false;
            sound.Stop();
            sound.volume = 0;
        }
    }
}
