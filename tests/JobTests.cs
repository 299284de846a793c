using System.Linq;
using Xunit;

/// <summary>
/// One short test a job of the game, each from the start with a player's input.
/// </summary>
public class JobTests
{
	// The sleep screen settles, a tap wakes the dog and the living room comes.
	private static void WakeUp(GameProcess _game)
	{
		_game.Send("frames 40\ntap 512 384\nframes 90");
	}

	[Fact]
	public void GivingAToyAddsXp()
	{
		using (GameProcess game = new GameProcess())
		{
			WakeUp(game);
			Output tab = game.Send("tap 312 140\nframes 5");
			Assert.Equal("262 60", tab.Tap("toy_bone"));
			Output played = game.Send("drag 262 60 512 384 20\nframes 70");
			Assert.Contains(played.Draws, d => d.Contains("\"+4\""));
			string[] save = game.Quit();
			Assert.StartsWith("4|", save[1]);
			Assert.Contains("|toy_bone|1|", save[2]);
		}
	}
}
