/*
 * Builds the game's long-lived objects at startup, loads the save into them, and then builds the
 * contents of each scene by code as it loads. Awake parents every manager to this object, so they
 * share its DontDestroyOnLoad and live across scene loads. Each Create call wakes its component at
 * once, so the order of the calls is the order of the Awake calls. PersistentData.Load runs once
 * all its targets exist, and a save is then requested every frame and on pause. OnSceneLoaded
 * picks a builder by scene name, and loading "UI" also starts the load of "Main".
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using PhotoFinish.Storage;

// The first scene's root: makes the game's persistent objects, loads the save, and fills each scene as it loads.
public class Bootstrap : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and read by the static helpers, which return false or do nothing while it is
	/// null.
	/// </summary>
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
		// Keeps this object, and with it every manager that Create parents to it, through scene
		// loads.
		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;

		// The text data wakes first: the User, the runtime data and the managers read it in their Awake.
		TextAssetManager textAssets = CreateInactive<TextAssetManager>();
		// Each field is set while the holder is inactive; a missing asset leaves its field null,
		// as Resources.Load returns null.
		textAssets.TRAINING_ACTIVITY_DATA = LoadData("TRAINING_ACTIVITY_DATA");
		textAssets.UPGRADE_DATA = LoadData("UPGRADE_DATA");
		textAssets.MYSTERYBOX_DATA = LoadData("MYSTERYBOX_DATA");
		textAssets.MISSION_DATA = LoadData("MISSION_DATA");
		textAssets.BASE_DYNAMIC_DATA = LoadData("BASE_DYNAMIC_DATA");
		textAssets.DEBUG_RACE_SIM_DATA = LoadData("DEBUG_RACE_SIM_DATA");
		textAssets.PEPPER = LoadData("PEPPER");
		// Activating the holder runs TextAssetManager's Awake, now with every field set.
		textAssets.gameObject.SetActive(true);

		Create<UnityMainThreadDispatcher>();
		Create<Helpers>();
		Create<TTRuntime>();
		Create<TTAnalyticsManager>();
		Create<AWSManager>();
		// Subscribed before Initialize, so a registration raised from within Initialize still
		// reaches OnDeviceRegistered.
		AWSManager.OnDeviceRegistered += OnDeviceRegistered;
		AWSManager.Instance.Initialize();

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
		Create<HorseTypeManager>();
		Create<HorseTextureManager>();
		Create<FoalTrainingManager>();
		Create<TTStoreItemManager>();
		Create<DynamicPrizeDataManager>();
		Create<TTBundleManager>();
		Create<ResourceManager>();
		Create<FTUEManager>();
		Create<TTIAPManager>();
		Create<AdManager>();
		Create<TimedEnergyManager>();
		Create<MysteryBoxManager>();
		Create<TTOfferWallManager>();
		Create<OfferCodeManager>();
		Create<NotificationManager>();
		Create<AchievementManager>();
		Create<TTScreenshotMaker>();
		// The AudioSource is added after Create returns, so after AudioManager's Awake has already
		// run.
		Create<AudioManager>().gameObject.AddComponent<AudioSource>();
		Create<TTNativeUtils>();
		Create<FacebookManager>();

		// Reads into the instances created above, so it must stay after their Create calls.
		PersistentData.Load(UserDataManager.Instance.userData, iLoc.Instance, RegionDataManager.Instance, UserHorseManager.Instance, FoalTrainingManager.Instance, UpgradeManager.Instance);

		TTAnalyticsManager.Instance.Initialize();

		// Created last, once every manager and the save are in place.
		Create<TTSceneManager>();
	}

	void Start()
	{
		// Only from here does IsReady return true, after all of Awake, the save load included, has
		// finished.
		_isReady = true;
	}

	void LateUpdate()
	{
		// Asks for a save every frame, after all Update calls.
		PersistentData.Save();
	}

	void OnApplicationPause(bool paused)
	{
		// Only going to the background saves; resuming does nothing.
		if (paused)
		{
			PersistentData.Save();
		}
	}

	void OnDestroy()
	{
		// Both events are static, so unhooking keeps them from calling into a destroyed Bootstrap.
		SceneManager.sceneLoaded -= OnSceneLoaded;
		AWSManager.OnDeviceRegistered -= OnDeviceRegistered;
	}

	// The device can get pushes: it listens to the topic of the player's language.
	void OnDeviceRegistered()
	{
		AWSManager.Instance.SubscribeToTopics(iLoc.Instance.CurLanguage);
	}

	T Create<T>() where T : Component
	{
		GameObject holder = new GameObject(typeof(T).Name);
		// worldPositionStays false puts the holder at its parent's origin, and being a child it
		// persists with this object.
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
		// A scene with any other name is left as it loaded.
		switch (scene.name)
		{
			case "UI":
				BuildUIScene();
				// The UI scene chains into Main, so one load of "UI" brings up both.
				TTSceneManager.instance.LoadMainScene();
				break;
			case "Main":
				BuildMainScene();
				break;
			case "Gameplay":
				BuildGameplayScene();
				break;
		}
	}

	// The UI root lives on through the scene loads that the loading screen makes.
	void BuildUIScene()
	{
		// When the UI scene loads again a root already exists; returning keeps a single root and
		// ScreenManager.
		if (ScreenManager.Instance != null)
		{
			return;
		}
		GameObject uiRoot = new GameObject("UI Root");
		DontDestroyOnLoad(uiRoot);
		uiRoot.AddComponent<UICamera>();
		ScreenManager screenManager = uiRoot.AddComponent<ScreenManager>();

		screenManager.InstantiateScreen(Screens.HUD);

		GameObject inputThief = new GameObject("InputThief");
		inputThief.transform.SetParent(uiRoot.transform, false);
		inputThief.AddComponent<InputThief>();

		screenManager.InitializeNewScreen(Screens.SCREEN_INTRO);
	}

	// The barn: its cameras and horses, and the foal.
	void BuildMainScene()
	{
		BarnHelpers barn = new GameObject("Barn").AddComponent<BarnHelpers>();
		barn.MainCamera.gameObject.AddComponent<TTRenderTextureHelper>();
		barn.FrontEndHorses = new GameObject[4];
		for (int i = 0; i < barn.FrontEndHorses.Length; i++)
		{
			barn.FrontEndHorses[i] = Instantiate(Resources.Load<GameObject>("Prefabs/FrontEndHorse"), barn.transform);
			barn.FrontEndHorses[i].name = "FrontEndHorse" + i;
		}
		new GameObject("Foal").AddComponent<FoalManager>();
	}

	const int LANE_COUNT = 6;
	const float LANE_WIDTH = 2f;
	const float SPRINT_RACE_LENGTH = 1000f;
	const float FULL_RACE_LENGTH = 1600f;

	// The race track: six lanes from the gate to the finish line (further away in a full race), the horses, the
	// cameras, the weather, and the flow with its four states.
	void BuildGameplayScene()
	{
		Mission mission = UserDataManager.Instance._activeMission;
		// Only FULL gets 1600; every other length gets the sprint's 1000.
		float raceLength = mission.length == RaceType.RaceLength.FULL ? FULL_RACE_LENGTH : SPRINT_RACE_LENGTH;

		LaneManager lanes = new GameObject("Lanes").AddComponent<LaneManager>();
		lanes.LaneDataList = new LaneData[LANE_COUNT];
		for (int i = 0; i < LANE_COUNT; i++)
		{
			Transform gate = new GameObject("Gate" + (i + 1)).transform;
			gate.SetParent(lanes.transform, false);
			// Lanes stand side by side on z, with gates at 0, 2, 4, 6, 8 and 10, all at x 0, so
			// the race runs along x.
			gate.position = new Vector3(0f, 0f, i * LANE_WIDTH);
			lanes.LaneDataList[i] = new LaneData();
			lanes.LaneDataList[i].LaneTransforms = new Transform[] { gate };
		}
		// On the gates' x axis: 1000 units from them in a sprint, 1600 in a full race.
		new GameObject("FinishLine").AddComponent<FinishLine>().transform.position = new Vector3(raceLength, 0f, 0f);
		new GameObject("HorseManager").AddComponent<HorseManager>();

		new GameObject("InGameCameraManager").AddComponent<InGameCameraManager>();
		new GameObject("GameplayCamera").AddComponent<GameplayCameraManager>();
		IntroCameraManager introCameras = new GameObject("IntroCameras").AddComponent<IntroCameraManager>();
		introCameras.IntroCameras = CreateIntroCameras(introCameras.transform, "IntroCamera", new Vector3(-20f, 5f, -15f));
		// Centred on the course: in a full race the two major cameras start at (800, 30, -40) and
		// (840, 30, -40).
		introCameras.MajorRaceIntroCameras = CreateIntroCameras(introCameras.transform, "MajorIntroCamera", new Vector3(raceLength * 0.5f, 30f, -40f));
		new GameObject("Environment").AddComponent<EnvironmentEffectsManager>();

		GameObject flow = new GameObject("InGameFlow");
		flow.AddComponent<IntroState>();
		flow.AddComponent<CountdownState>();
		flow.AddComponent<PhotoFinishState>();
		flow.AddComponent<PostRaceState>();
		// Added last, so its Awake runs once all four states are on the object.
		flow.AddComponent<InGameFlowManager>();
	}

	static CameraMover[] CreateIntroCameras(Transform parent, string cameraName, Vector3 start)
	{
		// Two cameras per set, the second 40 units further along x than the first; their names end
		// in 1 and 2.
		CameraMover[] movers = new CameraMover[2];
		for (int i = 0; i < movers.Length; i++)
		{
			GameObject cam = new GameObject(cameraName + (i + 1));
			cam.transform.SetParent(parent, false);
			cam.transform.position = start + new Vector3(i * 40f, 0f, 0f);
			cam.AddComponent<Camera>();
			movers[i] = cam.AddComponent<CameraMover>();
		}
		return movers;
	}
}
