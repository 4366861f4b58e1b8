/*
 * Sets scene lighting, fog and skybox for the active mission's weather, and uses clear weather
 * when no mission is active. Awake starts one setup coroutine, which writes RenderSettings and
 * loads a skybox material from Resources. That coroutine then raises IsLoadingComplete after two
 * end-of-frame waits, and other code can poll this flag. The rainy path first waits until both
 * camera managers exist and gives each its own instance of the rain prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentEffectsManager : MonoBehaviour
{
    public GameObject RainMobilePrefab;

    public static EnvironmentEffectsManager Instance;

    /// <summary>
    /// Stays false from Awake until the chosen setup coroutine finishes.
    /// </summary>
    public bool IsLoadingComplete;
    
    void Awake()
    {
        Instance = this;
        IsLoadingComplete = false;
        // Clear is also used for any weather value without its own case, through the default
        // branch.
        RaceType.RaceWeather environmentType = RaceType.RaceWeather.CLEAR;
        if (UserDataManager.Instance._activeMission != null)
        {
            environmentType = UserDataManager.Instance._activeMission.weather;
        }
        switch (environmentType)
        {
            case RaceType.RaceWeather.RAINY:
                StartCoroutine(SetEnvironmentRainy());
                break;
            case RaceType.RaceWeather.SUNSET:
                StartCoroutine(SetEnvironmentSunset());
                break;
            case RaceType.RaceWeather.CLEAR:
            default:
                StartCoroutine(SetEnvironmentClear());
                break;
        }
    }

    private IEnumerator SetEnvironmentClear()
    {
        // Colours are written as 0–255 channel values divided by 255; fog colours use alpha 0.5.
        RenderSettings.ambientLight = new Color(59f/255f,81f/255f,88f/255f, 1f);
        RenderSettings.ambientIntensity = .62f;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(141f / 255f, 189f / 255f, 1f, 0.5f);

        // Resources.Load returns null when nothing exists at the path, and that null would then be
        // set as the skybox.
        Material skybox = Resources.Load<Material>("Environment/SkyboxMaterials/SkyboxSunny");
        RenderSettings.skybox = skybox;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        IsLoadingComplete = true;
    }

    private IEnumerator SetEnvironmentSunset()
    {
        RenderSettings.ambientLight = new Color(255 / 255f, 164 / 255f, 0 / 255f, 1f);
        RenderSettings.ambientIntensity = .23f;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(203f / 255f, 137f / 255f, 67f / 255f, 0.5f);

        Material skybox = Resources.Load<Material>("Environment/SkyboxMaterials/SkyboxSunset");
        RenderSettings.skybox = skybox;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        IsLoadingComplete = true;
    }

    private IEnumerator SetEnvironmentRainy()
    {
        RenderSettings.ambientLight = new Color(45f / 255f, 45f / 255f, 100f / 255f, 1f);
        RenderSettings.ambientIntensity = .75f;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(23f / 255f, 23f / 255f, 23f / 255f, 0.5f);

        Material skybox = Resources.Load<Material>("Environment/SkyboxMaterials/SkyboxRain");
        RenderSettings.skybox = skybox;

        // Waiting on the nested coroutine means IsLoadingComplete is raised only by
        // AssignRainToCamera, after both cameras have their rain.
        yield return StartCoroutine(AssignRainToCamera());
    }

    private IEnumerator AssignRainToCamera()
    {
        bool isAssignedIntro = false;
        bool isAssignedGameplay = false;
        // Polls once per frame and assigns each camera manager once. If either manager never
        // appears, the loop never ends and loading never completes.
        while (!isAssignedIntro || !isAssignedGameplay)
        {
            if (!isAssignedGameplay && InGameCameraManager.Instance != null)
            {
                GameObject rainPrefab = Instantiate(RainMobilePrefab);
                InGameCameraManager.Instance.RainEffect = rainPrefab;
                isAssignedGameplay = true;
            }
            if (!isAssignedIntro && IntroCameraManager.Instance != null)
            {
                GameObject rainPrefab = Instantiate(RainMobilePrefab);
                IntroCameraManager.Instance.RainEffect = rainPrefab;
                isAssignedIntro = true;
            }
            yield return new WaitForEndOfFrame();
        }

        // The same two end-of-frame waits as the other weather paths come before the flag is
        // raised.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        IsLoadingComplete = true;
    }
}
