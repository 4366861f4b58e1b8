/*
 * Drives a horse-selection screen built from ten fixed buttons, one per tier from 1 to 10, and a
 * panel of stats. Awake fills the button list and sets up each button from UserHorseManager by
 * tier. It then clears the panel, dims every button and subscribes to the buttons' static OnSelect
 * event and the centerer's onCenter event, and OnDestroy removes both subscriptions.
 * _lastComponent is shared state: InitializeButtons picks a starting button, InitialCenter presses
 * and centers on it shortly after, and every selection or scroll centering updates it. A selection
 * dims all buttons, brightens the chosen one, fills the stats labels and points the barn view at
 * that horse's tier.
 */
using UnityEngine;


using System.Collections.Generic;

public class HorseSelectScreenScript : MonoBehaviour

{

    public UILabel TitleLabel;

    public AnimatedLineExpand LineDivider;

    public UILabel StartsLabel;

    public UILabel FirstsLabel;

    public UILabel SecondsLabel;

    public UILabel ThirdsLabel;

    public UILabel TotalEarningsLabel;

    public UILabel FastestSprintLabel;

    public UILabel FastestFullLabel;

    public UILabel HorseValueLabel;



	[Header("Scrollview")]

	public Transform ScrollViewParent;


	public HorseSelectButtonComponent Horse1;

	public HorseSelectButtonComponent Horse2;

	public HorseSelectButtonComponent Horse3;

	public HorseSelectButtonComponent Horse4;

	public HorseSelectButtonComponent Horse5;

	public HorseSelectButtonComponent Horse6;

	public HorseSelectButtonComponent Horse7;

	public HorseSelectButtonComponent Horse8;

	public HorseSelectButtonComponent Horse9;

	public HorseSelectButtonComponent Horse10;

	public UICenterOnChild Centerer;

	/// <summary>
	/// Buttons in tier order, with index 0 holding Horse1 (tier 1); used to dim every button before
	/// one is highlighted.
	/// </summary>
	List<HorseSelectButtonComponent> _horseButtons;

	/// <summary>
	/// Button treated as current; the center callback reads it to avoid pressing the centered
	/// button again, and InitialCenter uses it for the first selection.
	/// </summary>
	HorseSelectButtonComponent _lastComponent;

	void Awake()

	{

		_horseButtons = new List<HorseSelectButtonComponent>();

		_horseButtons.Add(Horse1);

		_horseButtons.Add(Horse2);

		_horseButtons.Add(Horse3);

		_horseButtons.Add(Horse4);

		_horseButtons.Add(Horse5);

		_horseButtons.Add(Horse6);

        _horseButtons.Add(Horse7);

        _horseButtons.Add(Horse8);

        _horseButtons.Add(Horse9);

        _horseButtons.Add(Horse10);

		// Must run before the Invoke below, because InitialCenter reads the _lastComponent chosen
		// here.
		InitializeButtons();



        // Null clears every stats label and skips the barn camera call.
        UpdateUIForHorse(null);

		foreach(HorseSelectButtonComponent component in _horseButtons)

		{

			component.SetAlphaLow();

		}



		// OnSelect is static, so the handler must be removed in OnDestroy or a destroyed screen
		// would keep receiving selections.
		HorseSelectButtonComponent.OnSelect += HorseSelectButtonComponent_OnSelect;

		Centerer.onCenter += HandleOnCenterCallback;

		// Centering waits 0.1 seconds; by then InitializeButtons has set _lastComponent, which
		// InitialCenter presses and centers on.
		Invoke("InitialCenter", 0.1f);

	}



	/// <summary>
	/// Called when scrolling settles on a child. Pressing the newly centered button keeps the
	/// selection in step with the scroll position. The comparison skips a press when the centered
	/// object is already the current button, and objects without a HorseSelectButtonComponent are
	/// ignored.
	/// </summary>
	void HandleOnCenterCallback (GameObject centeredObject)

	{

		if(_lastComponent.gameObject != centeredObject)

		{

			HorseSelectButtonComponent currentComponent = centeredObject.GetComponent<HorseSelectButtonComponent>();

			if(currentComponent != null)

			{

				_lastComponent = currentComponent;

				_lastComponent.OnPressed();

			}

		}	

	}



	void InitializeButtons()

