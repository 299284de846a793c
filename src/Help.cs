using UnityEngine;

/// <summary>
/// A help button beside the standard buttons shows the active minigame's help picture; a tap on the
/// picture closes it.
/// </summary>
public class Help : MonoBehaviour
{
	public GUIStyle styleButton;
	public Vector2 offsetButton;					// from the map button's right edge

	private static Help instance;
	private Texture2D texture;
	private bool visible = false;
	private GUIStyle stylePicture = new GUIStyle();

	void Awake()
	{
		instance = this;
	}

	public static void SetTexture(Texture2D _texture)
	{
		instance.texture = _texture;
	}

	public static void Show(bool _show)
	{
		instance.visible = _show;
	}

	public static bool IsVisible()
	{
		return instance.visible;
	}

	public static Rect GetButtonRect()
	{
		Rect map = HUD.GetRectMapButton();
		return new Rect(map.xMax + instance.offsetButton.x, map.y + instance.offsetButton.y, instance.styleButton.fixedWidth, instance.styleButton.fixedHeight);
	}

	void OnGUI()
	{
		IMinigame minigame = Game.GetMinigame();
		if (minigame == null || texture == null)
		{
			return;
		}

		GuiScaling.SetScaling(true);
		if (visible)
		{
			GUI.depth = (int)UIpos.Depth.overlay;
			stylePicture.normal.background = texture;
			if (GUI.Button(new Rect((GuiScaling.scaledWidth - texture.width) * 0.5f, (GuiScaling.scaledHeight - texture.height) * 0.5f, texture.width, texture.height), string.Empty, stylePicture))
			{
				FocusManager.RequestFocus(gameObject, FocusPriority.superHigh);
			}
		}
		else if (minigame.StandardButtonsVisible() && !Map.IsVisible())
		{
			GUI.depth = (int)UIpos.Depth.hud;
			if (GUI.Button(GetButtonRect(), string.Empty, styleButton))
			{
				FocusManager.RequestFocus(gameObject, FocusPriority.superHigh);
			}
		}
		GuiScaling.SetScaling(false);
	}

	// The help button opens the picture, a tap on the picture closes it.
	public void OnGetFocus()
	{
		if (FocusManager.GetFocusPriority() == FocusPriority.superHigh)
		{
			Show(!visible);
			Game.PlayButtonSound();
			FocusManager.ReleaseFocus(gameObject);
		}
	}
}
