/*
 * Holds two groups of tests. MoreJobTests drives the running game like JobTests, using Steps to
 * reach the map, trampoline, garden and decoration, and checks saves of each format version across
 * a restart. MoreJobEngineTests builds tiny scenes in EngineHost and steps them with
 * CoreScene.Frames to test single components directly. Each of those tests puts back any static
 * state it changed and destroys what it built in a finally block. Their shared xUnit collection
 * "engine" keeps them from running in parallel with one another.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test a job of the game, from the trampoline to the small parts, each from the start
/// with a player's input.
/// </summary>
public class MoreJobTests
{
	[Fact]
	public void TrampolineTrickAddsFunXp()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Trampolin", 90);
			// Three tapped landings reach the top height, where the trick appears.
			for (int i = 0; i < 3; i++)
			{
				Steps.Jump(game, true);
			}
			List<string> trick = Steps.Trick(game);
			Assert.Equal(3, trick.Count);
			// Each gesture is swiped in order, and each one then draws a gesture_done_ texture.
			trick.ForEach(g => Steps.Swipe(game, g));
			Assert.Equal(3, game.Send("frames 1").Draws.Count(d => d.StartsWith("texture gesture_done_")));
			// A landing without a tap ends the trick; the fun xp then shows as 3 in the first
			// field.
			Steps.Jump(game, false);
			game.Send("frames 30");
			Assert.StartsWith("3|", game.Quit()[1]);
		}
	}

	[Fact]
	public void GardenDigBringsAnItem()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			// The bar height is measured on arrival, before the dog moves.
			int far = Steps.Height(Steps.GoTo(game, "Garden", 150), "garden_bar");
			// 512 415 is where first_target lies. Holding there walks the dog toward it, and the
			// bar grows.
			Output near = game.Send("down 512 415\nframes 60");
			Assert.True(Steps.Height(near, "garden_bar") > far);
			Output dug = game.Send("frames 140\nup\nframes 60\nwhere flying_item(Clone)");
			Steps.CollectItems(game, dug);
			game.Send("frames 60");
			// The dug sausage is appended after the welcome bone.
			Assert.EndsWith("|toy_bone|2|food_sausage|1|", game.Quit()[2]);
		}
	}

	// A save of each format version (each takes its own way through Game.Load) is there at the
	// next start and is written back as version 8. The map line lists every room anyway.
	[Theory]
	[InlineData(1, 2)]
	[InlineData(3, 3)]
	[InlineData(6, 5)]
	[InlineData(7, 6)]
	[InlineData(8, 7)]
	[InlineData(8, 3)]		// cut short, as when the app is killed while saving
	public void SavedGameIsThereAtTheNextStart(int _version, int _parts)
	{
		string[] data =
		{
			"7|1|0|0|1|2|3|4",
			"9|wash_shower|1|wash_sponge|1|wash_towel|1|costume_hat|1|costume_shoes|1|song_1|1|garden_bag|1|toy_bone|2|food_biscuit|3|",
			"1|3|4|6|7|8|",
			"2|2024|12|24|deco_xmas_tree",
			"undef|2013|deco_xmas_tree",
			"start:sofa_red",
			"120",
		};
		// For example (6, 5) writes "6" and then the first five data lines.
		using (GameProcess game = new GameProcess(_save: _version + "\n" + string.Join("\n", data.Take(_parts))))
		{
			Assert.True(game.Send("frames 40").Shows("logo"));
			string[] save = game.Quit();
			Assert.Equal("8", save[0]);
			// Only the first six lines are compared as text.
			int loaded = System.Math.Min(_parts, 6);
			Assert.Equal(data.Take(loaded), save.Skip(1).Take(loaded));
			Assert.True(_parts < 7 || float.Parse(save[7], CultureInfo.InvariantCulture) >= 120f);
		}
	}

	[Fact]
	public void EscapeGoesBackRoomByRoomThenQuits()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Wash", 90);
			Assert.True(Steps.InRoom(game, "wash"));
			// The first Escape leaves the wash room for the living room, not the sleep screen.
			Assert.False(game.Send("key Escape\nframes 90").Shows("logo"));
			Assert.True(Steps.InRoom(game, "std"));
			Assert.True(game.Send("key Escape\nframes 90").Shows("logo"));
			// A third Escape quits: nothing is drawn and the log reports the save.
			Output end = game.Send("key Escape\nframes 5");
			Assert.Empty(end.Draws);
			Assert.Contains("Warning: Saving finished", end.Log);
		}
	}

	[Fact]
	public void PlacedDecorationShowsAndIsKept()
	{
		string[] save;
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			// Collects the welcome gift, which holds the red sofa.
			Steps.CollectItems(game, game.Send("frames 30\nwhere flying_item(Clone)"));
			Output deco = game.Send("frames 60\ntap 964 708\nframes 40");
			Assert.True(deco.Shows("inventory_background_deco"));
			// The sofa is dragged from its deco slot to 400 450, where it replaces the standard
			// one.
			Output placed = game.Send("drag " + deco.Tap("sofa_red") + " 400 450 20\nframes 10\nwhere sofa_red\nwhere sofa_std");
			Assert.True(Steps.Has(placed, "sofa_red"));
			Assert.False(Steps.Has(placed, "sofa_std"));
			Assert.True(game.Send("tap 964 708\nframes 40").Shows("inventory_background"));
			save = game.Quit();
		}
		Assert.Equal("start:sofa_red", save[6]);
		// The saved lines restart the game, and the red sofa is placed again.
		using (GameProcess game = new GameProcess(_save: string.Join("\n", save)))
		{
			Assert.True(Steps.Has(game.Send("frames 5\nwhere sofa_red"), "sofa_red"));
		}
	}

	[Fact]
	public void SeasonDecorationDropsAndAppearsInItsRoom()
	{
		using (GameProcess game = new GameProcess("christmas"))
		{
			RoomPlay.WakeUp(game);
			Steps.CollectItems(game, game.Send("frames 30\nwhere flying_item(Clone)"));
			Output room = game.Send("where deco_xmas_tree_mesh\nwhere particle_sparkle(Clone)");
			Assert.True(Steps.Has(room, "deco_xmas_tree_mesh"));
			Assert.True(Steps.Has(room, "particle_sparkle(Clone)"));
			Assert.Equal("christmas|2013|deco_xmas_tree", game.Quit()[5]);
		}
	}

	[Fact]
	public void HelpShowsTheRoomsPictureUntilTapped()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			Assert.True(game.Send("tap 160 708\nframes 5").Shows("help_minigame_std"));
			Assert.False(game.Send("tap 250 250\nframes 5").Shows("help_minigame_std"));
		}
	}

	[Fact]
	public void CameraZoomsToATappedObjectAndFollowsTheHead()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			string painting = game.Send("where painting").Where("painting");
			Output tapped = game.Send("tap " + painting + "\nframes 5\nwhere painting");
			// After 5 frames the camera is on its way, so the painting has left its point, and one
			// zoom click is logged.
			Assert.NotEqual("512 384", tapped.Where("painting"));
			Assert.Single(tapped.Log, l => l == "clicked on object with click behavior zoom to");
			// After 90 frames the painting sits at the screen centre.
			Assert.Equal("512 384", game.Send("frames 90\nwhere painting").Where("painting"));
			Assert.NotEqual("512 384", game.Send("head 0.5 0.2\nwhere painting").Where("painting"));
			// In another room the head still moves the view a little around the room's view, and a
			// centred head gives the rest view back.
			Steps.GoTo(game, "Disco");
			// Points keeps both lines: index 0 with the head as left above, index 1 after "head 0
			// 0".
			List<string> disco = Steps.Points(game.Send("where dogpos_disco\nhead 0 0\nwhere dogpos_disco"), "dogpos_disco");
			Assert.Equal("512 309", disco[1]);
			Assert.NotEqual(disco[1], disco[0]);
			OnScreen(disco[0]);
			// The garden camera follows the dog wherever it is steered, on every visit.
			for (int visit = 0; visit < 2; visit++)
			{
				if (visit > 0)
				{
					// The second visit leaves through the living room, so the garden is entered
					// anew.
					Steps.GoTo(game, "Std");
				}
				Steps.GoTo(game, "Garden", 150);
				foreach (string toward in new[] { "100 300", "900 200", "512 100" })
				{
					// The dog is steered toward each point for 60 frames; its screen point must
					// stay on screen.
					OnScreen(game.Send("down " + toward + "\nframes 60\nwhere dog\nup\nframes 5").Where("dog"));
				}
			}
		}
	}

	/// <summary>
	/// Assert.InRange includes its bounds, so 0 and 1024 or 768 still pass.
	/// </summary>
	private static void OnScreen(string _point)
	{
		string[] xy = _point.Split(' ');
		Assert.InRange(int.Parse(xy[0]), 0, 1024);
		Assert.InRange(int.Parse(xy[1]), 0, 768);
	}

	[Fact]
	public void SmallPartsDoTheirWork()
	{
		using (GameProcess game = new GameProcess())
		{
			// No fps counter is drawn.
			Assert.DoesNotContain(game.Send("frames 1").Draws, d => d.Contains(" fps\""));
			RoomPlay.WakeUp(game);
			Output start = game.Send("where shadow\nwhere bone_back\nwhere ScreenshotTool");
			Assert.False(Steps.Has(start, "ScreenshotTool"));
			// The shadow stands at the same screen point as bone_back.
			Assert.Equal(start.Where("bone_back"), start.Where("shadow"));
			// A swipe on the dog spawns hearts, which are gone 60 frames later.
			Assert.True(Steps.Has(game.Send("drag 512 340 512 440 4\nframes 20\nwhere particle_hearts(Clone)"), "particle_hearts(Clone)"));
			Assert.False(Steps.Has(game.Send("frames 60\nwhere particle_hearts(Clone)"), "particle_hearts(Clone)"));
			Steps.GoTo(game, "Garden", 150);
			// The dig leaves a hole, which is removed within 120 frames.
			Assert.True(Steps.Has(Steps.WalkToFirstTarget(game), "dig_hole(Clone)"));
			Assert.False(Steps.Has(game.Send("frames 120\nwhere dig_hole(Clone)"), "dig_hole(Clone)"));
		}
	}
}

/// <summary>
/// The parts of the seasons, the camera and the small parts whose effect the program doesn't print,
/// or that nothing in the game calls, tried in a small world of their own.
/// </summary>
[Collection("engine")]
public class MoreJobEngineTests
{
	/// <summary>
	/// Object.Destroy takes effect at the end of a frame, so one frame is run to finish it before
	/// the next test.
	/// </summary>
	private static void DestroyAll(params GameObject[] _objects)
	{
		foreach (GameObject go in _objects)
		{
			UnityEngine.Object.Destroy(go);
		}
		EngineHost.Frame();
	}

	/// <summary>
	/// The "MainCamera" tag is what Camera.main looks up.
	/// </summary>
	private static GameObject MainCamera()
	{
		GameObject cam = new GameObject("MainCamera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam;
	}

	[Fact]
	public void SnowGlobeSnowsWhileShaken()
	{
		// Only the first snow globe of a run lives; this one must be it.
		FieldInfo first = typeof(Snowglobe).GetField("instanceActive", BindingFlags.NonPublic | BindingFlags.Static);
		// The static flag is cleared before building, and again in finally for later tests.
		first.SetValue(null, false);
		GameObject cam = null, globe = null;
		EngineHost.Build(() =>
		{
			cam = MainCamera();
			globe = new GameObject("snowglobe");
			// Zero emission, so the globe makes no snow until it is shaken.
			globe.AddComponent<ParticleSystem>().emissionRate = 0;
			Snowglobe snowglobe = globe.AddComponent<Snowglobe>();
			snowglobe.minEmissionRate = 5;
			snowglobe.maxEmissionRate = 50;
			snowglobe.minShakeDiff = 0.6f;
			snowglobe.maxShakeDiff = 3f;
			snowglobe.startEmissionDuration = 0;
			snowglobe.startEmissionFade = 0;
		});
		ParticleSystem snow = globe.GetComponent<ParticleSystem>();
		try
		{
			// 150 still frames make no particles.
			CoreScene.Frames(150);
			Assert.Equal(0, snow.particleCount);
			for (int i = 0; i < 10; i++)
			{
				// x flips between 1.5 and -1.5 each frame, a change of 3, the value given as
				// maxShakeDiff.
				EngineHost.SetAcceleration(new Vector3(i % 2 == 0 ? 1.5f : -1.5f, 0, -1));
				CoreScene.Frames(1);
			}
			EngineHost.SetAcceleration(new Vector3(0, 0, -1));
			Assert.True(snow.particleCount > 0);
			CoreScene.Frames(150);
			// 150 frames after the shaking stops, emission is off again.
			Assert.False(snow.enableEmission);
			// the debug key with the default, equal shake limits
			Snowglobe snowglobe = globe.GetComponent<Snowglobe>();
			snowglobe.maxShakeDiff = snowglobe.minShakeDiff;
			EngineHost.PressKey(KeyCode.Space);
			CoreScene.Frames(1);
			// Even with equal shake limits, Space turns emission on.
			Assert.True(snow.enableEmission);
		}
		finally
		{
			EngineHost.SetAcceleration(new Vector3(0, 0, -1));
			DestroyAll(globe, cam);
			first.SetValue(null, false);
		}
	}

	[Fact]
	public void FixedCameraTakesOverAndGivesBack()
	{
		GameObject cam = null, spot = null;
		EngineHost.SetScreen(1024, 768);
		// CameraControl.paused is static, and it is cleared so the camera moves.
		CameraControl.paused = false;
		EngineHost.Build(() =>
		{
			cam = MainCamera();
			cam.AddComponent<CameraControl>().fadeSpeed = 3f;
			spot = new GameObject("fixed_spot");
			spot.transform.position = new Vector3(2, 1, 0);
			spot.AddComponent<CameraTarget>();
			spot.AddComponent<FixedCamera>();
		});
		FixedCamera fixedCamera = spot.GetComponent<FixedCamera>();
		try
		{
			// Activate(true) moves the camera over frames (60 are run), while Activate(false) and
			// Deactivate(false) take effect at once.
			fixedCamera.Activate(true);
			CoreScene.Frames(60);
			Assert.True(Vector3.Distance(spot.transform.position, cam.transform.position) < 0.001f);
			fixedCamera.Deactivate(false);
			// Back at the origin, where the camera was built.
			Assert.True(Vector3.Distance(Vector3.zero, cam.transform.position) < 0.001f);
			fixedCamera.Activate(false);
			Assert.True(Vector3.Distance(spot.transform.position, cam.transform.position) < 0.001f);
			fixedCamera.Deactivate(true);
			CoreScene.Frames(60);
			Assert.True(Vector3.Distance(Vector3.zero, cam.transform.position) < 0.001f);
		}
		finally
		{
			List<GameObject> made = new List<GameObject> { spot, cam };
			// Helper targets found by these names are destroyed with the built objects.
			made.AddRange(new[] { "CameraDefaultTarget", "CameraMoveTarget", "TempTarget" }.SelectMany(EngineHost.FindAll));
			DestroyAll(made.ToArray());
		}
	}

	[Fact]
	public void LinkOpensTheBrowserAndDeviceIdShows()
	{
		List<string> log = new List<string>();
		// The host's log delegate is replaced by log.Add and restored in finally.
		System.Action<string> hostLog = EngineHost.Log;
		GameObject link = null, id = null;
		EngineHost.Build(() =>
		{
			link = new GameObject("link");
			link.AddComponent<Facebook>().urlBrowser = "https://example.org/dog";
			id = new GameObject("DeviceID");
			id.AddComponent<UnityEngine.UI.Text>();
			id.AddComponent<GetDeviceID>();
		});
		try
		{
			EngineHost.Log = log.Add;
			EngineHost.Frame();
			// The static Show opens the component's urlBrowser, which the host logs as OpenURL.
			Facebook.Show();
			Assert.Contains("OpenURL: https://example.org/dog", log);
			// The DeviceID text shows the device's unique identifier.
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, id.GetComponent<UnityEngine.UI.Text>().text);
		}
		finally
		{
			EngineHost.Log = hostLog;
			DestroyAll(link, id);
		}
	}
}
