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
		DataPath = Path.Combine(Path.GetTempPath(), "photofinish-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Boot();
	}

	public void Boot()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
		Engine.Reset();
		new GameObject("Bootstrap").AddComponent<Bootstrap>();
		Engine.Run(1f);
	}

	// A restart of the app: every object goes, the saved data stays.
	public void Restart()
	{
		Boot();
	}

	public GameObject Find(string name)
	{
		GameObject found = Engine.AllObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		Assert.True(found != null, "no active object named " + name);
		return found;
	}

	public bool IsShown(string name)
	{
		return Engine.AllObjects.Any(go => go.name == name && go.activeInHierarchy);
	}

	public void Send(string objectName, string method, GameObject argument = null)
	{
		Find(objectName).SendMessage(method, argument);
		Engine.Run(1f);
	}

	public void Tap(string objectName)
	{
		Find(objectName).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Run(1f);
	}

	public void Wait(float seconds)
	{
		Engine.Run(seconds);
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
		Engine.Reset();
		Directory.Delete(DataPath, true);
	}
}
