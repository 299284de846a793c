/*
 * Tests single game classes in one process: weighted animation draws and the queue's skip rules,
 * that a second Game leaves the first's statics alone, how drop zones are chosen, padded and
 * sampled, when progress hands out gifts, and how the item lists pick gift, dig and easter items
 * and keep inventory counts. Each test builds on its own CoreScene, whose Dispose clears the
 * shared statics afterwards. World builds the dog, camera and progress objects a test needs, while
 * SeasonGame only sets a season.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, one class of the game at a time, in-process with the engine stand-in.
/// </summary>
[Collection("engine")]
public class CoreRuleTests : IDisposable
{
	private readonly CoreScene scene = new CoreScene();

	public void Dispose()
	{
		scene.Dispose();
	}

	private static AnimationInstance Anim(string _name, int _weight)
	{
		AnimationInstance anim = new AnimationInstance();
		anim.animName = _name;
		anim.weight = _weight;
		return anim;
	}

	[Fact]
	public void AnimationSetDrawsByWeight()
	{
		// Seed 3 makes the 4000 draws repeatable. Weights 3, 1 and 0 give a an expected share of
		// 3/4, about 3000 draws, checked within 150, and weight 0 is never drawn.
		UnityEngine.Random.InitState(3);
		AnimationSet set = new AnimationSet("idle", new AnimationInstance[] { Anim("a", 3), Anim("b", 1), Anim("never", 0) });
		List<string> drawn = Enumerable.Range(0, 4000).Select(i => set.GetRandomAni().animName).ToList();
		Assert.InRange(drawn.Count(n => n == "a"), 2850, 3150);
		Assert.DoesNotContain("never", drawn);
	}

	// A dog whose queue knows the skippable sets s1, s2 and the unskippable u1, u2.
	private AnimationQueue Queue()
	{
		Dog dog = scene.World();
		AnimationQueue queue = dog.GetComponent<AnimationQueue>();
		foreach (string id in new string[] { "s1", "s2", "u1", "u2" })
		{
			AnimationClip clip = new AnimationClip();
			clip.name = id;
			clip.length = 1;
			dog.GetComponent<Animation>().AddClip(clip, id);
			AnimationSet set = new AnimationSet(id, new AnimationInstance[] { Anim(id, 1) });
			// Whether a set can be skipped comes from the first letter of its id.
			set.skipable = id[0] == 's';
			set.dogState = DogState.busy;
			queue.anims.Add(set);
		}
		queue.StopAnimation();
		return queue;
	}

	[Fact]
	public void SkippableSetIsReplacedAtOnce()
	{
		AnimationQueue queue = Queue();
		// A playing skippable set gives way to the next request at once, and the Animation
		// component plays the new set's clip.
		queue.AddAnimation("s1", false);
		Assert.Equal("s1", queue.GetCurrentSet().identifier);
		queue.AddAnimation("u1", false);
		Assert.Equal("u1", queue.GetCurrentSet().identifier);
		Assert.True(queue.GetComponent<Animation>().IsPlaying("u1"));
	}

	[Fact]
	public void RequestsWaitBehindUnskippableSet()
	{
		AnimationQueue queue = Queue();
		queue.AddAnimation("u1", false);
		// With u1 playing, s1 waits behind it instead of replacing it.
		queue.AddAnimation("s1", false);
		Assert.Equal("u1", queue.GetCurrentSet().identifier);
		queue.AddAnimation("u2", true);		// replaces the waiting skippable s1
		queue.SetSkippable(null);			// the clip's event: u1 may be cut now, but u2 waits
		queue.AddAnimation("s2", false);	// dropped
		Assert.Equal("u1", queue.GetCurrentSet().identifier);
		// Skipping now cuts u1 for the waiting u2; a second skip leaves u2 playing, since nothing
		// has marked u2 skippable.
		queue.SkipAnimation();
		Assert.Equal("u2", queue.GetCurrentSet().identifier);
		queue.SkipAnimation();
		Assert.Equal("u2", queue.GetCurrentSet().identifier);
	}

	[Fact]
	public void StoppedLoopGivesWayToTheIdleSet()
	{
		AnimationQueue queue = Queue();
		MinigameStroke room = scene.Add("room", false).AddComponent<MinigameStroke>();
		room.idleAnimation = "s2";
		// The stroke room becomes the active minigame through CoreGameSetter; its idleAnimation,
		// s2, is the set that takes over once the looping s1 is stopped and one Update has run.
		CoreGameSetter.SetActiveMinigame(room);
		queue.AddAnimation("s1", true);
		queue.StopAnimation();
		queue.Update();
		Assert.Equal("s2", queue.GetCurrentSet().identifier);
	}

	[Fact]
	public void SecondGameLeavesTheFirstAlone()
	{
		Dog dog = scene.World();
		CoreGameSetter.SetRoom(Minigames.MinigameStd);
		GameObject second = scene.Add("second");
		// Adding Game to an active object runs its Awake at once; the checks show the first game's
		// room and dog stay in place.
		second.AddComponent<Game>();
		second.SetActive(false);
		Assert.Equal(Minigames.MinigameStd, Game.minigameID);
		Assert.Same(dog, Game.GetDog());
	}

	private void DropZones()
	{
		scene.Add("dropzones").AddComponent<DropZoneManager>();
		EngineHost.Frame();
	}

	[Fact]
	public void DropZoneIsPickedByItsArea()
	{
		DropZones();
		UnityEngine.Random.InitState(5);
		// The small zone's scale of 1 by 1 and the large one's of 1 by 3 give areas in the ratio 1
		// to 3, so the large zone, at x 100, should be picked about 300 of 400 times, checked
		// within 45.
		DropZoneManager.AddDropZone(0, Minigames.MinigameDisco, scene.Place("small", Vector3.zero, Vector3.one).transform);
		DropZoneManager.AddDropZone(1, Minigames.MinigameDisco, scene.Place("large", new Vector3(100, 0, 0), new Vector3(1, 1, 3)).transform);
		int large = Enumerable.Range(0, 400).Count(i => DropZoneManager.GetDropPosition(Minigames.MinigameDisco).x > 50);
		Assert.InRange(large, 255, 345);
	}

	[Fact]
	public void DropZoneIndexesArePaddedKeptAndClamped()
	{
		DropZones();
		// Adding zone 2 before zone 0 leaves slot 1 empty. The second add at index 2 is refused
		// with a log line, so the far zone at x 50 stays, and index 9, past the last slot, gives
		// slot 2's zone.
		DropZoneManager.AddDropZone(2, Minigames.MinigameWash, scene.Place("far", new Vector3(50, 0, 0), Vector3.one).transform);
		DropZoneManager.AddDropZone(0, Minigames.MinigameWash, scene.Place("near", Vector3.zero, Vector3.one).transform);
		DropZoneManager.AddDropZone(2, Minigames.MinigameWash, scene.Place("again", new Vector3(-50, 0, 0), Vector3.one).transform);
		Assert.InRange(DropZoneManager.GetDropPosition(Minigames.MinigameWash, 0).x, -5, 5);
		Assert.InRange(DropZoneManager.GetDropPosition(Minigames.MinigameWash, 9).x, 45, 55);
		Assert.Contains(scene.Log, l => l.Contains("_index allready used"));
		// the gap slot 1 and a room without zones fall back to the random pick
		float gap = DropZoneManager.GetDropPosition(Minigames.MinigameWash, 1).x;
		Assert.True(Mathf.Abs(gap) <= 5 || Mathf.Abs(gap - 50) <= 5);
		Assert.Equal(Vector3.zero, DropZoneManager.GetDropPosition(Minigames.MinigameDress, 0));
	}

	[Fact]
	public void DropPointLiesInTheRotatedZone()
	{
		DropZones();
		GameObject zone = scene.Place("turned", new Vector3(10, 2, 5), new Vector3(1, 1, 0.2f));
		// The zone is turned 30 degrees about y, so each point is turned back by -30 degrees
		// around the zone's centre to put it in the zone's own frame.
		zone.transform.rotation = Quaternion.Euler(0, 30, 0);
		DropZoneManager.AddDropZone(0, Minigames.MinigameGarden, zone.transform);
		// each point in the zone's own frame: within its 10 x 2 floor, at its height
		List<Vector3> local = Enumerable.Range(0, 200).Select(i => Quaternion.Euler(0, -30, 0) * (DropZoneManager.GetDropPosition(Minigames.MinigameGarden, 0) - zone.transform.position)).ToList();
		Assert.All(local, p => Assert.True(Mathf.Abs(p.x) <= 5.001f && Mathf.Abs(p.z) <= 1.001f && Mathf.Abs(p.y) < 0.001f, p.ToString()));
		// At least one point lies more than 3 from the centre along x, so the points spread over
		// the zone's length rather than gathering at its centre.
		Assert.Contains(local, p => Mathf.Abs(p.x) > 3);
	}

	[Fact]
	public void GiftsComeAtFirstThenLaterThresholdsAndAtMostThreeWait()
	{
		scene.World();
		Progress progress = Game.GetProgress();
		List<string> saves = new List<string>();
		foreach (int xp in new int[] { 12, 19, 19, 25 })
		{
			// With thresholds 10 and 20: 12 xp passes 10, leaving 2 and one gift; 2+19=21 passes
			// 20, leaving 1 and two gifts; 1+19=20 leaves 0 and three gifts. With three gifts
			// waiting, adding 25 holds the xp at 20.
			progress.AddXP(xp);
			saves.Add(string.Join("|", progress.GetSaveData().Split('|').Take(3)));
		}
		Assert.Equal(new string[] { "2|0|1", "1|0|2", "0|0|3", "20|0|3" }, saves);
	}

	[Fact]
	public void LoadedProgressKeepsItsValuesAndNeedsTheLaterThreshold()
	{
		scene.World();
		Progress progress = Game.GetProgress();
		progress.SetSaveData(8, "7|1|0|0|1|2|3|4");
		Assert.Equal("7|1|0|0|1|2|3|4", progress.GetSaveData());
		// The loaded xp of 7 plus 12 gives 19 with no gift, because after a load the later
		// threshold of 20 applies, not the first one of 10.
		progress.AddXP(12);
		Assert.StartsWith("19|1|0|", progress.GetSaveData());
	}

	[Fact]
	public void GiftCandidatesFollowSeasonLevelAndOwnership()
	{
		scene.SeasonGame(Season.easter);
		ItemToy late = CoreScene.Item<ItemToy>("late", false);
		late.gift_start = 5;
		ItemFood hidden = CoreScene.Item<ItemFood>("hidden", true);
		hidden.giftable = false;
		Items items = scene.Items(CoreScene.Item<ItemFood>("food", true), CoreScene.Item<ItemToy>("owned", false),
			CoreScene.Item<ItemToy>("spent", false), CoreScene.Item<ItemFood>("cookie", true, Season.christmas),
			CoreScene.Item<ItemFood>("egg", true, Season.easter), late, hidden, CoreScene.Item<ItemCostume>("noprefab", false));
		Items.AddToInventory("food", 3);
		Items.AddToInventory("owned", 1);
		Items.AddToInventory("spent", 0);
		// At level 4 in easter, food, egg and spent qualify, listed foods before toys, and spent
		// counts even at count 0. Left out are the owned non-consumable, the christmas cookie,
		// late with gift_start 5, hidden with giftable false, and the costume without a prefab.
		Assert.Equal(new string[] { "food", "egg", "spent" }, items.GetAllowedGiftItems(4).Select(i => i.id));
	}

	[Fact]
	public void InventoryCountsFollowConsumable()
	{
		scene.SeasonGame(Season.undef);
		Items items = scene.Items(CoreScene.Item<ItemFood>("food", true), CoreScene.Item<ItemToy>("ball", false));
		Items.AddToInventory("food", 2);
		Items.AddToInventory("food", 3);
		Items.AddToInventory("ball", 1);
		Items.AddToInventory("ball", 1);
		// Consumable food adds up, 2+3=5, while the non-consumable ball stays at 1 however often
		// it is added; using the ball returns true and keeps it.
		Assert.True(items.UseInventoryItem((InteractionItem)Items.GetItem("ball")));
		Assert.Equal("2|food|5|ball|1|", items.GetSaveData());
		// Adding -9 to 5 stops the food at 0, and using food at count 0 returns false.
		Items.AddToInventory("food", -9);
		Assert.Equal("2|food|0|ball|1|", items.GetSaveData());
		Assert.False(items.UseInventoryItem((InteractionItem)Items.GetItem("food")));
	}

	[Fact]
	public void SavedCountReplacesTheDefaultOne()
	{
		scene.SeasonGame(Season.undef);
		ItemFood food = CoreScene.Item<ItemFood>("food", true);
		food.defaultItem = true;
		Items items = scene.Items(food);
		// The saved 3 replaces the default item's count rather than adding to it.
		items.SetSaveData(8, "1|food|3|");
		Assert.Equal("1|food|3|", items.GetSaveData());
	}

	[Fact]
	public void NewDecorationBringsItsStdDefault()
	{
		scene.SeasonGame(Season.undef);
		List<ItemUserDeco> decos = new string[] { "lamp_std", "sofa_std", "sofa_red" }.Select(id => CoreScene.Item<ItemUserDeco>(id, false)).ToList();
		decos.ForEach(d => d.roomStart = true);
		Items items = scene.Items(decos.ToArray());
		Items.AddToInventory("lamp_std", 1);
		// Adding sofa_red also brings sofa_std, so the save lists three decorations, and all three
		// count for the start room.
		Items.AddToInventory("sofa_red", 1);
		Assert.Equal("3|lamp_std|1|sofa_std|1|sofa_red|1|", items.GetSaveData());
		Assert.Equal(3, Items.GetNumDecoForRoom(UserDecoManager.Room.start));
	}

	[Fact]
	public void DigPicksTheSeasonsNonConsumableFirstAndNothingOwned()
	{
		scene.SeasonGame(Season.christmas);
		ItemCostume hat = CoreScene.Item<ItemCostume>("xmas_hat", false, Season.christmas);
		hat.prefab = scene.Add("hat_object", false);
		List<InteractionItem> all = new List<InteractionItem> { CoreScene.Item<ItemFood>("sausage", true), CoreScene.Item<ItemToy>("ball", false), hat };
		all.ForEach(i => i.diggable = true);
		Items items = scene.Items(all.ToArray());
		Items.AddToInventory("ball", 1);
		// With the ball owned, the christmas hat, a non-consumable of the game's season, is picked
		// first; once the hat is owned too, 20 seeded draws all give the consumable sausage.
		Assert.Equal("xmas_hat", items.GetDigItem().id);
		Items.AddToInventory("xmas_hat", 1);
		UnityEngine.Random.InitState(2);
		Assert.All(Enumerable.Range(0, 20), i => Assert.Equal("sausage", items.GetDigItem().id));
	}

	[Fact]
	public void EasterGiftIsNeverAnOwnedNonConsumable()
	{
		scene.SeasonGame(Season.easter);
		List<InteractionItem> all = new List<InteractionItem> { CoreScene.Item<ItemFood>("egg", true), CoreScene.Item<ItemToy>("bunny", false), CoreScene.Item<ItemToy>("basket", false) };
		all.ForEach(i => i.gardenEasterGift = true);
		Items items = scene.Items(all.ToArray());
		Items.AddToInventory("egg", 1);
		Items.AddToInventory("basket", 1);
		UnityEngine.Random.InitState(4);
		// The owned basket is never drawn, while the egg, though owned, is consumable and is still
		// drawn; with seed 4, both bunny and egg appear in 40 draws.
		List<string> picks = Enumerable.Range(0, 40).Select(i => items.GetGardenEasterGiftItem().id).ToList();
		Assert.Equal(new string[] { "bunny", "egg" }, picks.Distinct().OrderBy(p => p));
	}

	[Fact]
	public void NothingLeftToFindOrDigGivesNoItem()
	{
		scene.SeasonGame(Season.easter);
		ItemToy bunny = CoreScene.Item<ItemToy>("bunny", false);
		bunny.gardenEasterGift = bunny.diggable = true;
		Items items = scene.Items(bunny);
		Items.AddToInventory("bunny", 1);
		// The only candidate is an owned non-consumable, so both lookups return null.
		Assert.Null(items.GetGardenEasterGiftItem());
		Assert.Null(items.GetDigItem());
	}
}
