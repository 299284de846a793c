using UnityEngine;

/// <summary>
/// One holder of the input focus at a time. Taps, drags and buttons ask for it first and act only in
/// their OnGetFocus, so a touch is handled by one part of the game.
/// </summary>
public static class FocusManager
{
	private static GameObject holder = null;
	private static FocusPriority priority = FocusPriority.System;

	// Granted when nobody holds the focus (a destroyed holder holds nothing) or the request
	// outranks the holder; the new holder then gets OnGetFocus.
	public static bool RequestFocus(GameObject _obj, FocusPriority _priority)
	{
		if (holder != null && _priority <= priority)
		{
			return false;
		}

		holder = _obj;
		priority = _priority;
		_obj.SendMessage("OnGetFocus", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static FocusPriority GetFocusPriority()
	{
		return priority;
	}

	// null frees the focus whoever holds it.
	public static void ReleaseFocus(GameObject _obj)
	{
		if (_obj == null || _obj == holder)
		{
			ReleaseFocus();
		}
	}

	public static void ReleaseFocus()
	{
		holder = null;
		priority = FocusPriority.System;
	}
}
