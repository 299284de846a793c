using UnityEngine;

/// <summary>
/// The standard buttons over a room: the map button, and the deco button that switches deco mode
/// where the room has decorations to place.
/// </summary>
public class HUD : MonoBehaviour
{
	public GUIStyle styleBtnMap;
	public Vector2 offsetBtnMap;					// from the top-left corner
	public GUIStyle styleBtnDeco;
	public Vector2 offsetBtnDeco;					// from the top-right corner

	private static HUD instance;

	private enum Buttons { btnNone, btnMap, btnDeco };
	private Buttons selectedButton = Buttons.btnNone;

	void Awake()
	{
		instance = this;
	}

	public static Rect GetRectMapButton()
	{
		return new Rect(instance.offsetBtnMap.x, instance.offsetBtnMap.y, instance.styleBtnMap.fixedWidth, instance.styleBtnMap.fixedHeight);
	}

	public static Rect GetRectBtnDeco()
	{
		return new Rect(GuiScaling.scaledWidth - instance.styleBtnDeco.fixedWidth - instance.offsetBtnDeco.x, instance.offsetBtnDeco.y, instance.styleBtnDeco.fixedWidth, instance.styleBtnDeco.fixedHeight);
	}

	void OnGUI()
	{
		IMinigame minigame = Game.GetMinigame();
		if (minigame == null || !minigame.StandardButtonsVisible() || Map.IsVisible() || Help.IsVisible())
		{
			return;
		}

		GUI.depth = (int)UIpos.Depth.hud;
		GuiScaling.SetScaling(true);

		if (GUI.Button(GetRectMapButton(), string.Empty, styleBtnMap))
		{
			selectedButton = Buttons.btnMap;
			FocusManager.RequestFocus(gameObject, FocusPriority.gameButton);
		}

		// In the disco the deco button waits for the song's end.
		bool decoButton = Items.GetNumDecoForRoom(UserDecoManager.GetRoom(minigame.id)) > 0 && (minigame.id != Minigames.MinigameDisco || MinigameDisco.decoButtonActive);
		if (decoButton && GUI.Button(GetRectBtnDeco(), string.Empty, styleBtnDeco))
		{
			selectedButton = Buttons.btnDeco;
			FocusManager.RequestFocus(gameObject, FocusPriority.gameButton);
		}

		GuiScaling.SetScaling(false);
	}

	public void OnGetFocus()
	{
		if (FocusManager.GetFocusPriority() != FocusPriority.gameButton)
		{
			return;
		}

		if (selectedButton == Buttons.btnMap)
		{
			Game.ShowMap(true);
		}
		else if (selectedButton == Buttons.btnDeco)
		{
			bool decoMode = !UserDecoManager.decoMode;
			Inventory.Show(true, decoMode ? Inventory.Mode.deco : Inventory.Mode.standard);
			UserDecoManager.SetDecoMode(decoMode);
		}

		Game.PlayButtonSound();
		FocusManager.ReleaseFocus(gameObject);
	}
}
