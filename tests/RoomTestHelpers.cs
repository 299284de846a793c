using System.Linq;
using System.Text;

/// <summary>
/// The player's moves the room tests share, as example commands.
/// </summary>
public static class RoomPlay
{
	public const string MapWash = "512 474";
	public const string MapDress = "232 294";
	public const string MapDisco = "512 294";
	public const string MapGarden = "792 474";

	/// <summary>A version-8 save with this progress line and items line; all rooms on the map.</summary>
	public static string Save(string _progress, string _items)
	{
		return "8\n" + _progress + "\n" + _items + "\n1|3|4|6|7|8|\n0\nundef|2013\n\n0";
	}

	// The sleep screen settles, a tap wakes the dog and the living room comes.
	public static void WakeUp(GameProcess _game)
	{
		_game.Send("frames 40\ntap 512 384\nframes 90");
	}

	/// <summary>Wakes the dog, chooses the room on the map and opens the inventory tab.</summary>
	public static Output Enter(GameProcess _game, string _mapButton, int _tab)
	{
		WakeUp(_game);
		_game.Send("tap 60 708\nframes 30\ntap " + _mapButton + "\nframes 90");
		return _game.Send("tap " + (312 + 100 * _tab) + " 140\nframes 5");
	}

	/// <summary>Drags the item of the slot at x onto the dog and keeps rubbing it there for 1.5 s.</summary>
	public static string Rub(int _slotX)
	{
		StringBuilder commands = new StringBuilder("down " + _slotX + " 60\n");
		for (int i = 1; i <= 10; i++)
		{
			commands.AppendFormat("move {0} {1}\n", _slotX + (512 - _slotX) * i / 10, 60 + 32 * i);
		}
		for (int i = 0; i < 23; i++)
		{
			commands.Append("move 480 384\nmove 540 384\n");
		}
		return commands.Append("up\nframes 10").ToString();
	}

	/// <summary>
	/// Waits for the next falling disco symbol of that type and taps its lane when it is the given
	/// number of frames past its landing (8 px a frame; it lands at rect y 616).
	/// </summary>
	public static Output Hit(GameProcess _game, int _type, int _lateFrames)
	{
		int target = 616 + 8 * _lateFrames;
		Output output = _game.Send("frames 1");
		for (int tries = 0; tries < 100; tries++)
		{
			string[] symbol = output.Draws.Select(d => d.Split(' '))
				.Where(p => p[1] == "disco_icon_" + _type && p[5] == "64x64" && Y(p) <= target - 16)
				.OrderByDescending(Y).FirstOrDefault();
			if (symbol != null)
			{
				return _game.Send("frames " + ((target - Y(symbol)) / 8 - 1) + "\ntap " + symbol[9] + " 120");
			}
			output = _game.Send("frames 5");
		}
		return output;
	}

	/// <summary>The fill of the disco bar of that symbol type in percent, or -1 when not drawn.</summary>
	public static float Bar(Output _output, int _type)
	{
		string bar = _output.Draws.FirstOrDefault(d => d.Split(' ')[1] == "disco_bar_" + _type);
		return bar == null ? -1 : float.Parse(bar.Split(' ')[5].Split('x')[1]) / 2.8f;
	}

	private static int Y(string[] _draw)
	{
		return int.Parse(_draw[4].Split(',')[1]);
	}
}
