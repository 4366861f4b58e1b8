using UnityEngine;

// A full-screen blocker that takes every tap while the game waits, with an optional message.
public class InputThief : MonoBehaviour
{
	public static InputThief Instance;

	public GameObject Blocker;
	public UILabel MessageLabel;

	void Awake()
	{
		Instance = this;
		Blocker.SetActive(false);
	}

	public void Activate(LocalizedString message)
	{
		CancelInvoke("Deactivate");
		MessageLabel.text = message;
		MessageLabel.gameObject.SetActive(true);
		Blocker.SetActive(true);
	}

	// Gives up by itself after the timeout, when there is one.
	public void Activate(LocalizedString message, int timeoutSeconds)
	{
		Activate(message);
		if (timeoutSeconds > 0)
		{
			Invoke("Deactivate", timeoutSeconds);
		}
	}

	public void Activate(LocalizedString message, Direction direction)
	{
		Activate(message);
	}

	public void ActivateHidden()
	{
		CancelInvoke("Deactivate");
		MessageLabel.gameObject.SetActive(false);
		Blocker.SetActive(true);
	}

	public void Deactivate()
	{
		CancelInvoke("Deactivate");
		Blocker.SetActive(false);
	}
}
