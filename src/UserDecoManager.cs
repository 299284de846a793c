using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Places the player's own decorations. Each room has a scene object "UserDeco_" + room whose
/// children are its decorations, named by item id; a slot is the id without the part after the
/// last '_' (sofa_std, sofa_red), and only the placed item of a slot is shown.
/// </summary>
public class UserDecoManager : MonoBehaviour
{
	/// <summary>
	/// Indexes the per-room counters in Items.
	/// </summary>
	public enum Room
	{
		undef = -1,
		bath,
		disco,
		photo,
		start,
		trampoline,
		garden
	}

	public static bool decoMode { get; private set; }

	private static UserDecoManager instance;
	private List<string>[] placed = new List<string>[6];	// placed item ids per room
	private Transform[] roomRoots = new Transform[6];		// scene objects, found when first needed

	void Awake()
	{
		instance = this;
		for (int i = 0; i < placed.Length; i++)
		{
			placed[i] = new List<string>();
		}
	}

	void Start()
	{
		ShowRooms();
	}

	void OnLevelWasLoaded(int _level)
	{
		ShowRooms();
	}

	public static void SetDecoMode(bool _active)
	{
		decoMode = _active;
	}

	public static Room GetRoom(Minigames _minigame)
	{
		switch (_minigame)
		{
			case Minigames.MinigameStd:
				return Room.start;
			case Minigames.MinigameWash:
				return Room.bath;
			case Minigames.MinigameDress:
				return Room.photo;
			case Minigames.MinigameDisco:
				return Room.disco;
			case Minigames.MinigameTrampolin:
				return Room.trampoline;
			case Minigames.MinigameGarden:
				return Room.garden;
			default:
				return Room.undef;
		}
	}

	// The item takes its slot in the active minigame's room and replaces the one placed before.
	public static void OnSetItem(ItemUserDeco _item)
	{
		Room room = GetRoom(Game.minigameID);
		if (room == Room.undef)
		{
			return;
		}

		string slot = GetSlot(_item.id);
		List<string> list = instance.placed[(int)room];
		list.RemoveAll(id => GetSlot(id) == slot);
		list.Add(_item.id);
		instance.Show(room, _item.id);
	}

	// Forgets the scene's objects before another scene loads.
	public static void Reset()
	{
		instance.roomRoots = new Transform[6];
	}

	// Format: room:id|room:id ...
	public static string GetSaveData()
	{
		List<string> entries = new List<string>();
		for (int i = 0; i < instance.placed.Length; i++)
		{
			foreach (string id in instance.placed[i])
			{
				entries.Add((Room)i + ":" + id);
			}
		}
		return string.Join("|", entries);
	}

	public static void SetSaveData(int _version, string _in)
	{
		foreach (List<string> list in instance.placed)
		{
			list.Clear();
		}

		foreach (string entry in _in.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] parts = entry.Split(':');
			instance.placed[(int)Enum.Parse(typeof(Room), parts[0])].Add(parts[1]);
		}

		instance.ShowRooms();
	}

	private void ShowRooms()
	{
		for (int i = 0; i < placed.Length; i++)
		{
			foreach (string id in placed[i])
			{
				Show((Room)i, id);
			}
		}
	}

	private void Show(Room _room, string _id)
	{
		if (roomRoots[(int)_room] == null)
		{
			GameObject root = GameObject.Find("UserDeco_" + _room);
			roomRoots[(int)_room] = root != null ? root.transform : null;
		}

		Transform parent = roomRoots[(int)_room];
		if (parent == null)
		{
			return;
		}

		string slot = GetSlot(_id);
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (GetSlot(child.name) == slot)
			{
				child.gameObject.SetActive(child.name == _id);
			}
		}
	}

	private static string GetSlot(string _id)
	{
		int pos = _id.LastIndexOf('_');
		return pos < 0 ? _id : _id.Remove(pos);
	}
}
