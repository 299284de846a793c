using System.Linq;
using Xunit;

/// <summary>
/// The rules and branches the room jobs rest on, played through the example as a player would.
/// </summary>
public class RoomRuleTests
{
	// Food feeds (food need served), a toy amuses (fun need served); only a consumable is used up.
	[Theory]
	[InlineData(262, "3|0|0|0|0|3|3|3", "|food_biscuit|1|toy_ball|1|")]
	[InlineData(382, "3|0|0|0|3|0|3|3", "|food_biscuit|2|toy_ball|1|")]
	public void GivenItemServesItsNeed(int _slotX, string _progress, string _items)
	{
		using (GameProcess game = new GameProcess(_save: RoomPlay.Save("0|0|0|0|0|0|0|0", "2|food_biscuit|2|toy_ball|1|")))
		{
			RoomPlay.WakeUp(game);
			game.Send("tap 312 140\nframes 5\ndrag " + _slotX + " 60 512 384 20\nframes 70");
			string[] save = game.Quit();
			Assert.Equal(_progress, save[1]);
			Assert.Contains(_items, save[2]);
		}
	}

	[Fact]
	public void DropBesideTheDogIsACancel()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			Assert.Equal("262 60", game.Send("tap 312 140\nframes 5").Tap("toy_bone"));
			Output dropped = game.Send("drag 262 60 150 450 20\nframes 70");
			Assert.DoesNotContain(dropped.Draws, d => d.StartsWith("label xp_star"));
			string[] save = game.Quit();
			Assert.StartsWith("0|", save[1]);
			Assert.Contains("|toy_bone|2|", save[2]);
		}
	}

	// A tap on the dog gives 1 love xp. An unmet need (20 food) flies its icon instead and the xp
	// is withheld; serving a need that was unmet (20 love) pays and cuts all needs to 75 percent.
	[Theory]
	[InlineData("0|0|0|0|20|0|0|0", "0|0|0|0|21|1|1|0", "need_food")]
	[InlineData("0|0|0|0|4|8|12|20", "1|0|0|0|3|6|9|0", "need_love_ok")]
	public void UnmetNeedWithholdsXpUntilServed(string _progress, string _after, string _icon)
	{
		using (GameProcess game = new GameProcess(_save: RoomPlay.Save(_progress, "1|toy_bone|1|")))
		{
			RoomPlay.WakeUp(game);
			Assert.True(game.Send("tap 512 384\nframes 50").Shows(_icon));
			Assert.Equal(_after, game.Quit()[1]);
		}
	}

	// On the dirty dog only the shower starts washing: the sponge makes it bark (no stroke bar),
	// and shampoo dropped on it is refused and kept.
	[Fact]
	public void DirtyDogRefusesSpongeAndShampoo()
	{
		using (GameProcess game = new GameProcess(_save: RoomPlay.Save("0|1|0|0|0|0|0|0", "1|wash_shampoo|1|")))
		{
			Output tab = RoomPlay.Enter(game, RoomPlay.MapWash, 1);
			Assert.Equal("382 60", tab.Tap("wash_shampoo"));
			Assert.Equal("502 60", tab.Tap("wash_sponge"));
			Output sponge = game.Send("down 502 60\nmove 502 70\nmove 512 384\nmove 480 384\nframes 20");
			Assert.False(sponge.Shows("strokebar_background"));
			Output shampoo = game.Send("up\nframes 30\ndrag 382 60 512 384 20\nframes 30");
			Assert.Contains(shampoo.Draws, d => d.StartsWith("label wash_shampoo \"1\""));
			string[] save = game.Quit();
			Assert.StartsWith("0|", save[1]);
			Assert.Contains("|wash_shampoo|1|", save[2]);
		}
	}

	[Fact]
	public void NakedButtonTakesTheCostumesOff()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.Enter(game, RoomPlay.MapDress, 2);
			Assert.True(game.Send("drag 382 60 512 384 20\nframes 10").Shows("btn_naked"));
			Output naked = game.Send("tap 80 384\nframes 10\nwhere costume_hat_object(Clone)");
			Assert.DoesNotContain(naked.Lines, l => l.StartsWith("where costume_hat_object"));
			Assert.True(naked.Shows("btn_naked_inactive"));
			// an undressed photo gives 2 xp, a dressed one 4
			Assert.Contains(game.Send("tap 944 384\nframes 60").Draws, d => d.Contains("\"+2\""));
		}
	}

	// After a perfect hit starts the sequence of a symbol type, the next hit of that type fills
	// its bar by 40 (perfect), 30 (good) or 20 (bad) percent.
	[Theory]
	[InlineData(0, 40)]
	[InlineData(5, 30)]
	[InlineData(8, 20)]
	public void DiscoHitIsGradedByItsTiming(int _lateFrames, int _percent)
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.Enter(game, RoomPlay.MapDisco, 3);
			game.Send("drag 262 60 512 384 20");
			RoomPlay.Hit(game, 0, 0);
			Assert.InRange(RoomPlay.Bar(RoomPlay.Hit(game, 0, _lateFrames), 0), _percent - 1, _percent + 1);
		}
	}

	[Fact]
	public void DiscoHitOfAnotherTypeRestartsTheSequence()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.Enter(game, RoomPlay.MapDisco, 3);
			game.Send("drag 262 60 512 384 20");
			RoomPlay.Hit(game, 0, 0);
			RoomPlay.Hit(game, 0, 0);
			Output other = RoomPlay.Hit(game, 1, 0);
			Assert.Equal(-1, RoomPlay.Bar(other, 0));
			Assert.Equal(0, RoomPlay.Bar(other, 1));
		}
	}

	// The Menu key opens the map in a room, not on the sleep screen.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MenuKeyOpensTheMapOnlyWhenAwake(bool _awake)
	{
		using (GameProcess game = new GameProcess())
		{
			game.Send(_awake ? "frames 40\ntap 512 384\nframes 90" : "frames 40");
			Assert.Equal(_awake, game.Send("key Menu\nframes 30").Shows("map_background"));
		}
	}

	[Fact]
	public void GardenChosenOnTheMapLoadsItsScene()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			Output garden = game.Send("tap 60 708\nframes 30\ntap " + RoomPlay.MapGarden + "\nframes 150\nwhere first_target");
			Assert.False(garden.Shows("map_background"));
			Assert.Equal("512 415", garden.Where("first_target"));
			Assert.True(garden.Shows("garden_bar_background"));
		}
	}
}
