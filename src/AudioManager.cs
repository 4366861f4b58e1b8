/*
 * Plays sound effects through a pool of three AudioSources and background music through a fourth,
 * as a scene-wide singleton. Each Play* wrapper passes its clip to PlayClip, which checks the
 * global audio flag and the stored SFX preference, then uses the first idle pooled source. When
 * all three are busy it falls back to a one-shot on this object's own AudioSource. Music starts in
 * Start and follows the music toggle through the static OnOffSwitch.OnSettingChanged event, which
 * is subscribed in Start and removed in OnDestroy. Stopping music fades it out by coroutine unless
 * time is paused.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Class used to manage audio being played
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake without a check, so the last AudioManager to awaken replaces any earlier
    /// one, and code running before this Awake sees the old value or null.
    /// </summary>
    public static AudioManager instance;
    /// <summary>
    /// Sources one to three form the effect pool that FindAvailableSource searches in that order;
    /// AUDIO_SOURCE_BG is kept for music only.
    /// </summary>
    public AudioSource AUDIO_SOURCE_ONE;
    public AudioSource AUDIO_SOURCE_TWO;
    public AudioSource AUDIO_SOURCE_THREE;
    public AudioSource AUDIO_SOURCE_BG;

    /// <summary>
    /// Clips are set in the inspector and read by the Play* wrappers; BGMUSIC_FE is the only clip
    /// routed to the music source.
    /// </summary>
    public AudioClip BUGLE;
    public AudioClip GALLOP;
    public AudioClip COUNTDOWN;
    public AudioClip COUNTDOWNFINISH;
    public AudioClip BUTTON;
    public AudioClip ZOOM;
    public AudioClip BELL_RING;
    public AudioClip STINGER_WIN;
    public AudioClip STINGER_LOSE;
    public AudioClip HORSE_SNORT;
    public AudioClip HORSE_NEIGH_SNORT;
    public AudioClip HORSE_TROT;
    public AudioClip WHOOSH;
    public AudioClip BABY_NEIGH;
    public AudioClip DING_NEIGH;
    public AudioClip PHOTO_FINISH;
    public AudioClip COUNT_UP;
    public AudioClip POPUP_OPEN;
    public AudioClip GATE_CLOSE;
    public AudioClip MYSTERY_BOX_DROP;
    public AudioClip MYSTERY_BOX_OPEN;
    public AudioClip ENERGY_SPEND;
    public AudioClip DAILYBONUS_REWIND;
    public AudioClip CROWN_1;
    public AudioClip CROWN_2;
    public AudioClip CROWN_3;
    public AudioClip RATING_COUNTUP;
    public AudioClip TICK;
    public AudioClip WHIP_BAD;
    public AudioClip WHIP_GOOD;
    public AudioClip WHIP_VERYBAD;
    public AudioClip WHIP_PERFECT;
    public AudioClip BGMUSIC_FE;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // PlayBackgroundMusic checks the stored music preference itself, so a player who turned
        // music off hears nothing here.
        PlayBackgroundMusic();
        // The event is static, so the matching removal in OnDestroy is needed to stop it from
        // calling into a destroyed manager.
        OnOffSwitch.OnSettingChanged += HandleOnSettingChanged;
    }

    /// <summary>
    /// preload hitchy larger files by playing and stopping quickly from
    /// audiomanager so that we can access assets later on without it being
    /// hitchy in the middle of gameflow
    /// </summary>
    public void PreloadLargeHitchyFiles()
    {
        // GALLOP is played at zero volume and stopped at once. Afterwards source three keeps
        // GALLOP as its clip, and its volume is set to 1 whatever it was before, including after
        // MuteAll.
        AUDIO_SOURCE_THREE.Stop();

        AUDIO_SOURCE_THREE.clip = GALLOP;
        AUDIO_SOURCE_THREE.volume = 0;
        AUDIO_SOURCE_THREE.Play();
        AUDIO_SOURCE_THREE.Stop();
        AUDIO_SOURCE_THREE.volume = 1;
    }

    private void HandleOnSettingChanged(string settingName, bool settingValue)
    {
        // Only the music key is handled here; PlayClip reads the SFX preference on every call
        // instead.
        if (settingName == "setting.music")
        {
            if (settingValue)
            {
                PlayBackgroundMusic();
            }
            else
            {
                StopBackgroundMusic();
            }
        }
    }

    private void OnDestroy()
    {
        OnOffSwitch.OnSettingChanged -= HandleOnSettingChanged;
    }

    public void PlayCountdownSound()
    {
        PlayClip(COUNTDOWN);
    }

    public void PlayCountdownFinishSound()
    {
        PlayClip(COUNTDOWNFINISH);
    }

    public void PlayButtonSound()
    {
        PlayClip(BUTTON);
    }

    public void PlayBugleSound()
    {
        // Looping clips hold their source until they are stopped, so each running loop leaves one
        // fewer pooled source for other effects.
        PlayClip(BUGLE, true);
    }

    public void PlayPhotoFinishSound()
    {
        PlayClip(PHOTO_FINISH);
    }

    public void PlayCountupSound()
    {
        PlayClip(COUNT_UP);
    }

    public void PlayTickSound()
    {
        PlayClip(TICK);
    }

    public void PlayGallopSound()
    {
        // After all three pooled sources are stopped, FindAvailableSource always returns source
        // one, so the gallop loop plays alone on it.
        StopAllSoundEffects();
        PlayClip(GALLOP, true);
    }

    public void PlayBabyNeigh()
    {
        PlayClip(BABY_NEIGH);
    }

    public void PlayDingNeigh()
    {
        PlayClip(DING_NEIGH);
    }

    public void PlayHorseSnort()
    {
        PlayClip(HORSE_SNORT);
    }

    public void PlayNeighSnort()
    {
        PlayClip(HORSE_NEIGH_SNORT);
    }

    public void PlayGateOpenSound()
    {
        PlayClip(BELL_RING);
    }

    public void PlayZoomSound()
    {
        PlayClip(ZOOM);
    }

    public void PlayWinStinger()
    {
        PlayClip(STINGER_WIN);
    }

    public void PlayWhooshSound()
    {
        PlayClip(WHOOSH);
    }

    public void PlayLoseStinger()
    {
        PlayClip(STINGER_LOSE);
    }

    public void PlayGateClose()
    {
        PlayClip(GATE_CLOSE);
    }

    public void PlayTrot()
    {
        PlayClip(HORSE_TROT, true);
    }

    public void PlayPopupOpen()
    {
        PlayClip(POPUP_OPEN);
    }

    public void PlayMysteryBoxDrop()
    {
        PlayClip(MYSTERY_BOX_DROP);
    }

    public void PlayMysteryBoxOpen()
    {
        PlayClip(MYSTERY_BOX_OPEN);
    }

    public void PlayEnergySpend()
    {
        PlayClip(ENERGY_SPEND);
    }

    public void PlayDailyBonusRewind()
    {
        PlayClip(DAILYBONUS_REWIND);
    }

    public void PlayCrownSound(int idx)
    {
        // Only 1, 2 and 3 play a sound; any other index, including 0, does nothing.
        if (idx == 1)
        {
            PlayClip(CROWN_1);
        }
        else if (idx == 2)
        {
            PlayClip(CROWN_2);
        }
        else if (idx == 3)
        {
            PlayClip(CROWN_3);
        }
    }

    public void PlayRatingCountupSound()
    {
        PlayClip(RATING_COUNTUP);
    }

    /// <summary>
    /// Stop the horse trot audio
    /// </summary>
    public void StopTrot()
    {
        // Only sources whose current clip is HORSE_TROT are stopped, so other effects keep
        // playing; the null checks let an unassigned source be skipped.
        if (AUDIO_SOURCE_ONE != null && AUDIO_SOURCE_ONE.clip == HORSE_TROT)
        {
            AUDIO_SOURCE_ONE.Stop();
        }

        if (AUDIO_SOURCE_TWO != null && AUDIO_SOURCE_TWO.clip == HORSE_TROT)
        {
            AUDIO_SOURCE_TWO.Stop();
        }

        if (AUDIO_SOURCE_THREE != null && AUDIO_SOURCE_THREE.clip == HORSE_TROT)
        {
            AUDIO_SOURCE_THREE.Stop();
        }
    }

    public void StopAllSoundEffects()
    {
        // Only the pooled sources are stopped. Music on AUDIO_SOURCE_BG keeps playing, and unlike
        // StopTrot there is no null check.
        if (AUDIO_SOURCE_ONE.isPlaying)
        {
            AUDIO_SOURCE_ONE.Stop();
        }

        if (AUDIO_SOURCE_TWO.isPlaying)
        {
            AUDIO_SOURCE_TWO.Stop();
        }

        if (AUDIO_SOURCE_THREE.isPlaying)
        {
            AUDIO_SOURCE_THREE.Stop();
        }
    }

    public void PlayBackgroundMusic()
    {
        // The isPlaying check keeps repeated calls from restarting the track. A missing preference
        // key counts as 1, so music is on by default.
        if ( !AUDIO_SOURCE_BG.isPlaying && PlayerPrefs.GetInt(PlayerPrefKeys.SettingMusic, 1) == 1)
        {
            AUDIO_SOURCE_BG.clip = BGMUSIC_FE;
            AUDIO_SOURCE_BG.Play();
        }
    }

    public void StopBackgroundMusic()
    {
        // Time.deltaTime is 0 while timeScale is 0, so the fade loop would never lower the volume;
        // the music is stopped at once instead.
        if (Time.timeScale > 0f)
        {
            StartCoroutine(MusicFadeOut());
        }
        else
        {
            AUDIO_SOURCE_BG.Stop();
        }
    }

    /// <summary>
    /// fade out background music
    /// </summary>
    /// <returns>null</returns>
    private IEnumerator MusicFadeOut()
    {
        // At 0.3 volume per second, a fade from volume 1 takes about 3.3 seconds. The original
        // volume is restored after Stop, so the next Play starts at the earlier level.
        float volume = AUDIO_SOURCE_BG.volume;
        float origVolume = volume;

        while (volume > 0)
        {
            volume -= Time.deltaTime * .3f;
            AUDIO_SOURCE_BG.volume = volume;
            yield return new WaitForEndOfFrame();
        }

        AUDIO_SOURCE_BG.Stop();
        AUDIO_SOURCE_BG.volume = origVolume;
        yield return null;
    }
    /// <summary>
    /// Plays the given audio clip.
    /// </summary>
    /// <param name='clip'>
    /// AudioClip.
    /// </param>
    /// <param name='looping'>
    /// bool: whether the clip should loop or not
    /// </param>
    public void PlayClip(AudioClip clip, bool looping = false)
    {
        // Both the global Tunables.USE_AUDIO switch and the SFX preference (default 1 when unset)
        // must be on; otherwise the call does nothing.
        if ( Tunables.USE_AUDIO && PlayerPrefs.GetInt( PlayerPrefKeys.SettingSFX, 1 ) == 1 )
        {
            AudioSource clipSource = FindAvailableSource();
    
            // If all three pooled sources are playing, the clip goes to PlayOneShot on this
            // object's own AudioSource, and the looping argument is ignored on that path.
            if (clipSource != null)
            {
                clipSource.clip = clip;
                clipSource.Play();
                // Pooled sources are reused, so loop is set on every call; otherwise a source that
                // last played a loop would loop the next clip as well.
                clipSource.loop = looping;
            }
            else
            {
                //if we can't find a source, revert to a one shot sound with the defult source.
                GetComponent<AudioSource>().PlayOneShot(clip);
            }
        }
    }

    /// <summary>
    /// Loops over our audio sources to determine if there's an open one that
    /// we can play audio through
    /// </summary>
    /// <returns>AudioSource: where the audio can be played from</returns>
    private AudioSource FindAvailableSource()
    {
        // The first idle source wins: with one playing and two idle, two is returned. Null is
        // returned only when all three are playing.
        AudioSource soundToUse = null;
        if (!AUDIO_SOURCE_ONE.isPlaying)
        {
            soundToUse = AUDIO_SOURCE_ONE;
        }
        else if (!AUDIO_SOURCE_TWO.isPlaying)
        {
            soundToUse = AUDIO_SOURCE_TWO;
        }
        else if (!AUDIO_SOURCE_THREE.isPlaying)
        {
            soundToUse = AUDIO_SOURCE_THREE;
        }

        return soundToUse;
    }
    public void MuteAll()
    {
        // Volume is set to 0 without stopping, so sources keep playing silently and still count as
        // busy in FindAvailableSource.
        AUDIO_SOURCE_ONE.volume = 0;
        AUDIO_SOURCE_TWO.volume = 0;
        AUDIO_SOURCE_THREE.volume = 0;
        AUDIO_SOURCE_BG.volume = 0;
    }

    public void UnmuteAll()
    {
        // Volumes go to 1, not to the values they had before MuteAll.
        AUDIO_SOURCE_ONE.volume = 1f;
        AUDIO_SOURCE_TWO.volume = 1f;
        AUDIO_SOURCE_THREE.volume = 1f;
        AUDIO_SOURCE_BG.volume = 1f;
    }
}
