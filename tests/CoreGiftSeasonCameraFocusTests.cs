/*
 * Tests, in one process against a CoreScene, several game rules: how gift bundles are filled from
 * a fixed item list, when seasons count as active, how season and room decorations are saved and
 * shown, how the camera fades to targets, which garden points are free, which move band the dog
 * uses, how focus passes between objects, and how the map keeps rooms. Each test builds its
 * objects through its own scene, and Dispose destroys them and resets the shared statics, so no
 * test sees another's state. The second class runs the example program in a process of its own
 * with a written save, then reads the drawn inventory slots and the save file written on quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of gifts, seasons, decorations, the camera, the garden's moves, the focus and the map,
/// in-process with the engine stand-in.
/// </summary>
[Collection("engine")]
public class CoreGiftSeasonCameraFocusTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance of the class for each test, so each test gets its own CoreScene,
	/// and Dispose ends it.
	/// </summary>
	private readonly CoreScene scene = new CoreScene();

	/// <summary>
	/// Runs after each test; without it, scene objects and statics such as Game.instance or the
	/// focus holder would carry over into the next test.
	/// </summary>
	public void Dispose()
	{
		scene.Dispose();
	}

	/// <summary>
	/// Builds a fresh list for each gift, with one item of each kind the bundle checks count: two
	/// consumable foods, where only common has a randBonus of 3, a toy, a consumable shampoo and a
	/// non-consumable sponge, a hat, a song and two user decorations.
	/// </summary>
	private static List<IItemData> GiftItems()
	{
		ItemFood common = CoreScene.Item<ItemFood>("common", true);
		common.randBonus = 3;
		ItemWash shampoo = CoreScene.Item<ItemWash>("shampoo", true);
		shampoo.type = WashItemType.shampoo;
		ItemWash sponge = CoreScene.Item<ItemWash>("sponge", false);
		sponge.type = WashItemType.sponge;
		return new List<IItemData> { CoreScene.Item<ItemFood>("rare", true), common, CoreScene.Item<ItemToy>("toy", true), shampoo, sponge,
			CoreScene.Item<ItemCostume>("hat", false), CoreScene.Item<ItemDisco>("song", false),
			CoreScene.Item<ItemUserDeco>("mat_pink", false), CoreScene.Item<ItemUserDeco>("mat_std", false) };
	}

	/// <summary>
	/// Counts the bundle entries whose item id is any of the given ids; the bundle test checks that
	/// each entry holds one item, so this is also the number of items.
	/// </summary>
	private static int Count(Gift _gift, params string[] _ids)
	{
		return _gift.items.Count(i => _ids.Contains(i.item.id));
	}

	/// <summary>
	/// A Map component is added before the rooms are marked available. The generator is seeded with
	/// 6, so the 200 bundles, and with them the range and ratio checks, come out the same on every
	/// run.
	/// </summary>
	private List<Gift> Gifts(params Minigames[] _rooms)
	{
		scene.Add("map").AddComponent<Map>();
		foreach (Minigames room in _rooms)
		{
			Map.SetGameAvailable(room);
		}
		UnityEngine.Random.InitState(6);
		return Enumerable.Range(0, 200).Select(i => new Gift(GiftItems())).ToList();
	}

	[Fact]
	public void GiftBundleHasItsCountOfEachKind()
	{
		// With the disco and dress rooms open, a bundle may hold a song and a costume.
		List<Gift> gifts = Gifts(Minigames.MinigameDisco, Minigames.MinigameDress);
		Assert.All(gifts, g =>
		{
			Assert.InRange(Count(g, "rare", "common"), 2, 3);
			Assert.InRange(Count(g, "toy"), 1, 3);
			Assert.InRange(Count(g, "shampoo"), 1, 2);
			Assert.InRange(Count(g, "song"), 0, 1);
			// The pink mat is in the bundle only when fewer than six foods and toys were drawn: 3
			// foods and 3 toys give 6 and no mat, while 2 foods and 1 toy give 3 and one mat. The
			// sponge and the plain mat never appear, and hat plus shampoo always make two.
			int foodsAndToys = Count(g, "rare", "common", "toy");
			// a costume takes one of the two shampoo slots
			Assert.Equal(new int[] { 2, foodsAndToys < 6 ? 1 : 0, 0 }, new int[] { Count(g, "hat", "shampoo"), Count(g, "mat_pink"), Count(g, "sponge", "mat_std") });
			// Every entry holds a single item, so counting entries is the same as counting items.
			Assert.All(g.items, i => Assert.Equal(1, i.count));
		});
		// The upper ends must actually occur among the 200 bundles, not only be allowed: three
		// foods with three toys, and a single shampoo together with a song.
		Assert.Contains(gifts, g => Count(g, "rare", "common") == 3 && Count(g, "toy") == 3);
		Assert.Contains(gifts, g => Count(g, "shampoo") == 1 && Count(g, "song") == 1);
		int common = gifts.Sum(g => Count(g, "common"));
		// Common food must make 72 to 88 percent of all foods drawn; for example, 400 foods with
		// 320 common give 0.8.
		Assert.InRange(common / (float)gifts.Sum(g => Count(g, "rare", "common")), 0.72f, 0.88f);
	}

	[Fact]
	public void GiftWithoutDiscoAndDressHasNoSongNoCostumeAndTwoShampoos()
	{
		// Without the disco and dress rooms, no song or hat is drawn, and the slot a hat would
		// take goes back to shampoo, which makes two.
		Assert.All(Gifts(), g => Assert.Equal(new int[] { 0, 0, 2 }, new int[] { Count(g, "song"), Count(g, "hat"), Count(g, "shampoo") }));
	}

	[Theory]
	[InlineData(Season.christmas, Season.easter, 2030, 1, 1, false)]
	[InlineData(Season.christmas, Season.christmas, 2014, 1, 5, true)]
	[InlineData(Season.christmas, Season.christmas, 2013, 11, 30, false)]
	[InlineData(Season.christmas, Season.christmas, 2013, 12, 1, true)]
	[InlineData(Season.easter, Season.easter, 2012, 12, 31, false)]
	[InlineData(Season.easter, Season.easter, 2014, 1, 1, true)]
	[InlineData(Season.easter, Season.easter, 2013, 5, 1, true)]
	[InlineData(Season.easter, Season.easter, 2013, 3, 30, false)]
	[InlineData(Season.easter, Season.easter, 2013, 4, 18, false)]
	[InlineData(Season.easter, Season.easter, 2013, 4, 19, true)]
	[InlineData(Season.undef, Season.undef, 2000, 1, 1, true)]
	public void SeasonIsActiveFromItsDate(Season _game, Season _asked, int _year, int _month, int _day, bool _active)
	{
		// SeasonGame fixes the season year at 2013. The rows show that asking for another season
		// than the game's is inactive, christmas runs from December 1 into the next January, and
		// easter 2013 starts on April 19.
		scene.SeasonGame(_game);
		// SetDate writes Game's protected date through the CoreGameSetter subclass, so the check
		// does not depend on the clock.
		CoreGameSetter.SetDate(_year, _month, _day);
		Assert.Equal(_active, Game.IsSeasonActive(_asked));
	}

	[Theory]
	[InlineData(2024, 3, 31)]
	[InlineData(2025, 4, 20)]
	public void EasterSundayOfKnownYears(int _year, int _month, int _day)
	{
		// The Easter Sundays of 2024 and 2025 pin down the date computation.
		Assert.Equal(new DateTime(_year, _month, _day), Game.EasterSunday(_year));
	}

	[Theory]
	[InlineData("christmas|2013|deco_tree", true)]
	[InlineData("easter|2013|deco_tree", false)]
	[InlineData("christmas|2012|deco_tree", false)]
	[InlineData("christmas", false)]
	public void CollectedDecorationsLastForTheirSeasonAndYear(string _save, bool _kept)
	{
		// A decoration save reads season|year|ids. For a christmas 2013 game, only a christmas
		// 2013 entry keeps deco_tree, and the save written back always starts with the game's own
		// season and year.
		scene.SeasonGame(Season.christmas);
		scene.Add("dekos").AddComponent<DekoManager>();
		DekoManager.SetSaveData(8, _save);
		Assert.Equal(_kept, DekoManager.CheckVisibility("deco_tree"));
		Assert.Equal(_kept ? "christmas|2013|deco_tree" : "christmas|2013", DekoManager.GetSaveData());
	}

	private CameraControl CameraAt(Vector3 _position)
	{
		// The paused flag is static and outlives any one camera, so it is cleared before the
		// control is added; a fadeSpeed of 1.2 sets the pace the position checks below are traced
		// against.
		CameraControl.paused = false;
		GameObject cam = scene.Add("camera");
		cam.transform.position = _position;
		CameraControl control = cam.AddComponent<CameraControl>();
		control.fadeSpeed = 1.2f;
		return control;
	}

	private GameObject Target(Vector3 _position)
	{
		GameObject target = scene.Add("target");
		target.transform.position = _position;
		target.AddComponent<CameraTarget>();
		return target;
	}

	[Fact]
	public void CameraFadeTakesLongerForFartherTargets()
	{
		CameraControl control = CameraAt(Vector3.zero);
		CameraControl.SetTargetGameObject(Target(new Vector3(0, 0, 1)));
		CoreScene.Frames(10);
		// Ten frames into the 1 unit trip, the camera has covered 0.4 of it.
		Assert.Equal(0.4, control.transform.position.z, 3);
		CoreScene.Frames(30);
		// Forty frames in all are enough to reach the near target.
		Assert.True(CameraControl.IsTargetReached());
		// The near target is kept so it can be asked for again in the middle of the next fade.
		GameObject near = CameraControl.GetCurrentTarget().gameObject;
		CameraControl.SetTargetGameObject(Target(new Vector3(0, 0, 17)));
		CoreScene.Frames(10);
		// On the 16 unit trip from z 1 to z 17, ten frames reach only z 2.6. That is a tenth of
		// the way, against four tenths of the first trip after the same ten frames, so the farther
		// target takes longer.
		Assert.Equal(2.6, control.transform.position.z, 3);
		// asked back in the middle of the fade, it goes back
		CameraControl.SetTargetGameObject(near);
		CoreScene.Frames(60);
		Assert.Equal(1, control.transform.position.z, 3);
	}

	[Fact]
	public void OverviewFactorFallsLeavingAndRisesReturning()
	{
		CameraControl control = CameraAt(Vector3.zero);
		Assert.Equal(1, control.GetOverviewFactor());
		CameraControl.SetTargetGameObject(Target(new Vector3(0, 0, 4)));
		CoreScene.Frames(10);
		// Ten frames toward the target lower the factor by 0.2, and ten frames back to the
		// overview raise it by the same 0.2, so both directions run at one pace here.
		Assert.Equal(0.8, control.GetOverviewFactor(), 3);
		CoreScene.Frames(50);
		Assert.Equal(0, control.GetOverviewFactor());
		control.Overview();
		CoreScene.Frames(10);
		Assert.Equal(0.2, control.GetOverviewFactor(), 3);
		CoreScene.Frames(50);
		Assert.Equal(1, control.GetOverviewFactor());
	}

	/// <summary>
	/// A moveArea bounds where the garden may go; a collision area blocks the points inside it.
	/// Place leaves the object inactive.
	/// </summary>
	private GardenArea Area(bool _walk, bool _circle, Vector3 _position, Vector3 _scale)
	{
		GardenArea area = scene.Place("area", _position, _scale).AddComponent<GardenArea>();
		area.type = _walk ? GardenAreaType.moveArea : GardenAreaType.collision;
		area.isCircle = _circle;
		return area;
	}

	[Theory]
	[InlineData(5f, 0f, true)]			// walk area edge
	[InlineData(5.01f, 0f, false)]		// outside the walk area
	[InlineData(4f, 0f, false)]			// circle edge
	[InlineData(3f, 1.5f, true)]		// the circle's radius is from its x scale only
	[InlineData(-2f, 1f, false)]		// rectangle corner
	public void GardenPointIsFreeInTheWalkAreaOutsideBlockers(float _x, float _z, bool _free)
	{
		// The walk rectangle is 10 by 10 at the origin. A blocking circle sits at x 3 with x scale
		// 2, so its edge is at x 4 and (3, 1.5) lies outside it, and a blocking 2 by 2 rectangle
		// at x -3 has a corner at (-2, 1).
		MinigameGarden garden = scene.Add("garden", false).AddComponent<MinigameGarden>();
		garden.AddArea(Area(true, false, Vector3.zero, new Vector3(10, 1, 10)));
		garden.AddArea(Area(false, true, new Vector3(3, 0, 0), new Vector3(2, 1, 10)));
		garden.AddArea(Area(false, false, new Vector3(-3, 0, 0), new Vector3(2, 1, 2)));
		// The point is given at y 7 while the areas lie at y 0, and the rows still decide by x and
		// z alone.
		Assert.Equal(_free, garden.CheckPosition(new Vector3(_x, 7, _z)));
	}

	/// <summary>
	/// Each band's sound is named after its animation, so the clip the dog's AudioSource holds
	/// afterwards shows which band was chosen.
	/// </summary>
	private static MoveRange Band(float _range, string _name)
	{
		MoveRange band = new MoveRange();
		band.range = _range;
		band.animation = _name;
		band.sound = new AudioClip(_name, 1);
		return band;
	}

	[Fact]
	public void DogMovesInTheBandOfItsDistanceToTheTarget()
	{
		Dog dog = scene.World();
		GameObject go = scene.Add("garden");
		go.AddComponent<AudioSource>();
		go.AddComponent<FingerDownDetector>();
		go.AddComponent<FingerUpDetector>();
		go.AddComponent<DragRecognizer>();
		MinigameGarden garden = go.AddComponent<MinigameGarden>();
		// With bands ending at 2, 6 and 10, a target at z 2 gives walk rather than sniff, and a
		// target at z 50, past every range, gives run, the last band.
		garden.moveRanges = new MoveRange[] { Band(2, "sniff"), Band(6, "walk"), Band(10, "run") };
		GardenTarget target = scene.Place("target", Vector3.zero, Vector3.one).AddComponent<GardenTarget>();
		target.dig = target.shit = target.dirt = true;
		garden.AddTarget(target);
		List<string> sounds = new List<string>();
		foreach (float distance in new float[] { 2, 50 })
		{
			target.transform.position = new Vector3(0, 0, distance);
			garden.SetTarget();
			// The sound is read right after focus goes to the garden's object, with no frame run
			// in between.
			FocusManager.RequestFocus(go, FocusPriority.gamePlay);
			sounds.Add(dog.GetComponent<AudioSource>().clip.name);
		}
		Assert.Equal(new string[] { "walk", "run" }, sounds);
	}

	[Fact]
	public void FocusGoesOnlyToAHigherPriority()
	{
		CoreFocusProbe a = scene.Add("a").AddComponent<CoreFocusProbe>();
		CoreFocusProbe b = scene.Add("b").AddComponent<CoreFocusProbe>();
		Assert.True(FocusManager.RequestFocus(a.gameObject, FocusPriority.overlay));
		// A request at the holder's own priority fails and a higher one wins; each probe's
		// OnGetFocus runs once, for its one granted request.
		Assert.False(FocusManager.RequestFocus(b.gameObject, FocusPriority.overlay));
		Assert.True(FocusManager.RequestFocus(b.gameObject, FocusPriority.dragndrop));
		Assert.Equal(FocusPriority.dragndrop, FocusManager.GetFocusPriority());
		Assert.Equal(new int[] { 1, 1 }, new int[] { a.calls, b.calls });
	}

	[Fact]
	public void DestroyedHolderHoldsNothing()
	{
		GameObject a = scene.Add("a");
		FocusManager.RequestFocus(a, FocusPriority.superHigh);
		UnityEngine.Object.Destroy(a);
		// Unity's Destroy takes effect only at the end of a frame, so a frame is run before the
		// low gamePlay request can find the superHigh holder gone.
		EngineHost.Frame();
		Assert.True(FocusManager.RequestFocus(scene.Add("b"), FocusPriority.gamePlay));
	}

	[Fact]
	public void OnlyTheHolderOrNullReleasesFocus()
	{
		GameObject a = scene.Add("a");
		GameObject b = scene.Add("b");
		FocusManager.RequestFocus(a, FocusPriority.overlay);
		// A release by an object that does not hold focus leaves a's overlay focus in place.
		FocusManager.ReleaseFocus(b);
		Assert.False(FocusManager.RequestFocus(b, FocusPriority.gamePlay));
		FocusManager.ReleaseFocus(a);
		Assert.True(FocusManager.RequestFocus(b, FocusPriority.gamePlay));
		// Releasing with null clears whatever holds focus and leaves the System priority.
		FocusManager.ReleaseFocus(null);
		Assert.Equal(FocusPriority.System, FocusManager.GetFocusPriority());
	}

	/// <summary>
	/// Each of the two slots, sofa and lamp, has a _std default and one alternative.
	/// </summary>
	private static readonly string[] decoIds = { "sofa_std", "sofa_red", "lamp_std", "lamp_green" };

	private void Decorations()
	{
		GameObject room = scene.Add("UserDeco_start");
		foreach (string id in decoIds)
		{
			GameObject deco = new GameObject(id);
			deco.transform.parent = room.transform;
			// Only the _std objects start active, so Shown first reads true, false, true, false.
			deco.SetActive(id.EndsWith("_std"));
		}
		scene.Add("userdeco").AddComponent<UserDecoManager>();
	}

	private static IEnumerable<bool> Shown()
	{
		// GameObject.Find skips inactive objects, so this tells which of the four decorations are
		// shown.
		return decoIds.Select(id => GameObject.Find(id) != null);
	}

	[Fact]
	public void PlacedDecorationTakesItsSlotInTheRoom()
	{
		Decorations();
		CoreGameSetter.SetRoom(Minigames.MinigameStd);
		// Placing sofa_red, then lamp_green, then sofa_std leaves one entry per slot in the start
		// room: sofa_std takes back the sofa slot from sofa_red.
		foreach (string id in new string[] { "sofa_red", "lamp_green", "sofa_std" })
		{
			UserDecoManager.OnSetItem(CoreScene.Item<ItemUserDeco>(id, false));
		}
		Assert.Equal("start:lamp_green|start:sofa_std", UserDecoManager.GetSaveData());
		Assert.Equal(new bool[] { true, false, false, true }, Shown());
		// While the sleep room is set, placing sofa_red leaves the save unchanged.
		CoreGameSetter.SetRoom(Minigames.MinigameSleep);
		UserDecoManager.OnSetItem(CoreScene.Item<ItemUserDeco>("sofa_red", false));
		Assert.Equal("start:lamp_green|start:sofa_std", UserDecoManager.GetSaveData());
	}

	[Fact]
	public void PlacedDecorationsComeBackFromTheSave()
	{
		Decorations();
		// The bath entry has no object in this scene but stays in the save, listed before start;
		// sofa_red replaces sofa_std on screen, and the lamp slot keeps its default.
		UserDecoManager.SetSaveData(8, "start:sofa_red|bath:mat_pink");
		Assert.Equal("bath:mat_pink|start:sofa_red", UserDecoManager.GetSaveData());
		Assert.Equal(new bool[] { false, true, true, false }, Shown());
	}

	[Fact]
	public void MapKeepsEachAvailableRoomOnceInOrder()
	{
		Map map = scene.Add("map").AddComponent<Map>();
		// Loading 7|1|7|3| keeps each room once, sorted as 1|3|7|, and the garden, which is not
		// among them, stays unavailable.
		map.SetSaveData(8, "7|1|7|3|");
		Assert.Equal("1|3|7|", map.GetSaveData());
		Assert.False(Map.IsGameAvailable(Minigames.MinigameGarden));
	}
}

/// <summary>
/// Inventory lists and the special gift, through the example's game with a written save.
/// </summary>
public class CoreProcessTests
{
	/// <summary>
	/// A run of frames, one tap at 512 384 and more frames, sent before any check of the running
	/// game.
	/// </summary>
	private const string WakeUp = "frames 40\ntap 512 384\nframes 90";

	private static string Save(string _items, string _dekos = "undef|2013", string _gift = "0")
	{
		// Writes the save line by line: 8, eight zero values, the inventory, the rooms
		// 1|3|4|6|7|8|, the gift line, the decorations, an empty line and 0. Element 4 of the quit
		// save's lines is therefore the gift line.
		return "8\n0|0|0|0|0|0|0|0\n" + _items + "\n1|3|4|6|7|8|\n" + _gift + "\n" + _dekos + "\n\n0";
	}

	// The item textures in the inventory's slots, left to right.
	private static string Slots(Output _output)
	{
		// Keeps the label draws whose last word is 60 and takes the second word of each, which is
		// the texture.
		return string.Join(" ", _output.Draws.Where(d => d.StartsWith("label ") && d.EndsWith(" 60")).Select(d => d.Split(' ')[1]));
	}

	[Theory]
	[InlineData(0, "toy_bone food_biscuit toy_ball")]
	[InlineData(1, "wash_shower wash_shampoo wash_sponge wash_towel")]
	[InlineData(2, "costume_shoes costume_hat")]
	public void InventoryTabListsItsItemsInOrder(int _tab, string _slots)
	{
		using (GameProcess game = new GameProcess(_save: Save("5|toy_bone|2|food_sausage|0|wash_shampoo|3|food_biscuit|1|toy_ball|1|")))
		{
			game.Send(WakeUp);
			// Tabs lie 100 pixels apart from x 312 at y 140, so tab 2 is tapped at 512 140. Tab 0
			// lists toy_bone, food_biscuit and toy_ball in save order and drops food_sausage,
			// which is saved with count 0.
			Assert.Equal(_slots, Slots(game.Send("tap " + (312 + 100 * _tab) + " 140\nframes 5")));
		}
	}

	[Fact]
	public void InventoryScrollWrapsAround()
	{
		using (GameProcess game = new GameProcess(_save: Save("6|toy_bone|2|food_biscuit|1|food_sausage|1|toy_ball|1|food_xmas_cookie|1|food_easter_egg|1|")))
		{
			game.Send(WakeUp + "\ntap 312 140\nframes 5");
			// Six items fill five slots. A tap at 122 60 moves the window one step back from the
			// start, so it wraps and the last item, food_easter_egg, comes first.
			Assert.Equal("food_easter_egg toy_bone food_biscuit food_sausage toy_ball", Slots(game.Send("tap 122 60\nframes 5")));
			// From there, two taps at 902 60 move it two steps forward, so it starts at the second
			// item, food_biscuit.
			Assert.Equal("food_biscuit food_sausage toy_ball food_xmas_cookie food_easter_egg", Slots(game.Send("tap 902 60\nframes 5\ntap 902 60\nframes 5")));
		}
	}

	[Theory]
	[InlineData("christmas|2013|deco_xmas_tree", false, "1|", "|deco_xmas_lights")]
	[InlineData("christmas|2013|deco_xmas_tree|deco_xmas_lights", false, "2|", "|")]
	[InlineData("christmas|2013|deco_xmas_tree", true, "2|", "|deco_xmas_tree")]
	public void SpecialGiftHoldsTheNextUncollectedDecoration(string _dekos, bool _treeGivenToday, string _state, string _content)
	{
		DateTime today = DateTime.Now;
		// The gift line is either 1, today's year, month and day and the tree's id, or 0.
		string gift = _treeGivenToday ? "1|" + today.Year + "|" + today.Month + "|" + today.Day + "|deco_xmas_tree" : "0";
		using (GameProcess game = new GameProcess("christmas", 1, Save("0|", _dekos, gift)))
		{
			game.Send(WakeUp);
			// The rows expect state 1 with deco_xmas_lights when only the tree was collected,
			// state 2 with an empty id when both were, and state 2 keeping the tree when it was
			// given today.
			string saved = game.Quit()[4];
			Assert.StartsWith(_state, saved);
			Assert.EndsWith(_content, saved);
		}
	}
}
