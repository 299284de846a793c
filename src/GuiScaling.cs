using UnityEngine;

/// <summary>
/// The GUI is laid out for one design height and scaled to the screen: scaled units = screen
/// pixels / factor, with y pointing down as GUI coordinates do.
/// </summary>
public static class GuiScaling
{
	public delegate void ResolutionChange();
	public static event ResolutionChange OnChangeResolution;

	private const float designHeight = 768f;

	private static int lastWidth = 0;
	private static int lastHeight = 0;

	public static float realWidth { get { return Screen.width; } }
	public static float realHeight { get { return Screen.height; } }
	public static float factor { get { return realHeight / designHeight; } }
	public static float scaledWidth { get { return realWidth / factor; } }
	public static float scaledHeight { get { return realHeight / factor; } }

	public static void SetScaling()
	{
		SetScaling(true);
	}

	// Called from OnGUI, so a changed screen size is noticed on the next drawn frame.
	public static void SetScaling(bool _scaled)
	{
		if (Screen.width != lastWidth || Screen.height != lastHeight)
		{
			bool changed = lastWidth != 0;
			lastWidth = Screen.width;
			lastHeight = Screen.height;
			if (changed && OnChangeResolution != null)
			{
				OnChangeResolution();
			}
		}

		GUI.matrix = _scaled ? Matrix4x4.Scale(new Vector3(factor, factor, 1f)) : Matrix4x4.identity;
	}

	// _finger in screen pixels with y up, _rect in scaled GUI units with y down
	public static bool IsFingerInScaledRect(Vector2 _finger, Rect _rect)
	{
		return _rect.Contains(new Vector2(_finger.x / factor, (realHeight - _finger.y) / factor));
	}
}
