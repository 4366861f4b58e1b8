/*
 * Shows a loading screen with a rotating tip and loads the next scene asynchronously once
 * ScreenManager reports the screen has transitioned in. The target comes from
 * Helpers.instance.SCENE_TO_LOAD, which is forced to Main unless it is Main, UI or Gameplay, and
 * IsInRace is set from it. After the load and a 0.75 second pause, the static OnLoadComplete event
 * is raised and the target name is cleared.
 */
using UnityEngine;

using System.Collections;

using UnityEngine.SceneManagement;



public class LoadingScreenScript : MonoBehaviour

{

	public delegate void LoadCompleteHandler();

	/// <summary>
	/// Static, so subscribers outlive any one loading screen; raised with no arguments once the new
	/// scene has loaded.
	/// </summary>
	public static event LoadCompleteHandler OnLoadComplete;

	public static void RaiseLoadComplete()

	{

		if(OnLoadComplete != null)

		{

			OnLoadComplete();

		}

	}



	public UILabel TitleLabel;

	public UILabel TipLabel;

	public UITexture TipTexture;

	public bool isLoadingScreenNoImage;



	/// <summary>
	/// Set by GetRandomTip; LoadScene waits on it before starting the load.
	/// </summary>
	bool isTextureLoaded = false;



	void Awake()

	{

		if(TipLabel != null)

		{

			GetRandomTip();

		}

	}

	

	// Use this for initialization

	void Start ()

	{

        ScreenManager.Instance.SetBackgroundVisibility(isLoadingScreenNoImage);

        ScreenManager.OnScreenTransitionIn += HandleOnScreenTransitionIn;

	}



    void GetRandomTip()

    {

        // Loading tips are shown in order, moving to the next one each time

        int currentTipIndex = PlayerPrefs.GetInt(PlayerPrefKeys.LoadingTipIndex, 1);

        // The stored index cycles through 1, 2 and 3: after tip 3 the stored 4 resets to 1, so the
        // three tips repeat in order.
        if(currentTipIndex >= 4)

        {

            currentTipIndex = 1;

        }

        Logger.Debug("Loading tip " + currentTipIndex);

        TitleLabel.text = iLoc.T("loading" + currentTipIndex + "Title");

        TipLabel.text = iLoc.T("loading" + currentTipIndex + "Body");

        TipTexture.mainTexture = Resources.Load("Art/UI/loading/loading" + currentTipIndex) as Texture2D;

        isTextureLoaded = true;

        PlayerPrefs.SetInt(PlayerPrefKeys.LoadingTipIndex, (currentTipIndex + 1));

    }



	void HandleOnScreenTransitionIn (string screenName)

	{

		// Unsubscribed first so a later transition cannot start a second load.
		ScreenManager.OnScreenTransitionIn -= HandleOnScreenTransitionIn;

        string goToScene = Helpers.instance.SCENE_TO_LOAD;

        if(goToScene == "Main" || goToScene == "UI" || goToScene == "Gameplay")

        {

            // If the scene is already set, keep it

        }

        else

        {

            // Otherwise default

            Helpers.instance.SCENE_TO_LOAD = "Main";

        }



        // With a tip label, loading waits for the tip texture; without one it starts at once.
        if(TipLabel != null)

		{

			StartCoroutine(LoadScene());

		}

		else

		{

			//Load the game scene

			StartCoroutine(AsyncLoadSceneForReal());

		}

	}



	IEnumerator LoadScene()

	{	

		while(!isTextureLoaded)

		{

			yield return new WaitForEndOfFrame();

		}



		StartCoroutine(AsyncLoadSceneForReal());

	}



	//Put all the logic here so we can call it later under several different conditions

	IEnumerator AsyncLoadSceneForReal()

	{

		Helpers.instance.IsInRace = false;



        // Set appropriate variables

        if(Helpers.instance.SCENE_TO_LOAD == "Gameplay")

		{

			Helpers.instance.IsInRace = true;

		}



		//Load the game scene

		var asyncOp = SceneManager.LoadSceneAsync(Helpers.instance.SCENE_TO_LOAD);

		while(!asyncOp.isDone)

		{

			// progress is a 0 to 1 fraction, logged as a percentage each frame.
			Logger.Info("Load Progress: " + asyncOp.progress * 100 + "%", "cyan");

			yield return new WaitForEndOfFrame();

		}

		

		//Resume here

		yield return new WaitForSeconds(0.75f);

		

		RaiseLoadComplete();

        // Cleared after the event, so the next loading screen falls back to Main unless a caller
        // sets a target first.
        Helpers.instance.SCENE_TO_LOAD = string.Empty;

	}





}
