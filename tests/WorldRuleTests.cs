using Xunit;

/// <summary>
/// The trampoline's rules: a landing without a tap, a trick swiped wrong.
/// </summary>
public class WorldTrampolineTests
{
	[Fact]
	public void MissedTapDropsToTheLowestJump()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Trampolin", 90);
			Steps.Jump(game, true);
			Steps.Jump(game, true);
			Assert.Equal(150, Steps.Jump(game, false));
			Assert.Equal(50, Steps.Jump(game, false));
		}
	}

	// The first gesture swiped the wrong way stays wrong; the right last one doesn't make up for it.
	[Fact]
	public void WrongSwipeFailsTheTrick()
	{
		string[] opposite = { "up", "down", "left", "right" };
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Trampolin", 90);
			for (int i = 0; i < 3; i++)
			{
				Steps.Jump(game, true);
			}
			string[] trick = Steps.Trick(game).ToArray();
			Steps.Swipe(game, opposite[System.Array.IndexOf(opposite, trick[0]) ^ 1]);
			Steps.Swipe(game, trick[1]);
			Steps.Swipe(game, trick[2]);
			Assert.True(game.Send("frames 1").Shows("gesture_wrong_" + trick[0]));
			Steps.Jump(game, false);
			game.Send("frames 30");
			Assert.StartsWith("0|", game.Quit()[1]);
		}
	}
}

/// <summary>
/// The garden's rules: what stops the dog, the dropping and the bag, the Easter egg.
/// </summary>
public class WorldGardenTests
{
	// With seed 7 the target after the first dig is the dropping spot at the back left, which lies
	// on the line from the dog to the ground at the lower right of the screen.
	[Fact]
	public void BagOnTheDroppingGivesXp()
	{
		using (GameProcess game = new GameProcess(_seed: 7))
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Garden", 150);
			Steps.CollectItems(game, Steps.WalkToFirstTarget(game));
			Output dropped = game.Send("frames 80\ndown 718 24\nframes 240\nup\nframes 60\nwhere dropping_collider");
			Assert.True(dropped.Shows("garden_bag"));
			Output cleared = game.Send("drag 262 60 " + dropped.Where("dropping_collider") + " 20\nframes 10\nwhere dropping(Clone)");
			Assert.False(Steps.Has(cleared, "dropping(Clone)"));
			Assert.StartsWith("3|", game.Quit()[1]);
		}
	}

	[Fact]
	public void AtEasterTheFirstTargetHidesTheEggGift()
	{
		using (GameProcess game = new GameProcess("easter"))
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Garden", 150);
			Assert.True(Steps.Has(game.Send("where easter_gift(Clone)"), "easter_gift(Clone)"));
			Output found = Steps.WalkToFirstTarget(game);
			Assert.False(Steps.Has(game.Send("where easter_gift(Clone)"), "easter_gift(Clone)"));
			Steps.CollectItems(game, found);
			game.Send("frames 60");
			Assert.EndsWith("|food_easter_egg|1|", game.Quit()[2]);
		}
	}
}

/// <summary>
/// Going back with Escape through help, map and deco mode.
/// </summary>
public class WorldDecorationTests
{
	[Fact]
	public void EscapeClosesMapThenHelpThenDecoModeThenLeavesTheRoom()
	{
		using (GameProcess game = new GameProcess(_save: "1\n0|0|0|0|0|0|0|0\n2|mat_std|1|mat_pink|1|"))
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Wash", 90);
			Assert.True(game.Send("tap 964 708\nframes 40").Shows("inventory_background_deco"));
			Assert.True(game.Send("tap 160 708\nframes 5").Shows("help_minigame_wash"));
			Output helpClosed = game.Send("key Escape\nframes 5");
			Assert.False(helpClosed.Shows("help_minigame_wash"));
			Assert.True(helpClosed.Shows("inventory_background_deco"));
			Assert.True(game.Send("tap 60 708\nframes 30").Shows("map_background"));
			Output mapClosed = game.Send("key Escape\nframes 30");
			Assert.False(mapClosed.Shows("map_background"));
			Assert.True(mapClosed.Shows("inventory_background_deco"));
			Assert.True(game.Send("key Escape\nframes 40").Shows("inventory_background"));
			Assert.True(Steps.InRoom(game, "wash"));
		}
	}

	[Fact]
	public void EscapeInTheMiddleOfADecoDragCancelsIt()
	{
		using (GameProcess game = new GameProcess(_save: RoomPlay.Save("0|0|0|0|0|0|0|0", "2|toy_bone|2|sofa_red|1|")))
		{
			RoomPlay.WakeUp(game);
			Assert.Equal("382 60", game.Send("tap 964 708\nframes 40").Tap("sofa_red"));
			Output escaped = game.Send("down 382 60\nmove 390 75\nmove 400 100\nkey Escape\nframes 40\nmove 512 384\nup\nframes 10");
			Assert.DoesNotContain(escaped.Log, l => l.StartsWith("Error"));
			Assert.True(escaped.Shows("inventory_background"));
		}
	}
}
