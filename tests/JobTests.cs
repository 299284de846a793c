/*
 * Drives the game through a GameProcess with text commands (frames, tap, drag, down/move/up,
 * where, key) and checks the Output of each batch: textures shown, draw lines, log lines and
 * "where" lines. Most tests wake the dog or enter a room through RoomPlay, play one job, then Quit
 * and read the save lines. Index 1 is the progress line, whose first field rises by the xp label
 * drawn. Index 2 is the items line "count|name|amount|…", and index 3 is the map line. A test can
 * start from its own save text, built by RoomPlay.Save.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// One short test a job of the game, each from the start with a player's input.
/// </summary>
public class JobTests
{
	[Fact]
	public void StartShowsTheSleepScreenAndWritesTheWelcomeGift()
	{
		using (GameProcess game = new GameProcess())
		{
			Output start = game.Send("frames 40");
			// The expected title texture follows the UI culture: "de" for German, "en" for every
			// other language.
			string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? "de" : "en";
			Assert.True(start.Shows("logo") && start.Shows("title_" + language));
			// The save file exists before any Quit, so the welcome gift is written at start.
			Assert.True(File.Exists(game.SavePath));
			// The start picture is gone after another 40 frames.
			Assert.False(game.Send("frames 40").Shows("start_picture"));
			string[] save = game.Quit();
			Assert.Contains("|toy_bone|2|", save[2]);
			Assert.Equal("1|3|4|6|7|8|", save[3]);
		}
	}

	[Fact]
	public void TapWakesTheDogIntoTheLivingRoom()
	{
		using (GameProcess game = new GameProcess())
		{
			Assert.False(game.Send("frames 40").Shows("inventory_background"));
			// 512 384 is the middle of the 1024x768 screen, where the sleeping dog is tapped.
			Output room = game.Send("tap 512 384\nframes 90");
			Assert.False(room.Shows("logo"));
			Assert.True(room.Shows("inventory_background") && room.Shows("btn_map"));
		}
	}

	[Fact]
	public void GivingAToyAddsXp()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			// 312 140 opens tab 0 of the inventory (RoomPlay.Enter uses 312 + 100 × tab); its
			// first slot is at 262 60.
			Output tab = game.Send("tap 312 140\nframes 5");
			Assert.Equal("262 60", tab.Tap("toy_bone"));
			// Dropping the bone on the dog draws "+4", so the progress line starts with 4 and the
			// bone count falls from 2 to 1.
			Output played = game.Send("drag 262 60 512 384 20\nframes 70");
			Assert.Contains(played.Draws, d => d.Contains("\"+4\""));
			string[] save = game.Quit();
			Assert.StartsWith("4|", save[1]);
			Assert.Contains("|toy_bone|1|", save[2]);
		}
	}

	[Fact]
	public void SwipeOnTheDogAddsLoveXp()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			// A short downward swipe over the dog (y 340 to 440 in 4 steps).
			Output petted = game.Send("drag 512 340 512 440 4\nframes 50");
			Assert.Contains(petted.Draws, d => d.Contains("\"+2\""));
			Assert.Equal("2|0|0|0|2|2|2|0", game.Quit()[1]);
		}
	}

	[Fact]
	public void GiftItemsFlyOutAndATapCollectsOne()
	{
		// The first field starts at 9, so giving the bone (+4) makes 13, and the expected "3|1|0|"
		// keeps 3 in the first field and 1 in the second.
		using (GameProcess game = new GameProcess(_save: RoomPlay.Save("9|0|0|0|0|0|0|0", "2|toy_bone|2|sofa_red|1|")))
		{
			RoomPlay.WakeUp(game);
			Output fetched = game.Send("tap 312 140\ndrag 262 60 512 384 20\nframes 200\nwhere flying_item(Clone)");
			// One "where" line is printed per flying item found.
			string[] items = fetched.Lines.Where(l => l.StartsWith("where flying_item")).ToArray();
			Assert.NotEmpty(items);
			// Tapping the point of one item collects it, so one line fewer is printed afterwards.
			Output collected = game.Send("tap " + fetched.Where("flying_item(Clone)") + "\nframes 60\nwhere flying_item(Clone)");
			Assert.Equal(items.Length - 1, collected.Lines.Count(l => l.StartsWith("where flying_item")));
			string[] save = game.Quit();
			Assert.StartsWith("3|1|0|", save[1]);
			// 10 item units before: the 7 default items, a bone and two sofas
			string[] parts = save[2].Split('|');
			// Sums the amounts at index 2 + 2i of the items line. For example
			// "2|toy_bone|2|sofa_red|1|" gives 2 + 1 = 3.
			Assert.True(Enumerable.Range(0, int.Parse(parts[0])).Sum(i => int.Parse(parts[2 + 2 * i])) > 10);
		}
	}

	[Fact]
	public void StrokingFillsTheBarAndAddsLoveXp()
	{
		using (GameProcess game = new GameProcess(_save: RoomPlay.Save("0|1|0|0|0|0|0|0", "1|toy_bone|1|")))
		{
			RoomPlay.WakeUp(game);
			// Press, a 10 px move, a hold, release and press again bring up the stroke bar.
			Output stroke = game.Send("down 512 384\nmove 522 384\nframes 40\nup\nframes 15\ndown 512 384");
			Assert.True(stroke.Shows("strokebar_background"));
			// a pause drains the bar
			Output paused = game.Send(string.Concat(Enumerable.Repeat("move 480 384\nmove 540 384\n", 10)) + "up\nframes 90\ndown 512 384");
			// Field 5 of a draw line is the drawn size "WxH", so a width of 0 means an empty bar.
			Assert.Contains(paused.Draws, d => d.StartsWith("texture strokebar_bar ") && d.Split(' ')[5].StartsWith("0x"));
			// 72 back-and-forth pairs fill the bar. After release the bar closes, and the seed
			// "0|1|…" becomes "10|1|0|0|10|10|10|0".
			string moves = string.Concat(Enumerable.Repeat("move 480 384\nmove 540 384\n", 72));
			Output back = game.Send(moves + "up\nframes 60");
			Assert.False(back.Shows("strokebar_background"));
			Assert.True(back.Shows("inventory_background"));
			Assert.Equal("10|1|0|0|10|10|10|0", game.Quit()[1]);
		}
	}

	[Fact]
	public void MapTakesTheDogToTheChosenRoom()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.WakeUp(game);
			// 60 708 is the map button.
			Assert.True(game.Send("tap 60 708\nframes 30").Shows("map_background"));
			// After travelling to the wash room, 160 708 opens help, which shows that room's
			// picture.
			Output room = game.Send("tap " + RoomPlay.MapWash + "\nframes 90\ntap 160 708\nframes 30");
			Assert.False(room.Shows("map_background"));
			Assert.True(room.Shows("help_minigame_wash"));
		}
	}

	[Fact]
	public void WashingStepByStepAddsCleanXp()
	{
		using (GameProcess game = new GameProcess(_save: RoomPlay.Save("0|1|0|0|0|0|0|0", "1|wash_shampoo|1|")))
		{
			RoomPlay.Enter(game, RoomPlay.MapWash, 1);
			// Rub(262) brings the first slot's item onto the dog and rubs it there.
			Output wet = game.Send(RoomPlay.Rub(262));
			Assert.Contains(wet.Draws, d => d.Contains("\"+2\""));
			// The shampoo at 382 is dropped, then the items at 382 and 502 are rubbed in turn. The
			// total is 8 xp and the single shampoo is used up.
			game.Send("drag 382 60 512 384 20\nframes 10\n" + RoomPlay.Rub(382) + "\n" + RoomPlay.Rub(502));
			string[] save = game.Quit();
			Assert.StartsWith("8|", save[1]);
			Assert.Contains("|wash_shampoo|0|", save[2]);
		}
	}

	[Fact]
	public void DressedPhotoIsSavedAndGivesXp()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.Enter(game, RoomPlay.MapDress, 2);
			Output dressed = game.Send("drag 382 60 512 384 20\nframes 10\nwhere costume_hat_object(Clone)");
			Assert.Contains(dressed.Lines, l => l.StartsWith("where costume_hat_object(Clone) "));
			// 944 384 takes the photo. The share screen replaces the inventory and Screenshot.png
			// is written to SaveDir.
			Output photo = game.Send("tap 944 384\nframes 60");
			Assert.True(photo.Shows("share_background"));
			Assert.False(photo.Shows("inventory_background"));
			Assert.True(File.Exists(Path.Combine(game.SaveDir, "Screenshot.png")));
			// 772 569 closes the share screen.
			Assert.True(game.Send("tap 772 569\nframes 30").Shows("inventory_background"));
			Assert.StartsWith("4|", game.Quit()[1]);
		}
	}

	[Fact]
	public void DiscoHitsPlayADanceAndAddFunXp()
	{
		using (GameProcess game = new GameProcess())
		{
			RoomPlay.Enter(game, RoomPlay.MapDisco, 3);
			// the lanes slide in from below the screen and go back there when the song ends
			Assert.Equal("205 300", game.Send("drag 262 60 512 384 20\nframes 30").Tap("disco_clickzone"));
			for (int i = 0; i < 4; i++)
			{
				RoomPlay.Hit(game, 0, 0);
			}
			// 600 frames let the song end; the zone then sits at 205 -300, off screen.
			Output end = game.Send("frames 600");
			Assert.Equal("205 -300", end.Tap("disco_clickzone"));
			Assert.True(end.Shows("inventory_background"));
			Assert.StartsWith("6|", game.Quit()[1]);
		}
	}
}
