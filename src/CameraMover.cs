/*
 * The first StartMoving records the start position, and every later run restarts from it;
 * OverrideXPos moves the camera and clears that record. Only a glide that runs to its end raises
 * the static OnCameraMoveComplete; StopAndKill just disables the object.
 */
using UnityEngine;
using DG.Tweening;

// An intro camera that glides by MoveOffset over MoveTime, then says it is done.
public class CameraMover : MonoBehaviour
{
	public delegate void CameraMoveCompleteHandler(CameraMover mover);
	public static CameraMoveCompleteHandler OnCameraMoveComplete;

	public Vector3 MoveOffset = new Vector3(20f, 0f, 0f);
	public float MoveTime = 4f;

	Vector3 _startPos;
	bool _hasStartPos;

	public void OverrideXPos(float x)
	{
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
		_hasStartPos = false;
	}

	public void StartMoving()
	{
		if (!_hasStartPos)
		{
			_startPos = transform.position;
			_hasStartPos = true;
		}
		// Kills a glide still running, so a restart never stacks two tweens on the transform.
		transform.DOKill();
		transform.position = _startPos;
		transform.DOMove(_startPos + MoveOffset, MoveTime).SetEase(Ease.Linear).OnComplete(OnMoveFinished);
	}

	void OnMoveFinished()
	{
		gameObject.SetActive(false);
		if (OnCameraMoveComplete != null)
		{
			OnCameraMoveComplete(this);
		}
	}

	public void StopAndKill()
	{
		transform.DOKill();
		gameObject.SetActive(false);
	}
}
