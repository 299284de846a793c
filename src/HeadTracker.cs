/*
 * Moves this transform from the latest head tracking event, so the view follows the viewer's head.
 */
using UnityEngine;

public class HeadTracker : MonoBehaviour
{
	/// <summary>
	/// Set nowhere else in this class.
	/// </summary>
	private Vector2 trackingEmulation;

	public GameObject lookat;
	private Transform lookatTrans;

	public Vector2 scalingStd = new Vector2(1.0f, 1.0f);
	public Vector2 scalingGarden = new Vector2(1.0f, 1.0f);

	public bool emulateInEditor = true;

	private void Start()
	{
		lookatTrans = lookat.transform;
	}

	private void Update()
	{
		// A frame with no receiver, no event yet, or a lost track leaves the last position as it
		// was.
		if ( HeadTrackingReceiver.isAvailable && HeadTrackingReceiver.lastEvent != null)
		{
			if( HeadTrackingReceiver.lastEvent.isTracking )
			{
				SetPosition(HeadTrackingReceiver.lastEvent.x, HeadTrackingReceiver.lastEvent.y);
			}
		}
	}
	
	private void SetPosition(float _x, float _y)
	{
		// The look-at point moves a tenth as far as the head and in the opposite direction, so the
		// aim swings around the centre.
		lookatTrans.localPosition = new Vector3(-0.1f*_x, -0.1f*_y, lookatTrans.localPosition.z);
		if( Game.activeMinigame is MinigameGarden )
		{
			// The garden scene has its own scale factors and clears the roll after LookAt, so the
			// view stays level.
			transform.localPosition = new Vector3(_x*scalingGarden.x, _y*scalingGarden.y, 0);
			transform.LookAt(lookatTrans);
			Vector3 rot = transform.localEulerAngles;
			transform.localEulerAngles = new Vector3(rot.x, rot.y, 0);
		}		
		else
		{
			transform.localPosition = new Vector3(_x*scalingStd.x, _y*scalingStd.y, 0);
			transform.LookAt(lookatTrans);
		}
	}
}
