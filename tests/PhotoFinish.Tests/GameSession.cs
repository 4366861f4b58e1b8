using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Starts the game as the Player does, with its own data folder, and plays it by name.
public sealed class GameSession : IDisposable
{
	public readonly string DataPath;

	public GameSession()
	{
		// Each session gets a new folder so saves never carry between tests. "N" gives 32 hex
		// digits without dashes.
		DataPath = Path.Combine(Path.GetTempPath(), "photofinish-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Boot();
	}

	public void Boot()
	{
		// The path is set before the Bootstrap is created, so the booted game reads and writes
		// this folder.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
		Engine.Reset();
		new GameObject("Bootstrap").AddComponent<Bootstrap>();
		// One second of frames lets the Bootstrap finish starting before a test acts.
		Engine.Run(1f);
	}

	// A restart of the app: every object goes, the saved data stays.
	public void Restart()
	{
		Boot();
	}

	// The save of a player who has been through the first steps, with the given records beside the user's.
	public const string ReturningUser = "\"user\":{\"age\":30,\"isNewUser\":false,\"ftuePhaseIndex\":3,\"cash\":1500,\"premium\":25,\"energy\":7,\"nickName\":\"Rider\",\"firstTimeEnergyGrant\":true}";

	public void StartWithSave(string records = "")
	{
		// The records are placed after the user record, so each must begin with a comma. The empty
		// default leaves the user record alone.
		File.WriteAllText(Path.Combine(DataPath, "save.json"), "{" + ReturningUser + records + "}");
		Restart();
		PlayerPrefs.SetInt(PlayerPrefKeys.HasLearnedAboutOnlineStakes, 1);
	}

	public void OpenMainMenu(string records = "")
	{
		StartWithSave(records);
		Send("IntroScreen", "OnGuestLogin");
		// The boot prompt: the store's interstitial bundle.
		Send("IAPScreen", "OnExitScreen");
	}

	public void OpenMap(string records = "")
	{
		OpenMainMenu(records);
		Send("MainMenuScreen", "OnPlayButtonClicked");
		Wait(1f);
	}

	// An active object by name, or by its path of names ("Parent/Child").
	public GameObject Find(string name)
	{
		GameObject found = GameObject.Find(name);
		Assert.True(found != null, "no active object named " + name);
		return found;
	}

	public bool IsShown(string name)
	{
		return GameObject.Find(name) != null;
	}

	public void Send(string objectName, string method, GameObject argument = null)
	{
		Find(objectName).SendMessage(method, argument);
		// Every message is followed by 1.5 seconds of frames, so screen changes finish before the
		// next step.
		Engine.Run(1.5f);
	}

	public void Tap(string objectName)
	{
		// DontRequireReceiver lets a tap on an object without OnClick pass without error.
		Find(objectName).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Run(1f);
	}

	public void Wait(float seconds)
	{
		Engine.Run(seconds);
	}

	// Whether some active label shows that text.
	public bool Shows(string text)
	{
		return Engine.AllObjects.Any(go => go.activeInHierarchy && go.GetComponents<UILabel>().Any(label => label.text == text));
	}

	public string Label(string objectName)
	{
		return Find(objectName).GetComponent<UILabel>().text;
	}

	public User User
	{
		get { return UserDataManager.Instance.userData; }
	}

	public void Dispose()
	{
		// The objects go first, then the folder with its save.
		Engine.Reset();
		Directory.Delete(DataPath, true);
	}
}
