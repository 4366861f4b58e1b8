using UnityEngine;

// Runs one horse along its lane: its physics come from the horse's Speed, Acceleration, Stamina and Finish.
public class HorseController : MonoBehaviour
{
	public bool IS_USER_HORSE;
	public int laneNumber;
	public GameObject nose;
	public Horse horse;

	public float _physics_top_speed;
	public float _physics_accel;
	public float _physics_speed_decay;
	public float _physics_whip_drop;
	public float _physics_whip_additive;
	public float _physics_cur_speed;
	public float _physics_cur_finish;
	public float _physics_whip_boost;

	public bool isLeaning;

	Vector3[] _path;
	float _pathLength;
	float _distance;
	float _runTime;
	bool _isRunning;
	SlingshotAI _ai;

	void Awake()
	{
		_ai = GetComponent<SlingshotAI>();
	}

	// Speed sets the top speed, Acceleration how fast it is reached, Stamina how much it fades, Finish the whip.
	public void SetHorse(Horse h, bool isUser, int lane)
	{
		horse = h;
		IS_USER_HORSE = isUser;
		laneNumber = lane;
		_physics_top_speed = TTUtils.MapRange(h.attr1, Tunables.ATTR1_MIN, Tunables.ATTR1_MAX, Tunables.HORSE_PHYSICS_MIN_TOPSPEED, Tunables.HORSE_PHYSICS_MAX_TOPSPEED);
		_physics_accel = TTUtils.MapRange(h.attr2, Tunables.ATTR2_MIN, Tunables.ATTR2_MAX, Tunables.HORSE_PHYSICS_MIN_ACCEL, Tunables.HORSE_PHYSICS_MAX_ACCEL);
		_physics_speed_decay = TTUtils.MapRange(h.attr3, Tunables.ATTR3_MIN, Tunables.ATTR3_MAX, Tunables.HORSE_PHYSICS_MAX_SPEED_DECAY, Tunables.HORSE_PHYSICS_MIN_SPEED_DECAY);
		_physics_whip_drop = TTUtils.MapRange(h.attr4, Tunables.ATTR4_MIN, Tunables.ATTR4_MAX, Tunables.HORSE_PHYSICS_MAX_WHIP_DROP, Tunables.HORSE_PHYSICS_MIN_WHIP_DROP);
		_physics_whip_additive = TTUtils.MapRange(h.attr4, Tunables.ATTR4_MIN, Tunables.ATTR4_MAX, Tunables.HORSE_PHYSICS_MIN_WHIP_ADDITIVE, Tunables.HORSE_PHYSICS_MAX_WHIP_ADDITIVE);
		_physics_cur_speed = 0f;
		_physics_cur_finish = 1f;
		_physics_whip_boost = 0f;

		// The lane's waypoints, then the finish line straight ahead of the last one.
		Transform[] points = LaneManager.Instance.GetLaneTransformsFromLaneNumber(lane);
		_path = new Vector3[points.Length + 1];
		for (int i = 0; i < points.Length; i++)
		{
			_path[i] = points[i].position;
		}
		Vector3 last = _path[points.Length - 1];
		_path[points.Length] = new Vector3(FinishLine.Instance.transform.position.x, last.y, last.z);
		_pathLength = 0f;
		for (int i = 1; i < _path.Length; i++)
		{
			_pathLength += Vector3.Distance(_path[i - 1], _path[i]);
		}
		_distance = 0f;
		transform.position = _path[0];
	}

	// The start result gives the horse a running start: a share of its top speed at the gate.
	public void StartRunning(float startSpeedShare)
	{
		_physics_cur_speed = _physics_top_speed * startSpeedShare;
		_isRunning = true;
		if (_ai != null)
		{
			_ai.Activate();
		}
	}

	public void StopRunning()
	{
		_isRunning = false;
		if (_ai != null)
		{
			_ai.Deactivate();
		}
	}

	void Update()
	{
		if (!_isRunning || _pathLength <= 0f)
		{
			return;
		}
		_runTime += Time.deltaTime;

		// The slingshot AI steers a CPU horse's speed once it has a target; otherwise the horse accelerates to its cap.
		if (_ai == null || _ai._targetSpeed <= 0f)
		{
			float cap = _physics_top_speed * (1f + _physics_whip_boost - _physics_speed_decay * _runTime);
			float step = _physics_accel * _physics_top_speed * Time.deltaTime;
			_physics_cur_speed = Mathf.Clamp(cap, _physics_cur_speed - step, _physics_cur_speed + step);
		}

		_distance += _physics_cur_speed * Time.deltaTime;
		transform.position = GetPointAtDistance(_distance);
	}

	Vector3 GetPointAtDistance(float dist)
	{
		for (int i = 1; i < _path.Length; i++)
		{
			float seg = Vector3.Distance(_path[i - 1], _path[i]);
			if (dist <= seg || i == _path.Length - 1)
			{
				return _path[i - 1] + (_path[i] - _path[i - 1]).normalized * dist;
			}
			dist -= seg;
		}
		return _path[0];
	}

	// Share of the race covered; 1 at the finish line.
	public float GetRaceProgress()
	{
		if (_pathLength <= 0f)
		{
			return 0f;
		}
		return _distance / _pathLength;
	}

	// Seconds still to run to the line at the current speed.
	public float GetTimeToFinish()
	{
		float left = Mathf.Max(0f, _pathLength - _distance);
		return left / Mathf.Max(_physics_cur_speed, 1f);
	}

	public float GetDistancePastFinish()
	{
		return _distance - _pathLength;
	}

	// A whip of power 0.3 to 1.2 raises the speed cap while the finish reserve lasts.
	public void UserHorseWhip(float power)
	{
		if (_physics_cur_finish <= 0f)
		{
			return;
		}
		_physics_whip_boost += _physics_whip_additive * power;
		_physics_cur_finish -= _physics_whip_drop;
	}

	public void SetHorseLeaning(bool isTurnStart, bool isFinalTurn)
	{
		isLeaning = isTurnStart;
	}
}
