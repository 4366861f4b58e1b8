using System.Collections.Generic;
using UnityEngine;

// The finish line: while active it takes the horses' crossing order and times on the race clock.
public class FinishLine : MonoBehaviour
{
	public static FinishLine Instance;

	public delegate void FinishLineCrossedHandler(Horse winner);
	public static event FinishLineCrossedHandler OnFinishLineCrossed;

	bool _isActive;
	List<HorseController> _order = new List<HorseController>();
	List<float> _times = new List<float>();

	void Awake()
	{
		Instance = this;
	}

	public void Activate()
	{
		_isActive = true;
	}

	public void Deactivate()
	{
		_isActive = false;
	}

	public bool IsActive()
	{
		return _isActive;
	}

	void Update()
	{
		if (!_isActive || HorseManager.Instance == null || !HorseManager.Instance.IsRacing())
		{
			return;
		}
		foreach (HorseController hc in HorseManager.Instance.GetAllHorses())
		{
			if (hc.GetRaceProgress() >= 1f && !_order.Contains(hc))
			{
				// The time the nose was on the line, from how far past it the horse is now.
				float overshoot = hc.GetDistancePastFinish() / Mathf.Max(hc._physics_cur_speed, 1f);
				RecordCrossing(hc, HorseManager.Instance.GetRaceTime() - overshoot);
			}
		}
	}

	public void RecordCrossing(HorseController hc, float time)
	{
		_order.Add(hc);
		_times.Add(time);
		if (_order.Count == 1 && OnFinishLineCrossed != null)
		{
			OnFinishLineCrossed(hc.horse);
		}
		if (hc.IS_USER_HORSE)
		{
			HorseManager.Instance.OnUserHorseFinished();
		}
	}

	public bool HasCrossed(HorseController hc)
	{
		return _order.Contains(hc);
	}

	public float GetTime(HorseController hc)
	{
		return _times[_order.IndexOf(hc)];
	}
}
