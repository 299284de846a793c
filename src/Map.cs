/*
 * Shows the room chooser: a full-screen panel that UIpos slides in and out, with a centered grid
 * of buttons for each available room. A tap on a button records the room and asks for map focus;
 * OnGetFocus then hides the panel, plays the button sound and starts the room through
 * Game.SetMinigame. The available rooms are kept sorted and without duplicates, and are saved as
 * text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The room chooser: a screen with a button for each available room; a tap on one closes the map
/// and starts that room.
/// </summary>
public class Map : MonoBehaviour
{
	public static Map instance = null;

	public Texture2D background;
	public GUIStyle styleButton;
	public float buttonSpacing;
	public float speed = 3f;

	private List<Minigames> available = new List<Minigames>();
	private UIpos pos;
	private Minigames selected = Minigames.MinigameUndef;

	void Awake()
	{
		instance = this;
		pos = CreatePos(false);
	}

	void Update()
	{
		pos.Update();
	}

	// The map slides in from above the screen.
	private UIpos CreatePos(bool _on)
	{
		// The on-rect fills the screen and the off-rect lies one screen height above it. Both take
		// the scaled size at the moment they are built.
		return new UIpos(new Rect(0, 0, GuiScaling.scaledWidth, GuiScaling.scaledHeight), new Rect(0, -GuiScaling.scaledHeight, GuiScaling.scaledWidth, GuiScaling.scaledHeight), speed, _on);
	}

	public void Show(bool _show)
	{
		pos.SetOnOff(_show);
	}

	public static bool IsVisible()
	{
		return instance.pos.IsVisible();
	}

	public static void QuickHide()
	{
		// Replaces the slide state with a new hidden one, so the map disappears without sliding.
		instance.pos = instance.CreatePos(false);
	}

	public static void SetGameAvailable(Minigames _minigame)
	{
		if (!instance.available.Contains(_minigame))
		{
			instance.available.Add(_minigame);
			// Sorting keeps the rooms in enum order for both the button grid and the save string.
			instance.available.Sort();
		}
	}

	public static bool IsGameAvailable(Minigames _minigame)
	{
		return instance.available.Contains(_minigame);
	}

	// Format: the available rooms' ids, each followed by '|'
	public string GetSaveData()
	{
		string data = string.Empty;
		foreach (Minigames minigame in available)
		{
			// For example, available rooms 2 and 5 give "2|5|".
			data += (int)minigame + "|";
		}
		return data;
	}

	public void SetSaveData(int _version, string _in)
	{
		// RemoveEmptyEntries drops the empty piece after the last '|'. A non-numeric piece makes
		// Convert.ToInt32 throw.
		foreach (string part in _in.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
		{
			SetGameAvailable((Minigames)Convert.ToInt32(part));
		}
	}

	void OnGUI()
	{
		if (!pos.IsVisible())
		{
			return;
		}

		GUI.depth = (int)UIpos.Depth.map;
		GuiScaling.SetScaling(true);

		Rect rect = pos.GetRect();
		GUI.DrawTexture(rect, background);

		// three buttons a row, centered
		int columns = Mathf.Min(3, available.Count);
		// For example, four rooms give columns = 3 and rows = (4 + 2) / 3 = 2. With no rooms the
		// loop below draws nothing.
		int rows = (available.Count + 2) / 3;
		float width = columns * styleButton.fixedWidth + (columns - 1) * buttonSpacing;
		float height = rows * styleButton.fixedHeight + (rows - 1) * buttonSpacing;
		for (int i = 0; i < available.Count; i++)
		{
			Rect button = new Rect(rect.x + (rect.width - width) * 0.5f + (i % 3) * (styleButton.fixedWidth + buttonSpacing),
			                       rect.y + (rect.height - height) * 0.5f + (i / 3) * (styleButton.fixedHeight + buttonSpacing),
			                       styleButton.fixedWidth, styleButton.fixedHeight);
			// A tap counts only while pos reports ready.
			if (GUI.Button(button, available[i].ToString().Replace("Minigame", string.Empty), styleButton) && pos.IsReady())
			{
				selected = available[i];
				FocusManager.RequestFocus(gameObject, FocusPriority.map);
			}
		}

		GuiScaling.SetScaling(false);
	}

	public void OnGetFocus()
	{
		// The map acts only when the focus was granted at map priority.
		if (FocusManager.GetFocusPriority() == FocusPriority.map)
		{
			Show(false);
			Game.PlayButtonSound();
			Game.SetMinigame(selected);
			FocusManager.ReleaseFocus(gameObject);
		}
	}
}