	{

		// Default start is tier 1; InitButton may move it to a later tier.
		_lastComponent = Horse1;

		InitButton(Horse1, UserHorseManager.GetHorseByTier(1), 1);

		InitButton(Horse2, UserHorseManager.GetHorseByTier(2), 2);

		InitButton(Horse3, UserHorseManager.GetHorseByTier(3), 3);

		InitButton(Horse4, UserHorseManager.GetHorseByTier(4), 4);

		InitButton(Horse5, UserHorseManager.GetHorseByTier(5), 5);

		InitButton(Horse6, UserHorseManager.GetHorseByTier(6), 6);

		InitButton(Horse7, UserHorseManager.GetHorseByTier(7), 7);

        InitButton(Horse8, UserHorseManager.GetHorseByTier(8), 8);

        InitButton(Horse9, UserHorseManager.GetHorseByTier(9), 9);

        InitButton(Horse10, UserHorseManager.GetHorseByTier(10), 10);

	}



	/// <summary>
	/// Each button whose horse has an attr1 other than 100 overwrites _lastComponent, and the calls
	/// run in tier order, so the start becomes the highest tier that passes the test. For example,
	/// if tiers 1 to 3 pass and tiers 4 to 10 have an attr1 of 100, tier 3 is chosen; if none pass,
	/// tier 1 stays.
	/// </summary>
	void InitButton(HorseSelectButtonComponent inComp, Horse h, int tier)

	{

		inComp.Init(h, tier);

		if(h.attr1 != 100)

		{

			_lastComponent = inComp;

		}

	}



	void InitialCenter()

	{

		_lastComponent.OnPressed();

		Centerer.CenterOn(_lastComponent.transform);

	}



	/// <summary>
	/// Handler for the static OnSelect event: only the chosen button ends up bright, because all
	/// buttons are dimmed first.
	/// </summary>
	void HorseSelectButtonComponent_OnSelect (HorseSelectButtonComponent component, Horse horse)

	{

		foreach(HorseSelectButtonComponent c in _horseButtons)

		{

			c.SetAlphaLow();

		}

		component.SetAlphaHigh();

		UpdateUIForHorse(horse);

		// Recorded so HandleOnCenterCallback does not press this button again when the scroll view
		// centers on it.
		_lastComponent = component;

	}



	void OnDestroy()

	{

		HorseSelectButtonComponent.OnSelect -= HorseSelectButtonComponent_OnSelect;

		Centerer.onCenter -= HandleOnCenterCallback;

	}



	void UpdateUIForHorse(Horse h)

	{

		// A horse with no starts shows an empty panel, the same as null, but still gets the barn
		// camera move below.
		if(h != null && h.stats.starts > 0)

		{

			int index = RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("major", h.tier);

			string majorRegion = string.Empty;

			// The title is only filled when the race type index is above 2, and the key uses index
			// - 1, so index 3 reads the key built with 2 after "major".
			if(index > 2)

			{

				string locKey = "t" + RegionDataManager.Instance.CUR_VIEWING_REGION + "major" + (index - 1) + "_name";

				majorRegion = iLoc.T(locKey).ToUpper() + " " + iLoc.T("CHAMPION").ToUpper();

			}

			TitleLabel.text = majorRegion;



			StartsLabel.text = "Starts: " + h.stats.starts;

			FirstsLabel.text = "1st: " + h.stats.firsts;

			SecondsLabel.text = "2nd: " + h.stats.seconds;

			ThirdsLabel.text = "3rd: " + h.stats.thirds;

			// C0 formats as currency with no decimal places, using the current culture.
			TotalEarningsLabel.text = "Total Winnings: " + h.stats.totalEarnings.ToString("C0");

            HorseValueLabel.text = "Overall Value: " + h.GetHorseValue().ToString("C0");

			// Times of 900 or more show TBD instead of a number; F uses the culture's default
			// number of decimals.
			if(h.stats.fastestSprint < 900)

			{

				FastestSprintLabel.text = "Fastest Sprint: " + h.stats.fastestSprint.ToString("F");

			}

			else

			{

				FastestSprintLabel.text = "Fastest Sprint: TBD";

			}



			if(h.stats.fastestFull < 900)

			{

				FastestFullLabel.text = "Fastest Full Race: " + h.stats.fastestFull.ToString("F");

			}

			else

			{

				FastestFullLabel.text = "Fastest Full Race: TBD";

			}

		}

		else

		{

			TitleLabel.text = string.Empty;



			StartsLabel.text = string.Empty;

			FirstsLabel.text = string.Empty;

			SecondsLabel.text = string.Empty;

			ThirdsLabel.text = string.Empty;

			TotalEarningsLabel.text = string.Empty;

			FastestSprintLabel.text = string.Empty;

			FastestFullLabel.text = string.Empty;

			HorseValueLabel.text = string.Empty;

		}

		// Runs for any non-null horse, even one with no starts.
		if(h != null)

		{

			BarnHelpers.Instance.LookAtHorseOfTier(h.tier, false);

		}

	}

}
