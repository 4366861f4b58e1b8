/*
 * Shows a cover screen with the user's foal drawn from a 3D prefab, an exit button that comes in
 * after a delay, and a share button. Start hides the HUD and builds the foal under this screen.
 * Sharing hides both buttons, takes a screenshot, passes it to the native share call and restores
 * the buttons. Continuing returns to the screen before, recorded as foal training, shows the HUD
 * again and destroys the foal.
 */
using UnityEngine;




public class MagazineCoverScreenScript : MonoBehaviour

{

    [Header("Objects")]

    public GameObject ExitButton;

    public GameObject ShareButton;



    /// <summary>
    /// Root of the instantiated foal prefab, kept so OnContinueClicked can destroy it.
    /// </summary>
    GameObject _Foal3D;



    void Start()

    {



        HUDScript.Instance.HideHUD();

        // Hidden here, then handed to the bottom-up transition lasting 2 seconds.
        ExitButton.SetActive(false);

        LoadIn3DFoal();

        StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(ExitButton, 2f));



    }



    public void OnContinueClicked()

    {

        ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_FOALTRAINING);

        ScreenManager.Instance.GoBack(false);

        HUDScript.Instance.ShowHUD();

        Destroy(_Foal3D);



    }



    void LoadIn3DFoal()

    {

        _Foal3D = Instantiate(Resources.Load("Prefabs/Foal3DUI")) as GameObject;

        _Foal3D.transform.SetParent(transform);

        // Scaled by 355 on each axis under this UI transform.
        _Foal3D.transform.localScale = new Vector3(355, 355, 355);



        // Children are found by name, so the prefab must contain AlmostGrownUpFoal and 3DCAMERA
        // children.
        GameObject AlmostGrownUpFoal = _Foal3D.transform.FindChild("AlmostGrownUpFoal").gameObject;

        AlmostGrownUpFoal.GetComponent<HorseAnimationHelper>().GoToFrozenIdle();



        Transform Camera3D = _Foal3D.transform.FindChild("3DCAMERA");

        Camera3D.transform.localPosition = new Vector3(0.25f, 0.98f, -12.78f);

        Camera3D.transform.rotation = Quaternion.identity;



        // Textures are applied only when the prefab has a texture helper and the user has a foal;
        // otherwise the prefab keeps its own.
        HorseTextureHelper foalHorseHelper = _Foal3D.GetComponentInChildren<HorseTextureHelper>();

        if (foalHorseHelper != null)

        {

            Horse foalHorse = UserHorseManager.GetFoalIfExists();

            if (foalHorse != null)

            {

                foalHorseHelper.SetUserHorseTextures(foalHorse);

            }

        }

    }



    public void OnShareButtonPressed()

    {

        // Both buttons are hidden before the screenshot so they stay out of the shared image;
        // OnShareReady shows them again.
        ExitButton.SetActive(false);

        ShareButton.SetActive(false);

        TTScreenshotMaker.Instance.GetScreenshot(OnShareReady);



        if(AudioManager.instance != null)

        {

            AudioManager.instance.PlayButtonSound();

        }

    }



    void OnShareReady(Texture2D screenGrab)

    {



        string shareMessage = "I'm on the cover of Photo Finish Weekly! http://share.example/game";

        TTNativeUtils.Instance.ShareMedia(shareMessage, screenGrab);

        // The screenshot texture is destroyed as soon as ShareMedia returns.
        Destroy(screenGrab);



        ReEnableControls();

    }



    void ReEnableControls()

    {

        ExitButton.SetActive(true);

        ShareButton.SetActive(true);



    }

}
