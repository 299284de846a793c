using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The daily seasonal gift: on each new day of an active Christmas or Easter season it is full, and
/// its content, the next decoration of the season not yet collected, drops into the living room as
/// a static decoration item. Tapped, the decoration appears in its room (DekoManager).
/// </summary>
public class SpecialGiftManager : MonoBehaviour
{
	public List<DekoManager.DekoItem> dekoItems = new List<DekoManager.DekoItem>();

	private static SpecialGiftManager instance;

	private SpecialGiftState state = SpecialGiftState.undef;
	private GameTime day = null;					// day of the last gift
	private string content = string.Empty;			// id of the decoration in the gift
	private bool dropped = false;					// content dropped since the game started
	private GameObject dropOrigin = null;			// scene object the content drops from

	void Awake()
	{
		instance = this;
	}

	// Called whenever the living room starts.
	public static void OnNewDate()
	{
		if (!Game.IsSeasonActive(Season.christmas) && !Game.IsSeasonActive(Season.easter))
		{
			return;
		}

		instance.CheckCollected();

		GameTime today = Game.actDate;
		if (instance.day == null || instance.day.year != today.year || instance.day.month != today.month || instance.day.day != today.day)
		{
			instance.day = today;
			instance.state = SpecialGiftState.empty;
			instance.dropped = false;

			foreach (DekoManager.DekoItem item in instance.dekoItems)
			{
				if (item.season == Game.instance.season && !DekoManager.CheckVisibility(item.id))
				{
					instance.state = SpecialGiftState.full;
					instance.content = item.id;
					break;
				}
			}
		}

		if (instance.state == SpecialGiftState.full && !instance.dropped)
		{
			if (instance.dropOrigin == null)
			{
				instance.dropOrigin = GameObject.Find("box_jointbox");
			}

			foreach (DekoManager.DekoItem item in instance.dekoItems)
			{
				if (item.id == instance.content)
				{
					FlyingItemManager.DropItem(item.id, item.sprite, instance.dropOrigin.transform.position, Minigames.MinigameStd, -1, true);
					instance.dropped = true;
				}
			}
		}
	}

	// Forgets the scene's objects before another scene loads.
	public static void Reset()
	{
		instance.dropOrigin = null;
	}

	// Format: state|year|month|day|content
	public static string GetSaveData()
	{
		instance.CheckCollected();

		if (instance.day == null)
		{
			return ((int)instance.state).ToString();
		}

		return (int)instance.state + "|" + instance.day.year + "|" + instance.day.month + "|" + instance.day.day + "|" + instance.content;
	}

	public static void SetSaveData(int _version, string _in)
	{
		string[] data = _in.Split('|');
		instance.state = (SpecialGiftState)Convert.ToInt32(data[0]);

		if (data.Length >= 5)
		{
			instance.day = new GameTime(new DateTime(Convert.ToInt32(data[1]), Convert.ToInt32(data[2]), Convert.ToInt32(data[3])));
			instance.content = data[4];
		}
	}

	// A tapped gift leaves its decoration visible in DekoManager; the gift is empty then.
	private void CheckCollected()
	{
		if (state == SpecialGiftState.full && DekoManager.CheckVisibility(content))
		{
			state = SpecialGiftState.empty;
		}
	}
}
