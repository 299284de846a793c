using UnityEngine;

public class ClickRayCast : MonoBehaviour 
{
	/// <summary>
	/// Shared across instances so a press and its release are matched against the same object.
	/// </summary>
	private static GameObject downObject = null;
	private static RaycastHit hitInfo;

	//---------------------------------------------------------------------

	private void Awake()
	{
		DontDestroyOnLoad(transform.root);
	}

	//---------------------------------------------------------------------

	public void Update()
	{
		// Touch screens also simulate the mouse from the first touch, so a tap is handled once, as
		// a touch.
		if (Input.touches.Length == 0)
			HandleMouseInput();
		HandleTouchInput();
	}

	private void HandleMouseInput()
	{
		// A click counts only when press and release both land on the same root object.
		if (Input.GetMouseButtonDown(0)) // this is left-button-down on desktop and a click-down on iphone/ipad
		{
			downObject = GetObjectUnderPoint((int)Input.mousePosition.x, (int)Input.mousePosition.y);
		}
		else if (Input.GetMouseButtonUp(0)) // this is mouse/touch release
		{
			GameObject upObject = GetObjectUnderPoint((int)Input.mousePosition.x, (int)Input.mousePosition.y);
			if (upObject == downObject)
			{
				OnObjectActivated(upObject);
			}
		}
	}

	/// <summary>
	/// Only the first touch is considered; further fingers are ignored.
	/// </summary>
	private void HandleTouchInput()
	{
		if (Input.touches.Length == 0)
			return;

		Touch firstTouch = Input.touches[0];
		if (firstTouch.phase == TouchPhase.Began)
		{
			downObject = GetObjectUnderPoint((int)firstTouch.position.x, (int)firstTouch.position.y);
		}
		else if (firstTouch.phase == TouchPhase.Ended)
		{
			GameObject upObject = GetObjectUnderPoint((int)firstTouch.position.x, (int)firstTouch.position.y);
			if (upObject == downObject)
			{
				OnObjectActivated(upObject);
			}
		}
	}

	//---------------------------------------------------------------------

	// Call clicked on object and send "OnUserClick" event to clicked object - if there is no object, nothing happens
	void OnObjectActivated(GameObject _obj)
	{
		if (_obj == null)
			return;
		// DontRequireReceiver lets objects without an OnUserClick handler be tapped without an
		// error.
		_obj.SendMessage("OnUserClick", SendMessageOptions.DontRequireReceiver );  
	}  
	
	//---------------------------------------------------------------------

	public static GameObject GetObjectUnderPoint(int _x, int _y, int _layerMask)
	{
		
		// Rays are cast up to 100 units only, so objects farther away are never picked.
		Ray vRay = Camera.main.ScreenPointToRay(new Vector3(_x, _y, 0f));
		float distance = 100f;
		
		// hitInfo is static and overwritten on every cast, so GetHitInfo reflects the latest
		// query, including misses.
		bool wasHit = Physics.Raycast(vRay, out hitInfo, distance, _layerMask);
		
		// we hit something below screen
		if (wasHit)
		{
			// The parent of the collider's object is returned, so clickable colliders must sit
			// under a parent transform.
			GameObject objHit = hitInfo.collider.gameObject;
			if (objHit != null)
			{
				// get the parent game object of the thing we hit
				GameObject objRoot = objHit.transform.parent.gameObject;
				return objRoot;
			}
		}
		
		return null;	// didn't hit anything of use
	}

	public static GameObject GetObjectUnderPoint(int _x, int _y)
	{
        // Default mask selects only layer 8, so clickable colliders must be on that layer.
        return GetObjectUnderPoint(_x, _y, 1 << 8);
	}

	public static GameObject GetDownObject()
	{
		return downObject;
	}

	public static RaycastHit GetHitInfo()
	{
		return hitInfo;
	}
}
