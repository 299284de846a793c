/*
 * Retargets the camera onto this game object when a click is delivered to it.
 */
using UnityEngine;

public class ClickBehaviorZoomTo : MonoBehaviour
{
	public void OnUserClick()
	{
		print("clicked on object with click behavior zoom to");

		CameraControl.SetTargetGameObject(gameObject);

	}
}
