using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using PhotoFinish.Storage;

// The first scene's root: makes the game's persistent objects, loads the save, and fills each scene as it loads.
public class Bootstrap : MonoBehaviour
{
	static Bootstrap _instance;

	public GameObject SplashScreen;

	bool _isReady;

	public static bool IsReady()
	{
		return _instance != null && _instance._isReady;
	}

	public static void FadeOutSplashScreen()
	{
		if (_instance != null)
		{
			_instance.SplashScreen.SetActive(false);
		}
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;

		// The text data wakes first: the User, the runtime data and the managers read it in their Awake.
		TextAssetManager textAssets = CreateInactive<TextAssetManager>();
		textAssets.TRAINING_ACTIVITY_DATA = LoadData("TRAINING_ACTIVITY_DATA");
		textAssets.UPGRADE_DATA = LoadData("UPGRADE_DATA");
		textAssets.MYSTERYBOX_DATA = LoadData("MYSTERYBOX_DATA");
		textAssets.MISSION_DATA = LoadData("MISSION_DATA");
		textAssets.BASE_DYNAMIC_DATA = LoadData("BASE_DYNAMIC_DATA");
		textAssets.DEBUG_RACE_SIM_DATA = LoadData("DEBUG_RACE_SIM_DATA");
		textAssets.PEPPER = LoadData("PEPPER");
		textAssets.gameObject.SetActive(true);

		Create<UnityMainThreadDispatcher>();
		Create<Helpers>();
		Create<TTRuntime>();
		Create<TTAnalyticsManager>();
		Create<AWSManager>();

		iLoc loc = CreateInactive<iLoc>();
		loc.TextEnglish = Resources.Load<TextAsset>("Lang/English");
		loc.gameObject.SetActive(true);
		Create<FontManager>();

		Create<UserDataManager>();
		Create<RegionDataManager>();
		Create<MissionOverrideManager>();
		Create<UserHorseManager>();
		Create<UpgradeManager>();
		Create<TimedUpgradeManager>();
		Create<HybridTextureManager>();
		Create<PremiumHorseManager>();
		Create<TTStoreItemManager>();
		Create<TTBundleManager>();
		Create<ResourceManager>();
		Create<FTUEManager>();
		Create<TTIAPManager>();
		Create<AdManager>();
		Create<TimedEnergyManager>();
		Create<MysteryBoxManager>();
		Create<TTOfferWallManager>();
		Create<NotificationManager>();
		Create<AchievementManager>();
		Create<TTScreenshotMaker>();
		Create<AudioManager>().gameObject.AddComponent<AudioSource>();
		Create<TTNativeUtils>();
		Create<FacebookManager>();

		PersistentData.Load(UserDataManager.Instance.userData, iLoc.Instance, RegionDataManager.Instance, UserHorseManager.Instance, UpgradeManager.Instance);

		Create<TTSceneManager>();
	}

	void Start()
	{
		_isReady = true;
	}

	void LateUpdate()
	{
		PersistentData.Save();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			PersistentData.Save();
		}
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	T Create<T>() where T : Component
	{
		GameObject holder = new GameObject(typeof(T).Name);
		holder.transform.SetParent(transform, false);
		return holder.AddComponent<T>();
	}

	// Made inactive so that its inspector fields are set before it wakes.
	T CreateInactive<T>() where T : Component
	{
		GameObject holder = new GameObject(typeof(T).Name);
		holder.SetActive(false);
		holder.transform.SetParent(transform, false);
		return holder.AddComponent<T>();
	}

	static TextAsset LoadData(string dataName)
	{
		return Resources.Load<TextAsset>("Data/" + dataName);
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		switch (scene.name)
		{
			case "UI":
				BuildUIScene();
				TTSceneManager.instance.LoadMainScene();
				break;
			case "Main":
				BuildMainScene();
				break;
		}
	}

	// The UI root lives on through the scene loads that the loading screen makes.
	void BuildUIScene()
	{
		if (ScreenManager.Instance != null)
		{
			return;
		}
		GameObject uiRoot = new GameObject("UI Root");
		DontDestroyOnLoad(uiRoot);
		uiRoot.AddComponent<UICamera>();
		ScreenManager screenManager = uiRoot.AddComponent<ScreenManager>();

		GameObject hud = (GameObject)Instantiate(Resources.Load<GameObject>("Screens/" + Screens.HUD), uiRoot.transform);
		hud.name = Screens.HUD;

		GameObject inputThief = new GameObject("InputThief");
		inputThief.transform.SetParent(uiRoot.transform, false);
		inputThief.AddComponent<InputThief>();

		screenManager.InitializeNewScreen(Screens.SCREEN_INTRO);
	}

	// The barn: its cameras and horses, and the foal.
	void BuildMainScene()
	{
		new GameObject("Barn").AddComponent<BarnHelpers>().MainCamera.gameObject.AddComponent<TTRenderTextureHelper>();
		new GameObject("Foal").AddComponent<FoalManager>();
	}
}
