/*
 * Orbits this object around a target at a fixed distance of 10 units, driven by touch drags. Start
 * seeds yaw and pitch from the current rotation, and LateUpdate adds each frame's drag to them
 * before placing the object again on the orbit.
 */
using UnityEngine;

public class TouchRotate : MonoBehaviour {

	public Transform target;
	private float x =0.0f;
	private float y = 0.0f;
	private float distance = 10.0F;
	private float xSpeed = 250.0f;
	private float ySpeed = 120.0f;

	/// <summary>
	/// Multiplier for horizontal drag: -1 while this object's up axis and the target's point
	/// opposite ways, so the yaw direction matches the screen drag.
	/// </summary>
	private int xsign = 1;

    void Start() {
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        var rotation = Quaternion.Euler (y, x, 0);
        var position = rotation * new Vector3 (0.0f, 0.0f, -distance) + target.position;

        transform.rotation = rotation;
        transform.position = position;
    }

	void LateUpdate() {
		Vector3 forward = transform.TransformDirection(Vector3.up);
		Vector3 targetForward = target.transform.TransformDirection(Vector3.up);
		if (Vector3.Dot(forward, targetForward) < 0)
		{
			xsign = -1;
		}
		else
		{
			xsign = 1;
		}

        foreach (Touch touch in Input.touches) {
			Logger.Debug(touch.phase.ToString());

			if (touch.phase == TouchPhase.Moved)
			{
				// A 10-pixel drag turns yaw by 10 × 250 × 0.02 = 50 degrees and pitch by 10 × 120
				// × 0.02 = 24 degrees; pitch is not clamped.
				x += xsign*touch.deltaPosition.x * xSpeed * 0.02f;
				y -= touch.deltaPosition.y * ySpeed * 0.02f;

            var rotation = Quaternion.Euler(y, x, 0);
            var position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
    }
    }
}
