/*
 * Switches the camera to this object's CameraTarget, either through the camera's own animated
 * transition or by applying the target at once, and switches it back the same two ways.
 */
using UnityEngine;

[RequireComponent(typeof(CameraTarget))]
public class FixedCamera : MonoBehaviour
{
	public void Activate(bool _fade)
	{
		if (_fade)
		{
			CameraControl.instance.SetTarget(gameObject);
		}
		else
		{
			// The RequireComponent attribute makes sure this lookup finds a CameraTarget.
			CameraTarget camTarget = gameObject.GetComponent<CameraTarget>();
			CameraControl.ApplyTarget(camTarget);
		}
	}

	public void Deactivate(bool _fade)
	{
		if (_fade)
		{
			CameraControl.instance.Overview();
		}
		else
		{
			CameraControl.ApplyTarget(CameraControl.instance.moveTarget);
		}
	}
}
