using UnityEngine;

// Plays a horse model's idle and trot animations.
public class HorseAnimationHelper : MonoBehaviour
{
	private Animation _animation;

	void Awake()
	{
		_animation = GetComponent<Animation>();
	}

	public void GoToIdle()
	{
		_animation.CrossFade("Idle_01", 0.2f);
	}

	public void GoToTrot()
	{
		_animation.CrossFade("Trot", 0.2f);
	}

	// stands still in its idle pose (the magazine cover)
	public void GoToFrozenIdle()
	{
		_animation.CrossFade("Idle_01", 0f);
		_animation.enabled = false;
	}
}
