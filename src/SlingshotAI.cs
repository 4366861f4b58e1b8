/*
 * Keeps an AI horse's speed tied to the user's horse during a race. Activate starts a coroutine
 * that, every 0.5 to 1.2 seconds, sets a target speed from the user's current speed and the gap in
 * race progress. Update then eases this horse's speed toward that target, capped at its top speed.
 * After Deactivate, Update stops at once, while the coroutine finishes its current pass and then
 * leaves its loop.
 */
using UnityEngine;
using System.Collections;

[ RequireComponent(typeof(HorseController)) ]
public class SlingshotAI : MonoBehaviour
{

	private HorseController _myHorseController;	// Assigned, this horse
	public  HorseController UserHorseController;	// Assigned, user horse
	
	private bool _isEnabled;
	
	/// <summary>
	/// Starts at 0, and Update ignores any value of 0 or less, so speed is untouched until the
	/// first check completes.
	/// </summary>
	public  float _targetSpeed;

	private bool DisplayLog = false;
	
	
	
	void Awake()
	{
		Deactivate();
	}
	
	
	
	void Start()
	{
		_myHorseController = gameObject.GetComponent<HorseController>();
	}
	
	
	
	void Update()
	{
		if (_isEnabled &&
			_targetSpeed > 0.0f)
		{
			float speed = Mathf.Clamp(_targetSpeed,
										0.0f,
										_myHorseController._physics_top_speed);
			
			// Each frame closes deltaTime × 0.5 of the remaining gap. At 60 fps that is about 0.8%
			// of the gap per frame.
			_myHorseController._physics_cur_speed = Mathf.Lerp(	_myHorseController._physics_cur_speed,
																	speed,
																	Time.deltaTime * 0.5f);
		}
	}
	
	IEnumerator SpeedCheck()
	{
		while (_isEnabled)
		{
			yield return new WaitForSeconds(Random.Range(0.5f, 1.2f));
			
			if (DisplayLog) Logger.Debug("RaceProgress: " + (_myHorseController.GetRaceProgress() * 100.0f)
										+ " (user at " + (UserHorseController.GetRaceProgress() * 100.0f) + ")");
			
			// If this horse is ahead, the target is 90% of the user's speed; if behind, 110%. At
			// equal progress it is a random 92–99% or 101–109%, depending on which horse is
			// faster. Example: user at 10 with this horse ahead gives a target of 9.
			float targetSpeed = UserHorseController._physics_cur_speed;
			
			if (_myHorseController.GetRaceProgress() > UserHorseController.GetRaceProgress())
			{
				//Slow Down...
				targetSpeed *= 0.900f;
				
				if (DisplayLog) Logger.Info("Slowing Down to " + targetSpeed, "cyan");
			}
			
			else if (_myHorseController.GetRaceProgress() < UserHorseController.GetRaceProgress())
			{
				//Speed Up...
				targetSpeed *= 1.100f;

				if (DisplayLog) Logger.Info("Speeding up to " + targetSpeed, "cyan");
			}
			
			else // Same progress
			{
				//Same Place...
				if (_myHorseController._physics_cur_speed >
					UserHorseController._physics_cur_speed)
				{
					targetSpeed *= Random.Range(0.920f, 0.990f);
				}
				else
				{
					targetSpeed *= Random.Range(1.010f, 1.090f);
				}
			}
			
			_targetSpeed = targetSpeed;
		}
	}
	
	public void Activate()
	{
		_isEnabled = true;
		// Each call starts another coroutine, so two calls without a Deactivate between them run
		// two loops writing the same target.
		StartCoroutine(SpeedCheck());
	}
	
	public void Deactivate()
	{
		_isEnabled = false;
	}
}
