using System.Linq;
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
	// Held on the ground toward the tree (a circle), the bench (a rectangle) or the garden's right
	// edge, the dog walks until it stops there; the meter (200 px = 10 m to the first target) then
	// tells where it stands: 3.4 m, 3 m and 8.1 m from the target.
	[Theory]
	[InlineData("205 354", 132)]
	[InlineData("780 388", 141)]
	[InlineData("153 307", 37)]
	public void BlockersAndTheWalkAreaStopTheDog(string _toward, int _meter)
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Garden", 150);
			Assert.InRange(Steps.Height(game.Send("down " + _toward + "\nframes 240"), "garden_bar"), _meter - 2, _meter + 2);
			Assert.InRange(Steps.Height(game.Send("frames 60"), "garden_bar"), _meter - 2, _meter + 2);
		}
	}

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
/// Going back with Escape, the player's decorations and the season's room decorations.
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
			game.Send("key Escape\nframes 90");
			Assert.True(Steps.InRoom(game, "std"));
		}
	}

	[Fact]
	public void PlacedItemReplacesTheOneOfItsSlotAndIsKept()
	{
		string[] save;
		using (GameProcess game = new GameProcess(_save: "7\n0|0|0|0|0|0|0|0\n5|sofa_std|1|sofa_red|1|sofa_blue|1|lamp_std|1|lamp_green|1|\n\n0\nundef|2013\nstart:sofa_red|start:lamp_green"))
		{
			RoomPlay.WakeUp(game);
			Output deco = game.Send("tap 964 708\nframes 40");
			game.Send("drag " + deco.Tap("sofa_blue") + " 400 450 20\nframes 10");
			save = game.Quit();
		}
		Assert.Equal("start:lamp_green|start:sofa_blue", save[6]);
		using (GameProcess game = new GameProcess(_save: string.Join("\n", save)))
		{
			Output room = game.Send("frames 5\nwhere sofa_std\nwhere sofa_red\nwhere sofa_blue\nwhere lamp_std\nwhere lamp_green");
			Assert.Equal(new[] { "sofa_blue", "lamp_green" }, room.Lines.Where(l => l.StartsWith("where ")).Select(l => l.Split(' ')[1]));
		}
	}

	// The collected decorations of the save come back only in the same season and season year.
	[Theory]
	[InlineData("christmas", "christmas|2013", true)]
	[InlineData("easter", "christmas|2013", false)]
	[InlineData("christmas", "christmas|2012", false)]
	public void RoomDecorationsStayOnlyForTheirSeasonAndYear(string _season, string _saved, bool _shown)
	{
		using (GameProcess game = new GameProcess(_season, _save: "6\n0|0|0|0|0|0|0|0\n0|\n\n0\n" + _saved + "|deco_xmas_tree"))
		{
			Assert.Equal(_shown, Steps.Has(game.Send("frames 5\nwhere deco_xmas_tree_mesh"), "deco_xmas_tree_mesh"));
		}
	}
}

/// <summary>
/// Seasonal items come only in their season.
/// </summary>
public class WorldSeasonTests
{
	// Outside Christmas (seed 2 would pick the Christmas hat among the diggable items) no dig brings
	// it; at Christmas the season's own item comes first.
	[Theory]
	[InlineData("christmas", true)]
	[InlineData("none", false)]
	public void DigsBringSeasonalItemsOnlyInTheirSeason(string _season, bool _hat)
	{
		using (GameProcess game = new GameProcess(_season, 2))
		{
			RoomPlay.WakeUp(game);
			Steps.GoTo(game, "Garden", 150);
			Steps.CollectItems(game, Steps.WalkToFirstTarget(game));
			game.Send("frames 60");
			Assert.Equal(_hat, game.Quit()[2].Contains("|costume_xmas_hat|1|"));
		}
	}
}
