using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets Game's date and room as the game's own code does: they are protected statics of Game.
/// </summary>
public class CoreGameSetter : Game
{
	public static void SetDate(int _year, int _month, int _day)
	{
		actDate = new GameTime(new DateTime(_year, _month, _day));
	}

	public static void SetRoom(Minigames _id)
	{
		minigameID = _id;
	}

	public static void SetActiveMinigame(IMinigame _minigame)
	{
		activeMinigame = _minigame;
	}
}

/// <summary>
/// Remembers the OnGetFocus calls its object gets.
/// </summary>
public class CoreFocusProbe : MonoBehaviour
{
	public int calls;

	public void OnGetFocus()
	{
		calls++;
	}
}

/// <summary>
/// What an in-process test builds with the engine stand-in. Dispose takes every scene object out
/// again (one frame) and clears the statics the game's classes keep.
/// </summary>
public sealed class CoreScene : IDisposable
{
	public readonly List<string> Log = new List<string>();
	private readonly List<GameObject> roots = new List<GameObject>();

	public CoreScene()
	{
		EngineHost.SetScreen(1024, 768);
		EngineHost.Log = Log.Add;
	}

	public GameObject Add(string _name, bool _active = true)
	{
		GameObject go = new GameObject(_name);
		go.SetActive(_active);
		roots.Add(go);
		return go;
	}

	// A placed, inactive object (a zone, an area, a target).
	public GameObject Place(string _name, Vector3 _position, Vector3 _scale)
	{
		GameObject go = Add(_name, false);
		go.transform.position = _position;
		go.transform.localScale = _scale;
		return go;
	}

	// A Game that never woke (no scene lookups), as Game.instance.
	public Game SeasonGame(Season _season)
	{
		Game game = Add("game", false).AddComponent<Game>();
		game.season = _season;
		game.seasonYear = 2013;
		Game.instance = game;
		return game;
	}

	// The objects Game.Awake looks up, a dog with bones and a camera; Game wakes, then its object is
	// switched off so it does not load a save.
	public Dog World()
	{
		GameObject logic = null;
		EngineHost.Build(() =>
		{
			GameObject puppy = Add("puppy01");
			puppy.AddComponent<AudioSource>();
			puppy.AddComponent<AnimationQueue>();
			Dog dog = puppy.AddComponent<Dog>();
			new GameObject("bone").transform.parent = puppy.transform;
			for (int i = 0; i < dog.boneInfos.Length; i++)
			{
				dog.boneInfos[i] = new BoneInfo();
				dog.boneInfos[i].boneNames = new string[] { "bone" };
			}
			Add("root").AddComponent<SkinnedMeshRenderer>();
			GameObject cam = Add("MainCamera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0, 5, -8);
			cam.transform.rotation = Quaternion.Euler(30, 0, 0);
			Add("_global");
			logic = Add("gamelogic");
			logic.AddComponent<AudioSource>();
			Progress progress = logic.AddComponent<Progress>();
			progress.xpForFirstGift = 10;
			progress.xpForAdditionalGift = 20;
			progress.texNeedFood = new Texture2D(8, 8);
			progress.texNeedFun = new Texture2D(8, 8);
			progress.texNeedClean = new Texture2D(8, 8);
			progress.texNeedLove = new Texture2D(8, 8);
			logic.AddComponent<Game>();
		});
		logic.SetActive(false);
		EngineHost.Frame();
		return Game.GetDog();
	}

	public Items Items(params InteractionItem[] _items)
	{
		Items items = null;
		EngineHost.Build(() =>
		{
			items = Add("items").AddComponent<Items>();
			foreach (InteractionItem item in _items)
			{
				AddIf(items.itemsFood, item);
				AddIf(items.itemsToy, item);
				AddIf(items.itemsWash, item);
				AddIf(items.itemsCostume, item);
				AddIf(items.itemsDisco, item);
				AddIf(items.itemsUserDeco, item);
			}
		});
		return items;
	}

	private static void AddIf<T>(List<T> _list, InteractionItem _item) where T : InteractionItem
	{
		if (_item is T)
		{
			_list.Add((T)_item);
		}
	}

	public static void Frames(int _count)
	{
		for (int i = 0; i < _count; i++)
		{
			EngineHost.Frame();
		}
	}

	public static T Item<T>(string _id, bool _consumable, Season _season = Season.undef) where T : InteractionItem, new()
	{
		T item = new T();
		item.id = _id;
		item.consumable = _consumable;
		item.season = _season;
		return item;
	}

	public void Dispose()
	{
		foreach (GameObject go in roots)
		{
			go.SetActive(false);
			UnityEngine.Object.Destroy(go);
		}
		// objects the game's code made (camera targets, flying xp, ...)
		Transform left;
		while ((left = (Transform)UnityEngine.Object.FindObjectOfType(typeof(Transform))) != null)
		{
			left.root.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(left.root.gameObject);
		}
		EngineHost.Frame();
		Game.instance = null;
		CoreGameSetter.SetRoom(Minigames.MinigameCommingSoon);
		CoreGameSetter.SetActiveMinigame(null);
		Map.instance = null;
		CameraControl.instance = null;
		FocusManager.ReleaseFocus();
		EngineHost.Log = Console.WriteLine;
	}
}
