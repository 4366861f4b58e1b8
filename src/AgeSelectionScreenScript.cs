using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// derivative of the special color screen with different rules
/// </summary>
public class AgeSelectionScreenScript : MonoBehaviour
{
	#region Variables
	public UIGrid ScrollGrid;
	public UILabel templateThirteen;

	public GameObject ContinueButton;
	public UICenterOnChild Centerer;
	#endregion

	#region Unity Methods
	// Use this for initialization
	void Start()
	{
		// set up our potential values, then center over the default one
		for (int i = 14; i < 100; i++)
		{
			// Cells for ages 14 through 99 are cloned from the template label, and each clone is
			// parented under the grid.
			GameObject newCell = UnityEngine.Object.Instantiate(templateThirteen.gameObject);
			// The cell's name must stay the bare number: InitialCenter looks up "21" by name and
			// OnContinueClicked parses the name back into the age.
			newCell.name = i.ToString();
			newCell.transform.parent = ScrollGrid.transform;
			// Reset position and scale after reparenting so every clone starts out identical and
			// only Reposition decides where it sits.
			newCell.transform.localPosition = Vector3.zero;
			newCell.transform.localScale = Vector3.one;

			UILabel cellLabel = newCell.GetComponent<UILabel>();
			cellLabel.text = i.ToString();
		}

		// now that we've set up our values, do the reposition trick
		ScrollGrid.Reposition();

		// schedule our nudge down the lane
		Invoke("InitialCenter", 0.1f);
	}

	/// <summary>
	/// Runs 0.1 seconds after Start, once the grid has repositioned. GameObject.Find searches the
	/// whole scene and takes the first active object named "21".
	/// </summary>
	private void InitialCenter()
	{
		// select the value we want to center on by default
		GameObject searchTarget = GameObject.Find("21");

		// if I'm being unlucky and can't find it for some reason, I don't want to do anything dumb
		if (searchTarget != null)
		{
			Centerer.CenterOn(searchTarget.transform);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
	#endregion

	#region Button Methods
	public void OnContinueClicked()
	{
		GameObject foundCell = Centerer.centeredObject;

		// The age stays 21 only when nothing is centered. A name that fails to parse changes
		// cellNumber through the TryParse out parameter.
		const float DEFAULT_AGE = 21;
		float cellNumber = DEFAULT_AGE;

		if (foundCell != null)
		{
			Logger.Debug("Centeredobject is " + foundCell);

			bool parsedResult = float.TryParse(foundCell.name, out cellNumber);
			if (parsedResult)
			{
				Logger.Debug("User picked age of " + cellNumber.ToString("N0"));
			}
		}

		// The float-to-int cast truncates, but cell names are whole numbers, so no age is lost.
		UserDataManager.Instance.userData.age = (int)cellNumber;

		UIUtils.PunchScale(ContinueButton, Vector3.zero, 0.3f, null);
		// The half-second delay lets the 0.3 second punch-scale play before the screen changes.
		Invoke("ExitScreen", 0.5f); // Invoke for the delay
		AudioManager.instance.PlayButtonSound();
	}
	
	void ExitScreen()
	{
		// This runs after OnContinueClicked has stored the age, so the registration data below
		// sees the chosen age.
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSEAPPEARANCE, ScreenTweens.TWEEN_LEFT);
        // Send Request to Apsalar for New Registration events
        ReportApsalarRegistration();
    }

	public void OnTosClicked()
	{
		// The popup calls OpenTOS on this object by method name, so renaming OpenTOS breaks the
		// button.
		PopupButton confirm = new PopupButton(LocalizationKey.YES, gameObject, "OpenTOS");

		ScreenManager.Instance.CreateMiniPopup(iLoc.T(LocalizationKey.POPUP_EXIT_TO_TOS), confirm);
	}

	public void OpenTOS()
	{
		Application.OpenURL("http://terms.example/tos");
	}

	public void OnPrivacyClicked()
	{
		PopupButton confirm = new PopupButton(LocalizationKey.YES, gameObject, "OpenPrivacy");

		ScreenManager.Instance.CreateMiniPopup(iLoc.T(LocalizationKey.POPUP_EXIT_TO_PRIVACY), confirm);
	}

	public void OpenPrivacy()
	{
		Application.OpenURL("http://terms.example/privacy");
	}
    #endregion


    #region Apsalar
    /// <summary>
    /// To report new registrations to Apsalar
    /// </summary>
    private void ReportApsalarRegistration()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        User user = UserDataManager.Instance.userData;
        // uid is the Facebook id when there is one, otherwise the Cognito id, and "rt" records
        // which of the two was used.
        if (!string.IsNullOrEmpty(user.facebookId))
        {
            data.Add("uid", user.facebookId);
            data.Add("rt", "FB");
        }
        else
        {
            data.Add("uid", AWSManager.Instance.GetCognitoId());
            data.Add("rt", "Ingame");
        }
        if (!string.IsNullOrEmpty(user.gender))
        {
            data.Add("g", user.gender);
        }
        if (!string.IsNullOrEmpty(user.email))
        {
            data.Add("em", user.email);
        }
        data.Add("age", user.age);
        data.Add("sem", string.Empty);
        data.Add("lat", string.Empty);
        data.Add("lon", string.Empty);
    }
    #endregion
}
