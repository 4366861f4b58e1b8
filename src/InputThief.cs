using UnityEngine;

// A full-screen blocker that takes every tap while the game waits, with an optional message.
public class InputThief : MonoBehaviour
{
	public static InputThief Instance;

	public UILabel MessageLabel;

	void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}

	public void Activate(LocalizedString message)
	{
		CancelInvoke("Deactivate");
		MessageLabel.text = message;
		MessageLabel.gameObject.SetActive(true);
		gameObject.SetActive(true);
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
		gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		CancelInvoke("Deactivate");
		gameObject.SetActive(false);
	}
}
