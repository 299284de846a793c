using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's steps that the tests of the trampoline, the garden and the rooms share.
/// </summary>
public static class Steps
{
	// Opens the map and chooses the room by the text of its button.
	public static Output GoTo(GameProcess _game, string _room, int _frames = 120)
	{
		Output map = _game.Send("tap 60 708\nframes 30");
		string[] button = map.Draws.First(d => d.Contains(" \"" + _room + "\" ")).Split(' ');
		return _game.Send("tap " + button[button.Length - 2] + " " + button[button.Length - 1] + "\nframes " + _frames);
	}

	// The dog stands at the room's dog position ("std", "wash", "dress", "disco", "tramp").
	public static bool InRoom(GameProcess _game, string _room)
	{
		Output output = _game.Send("where dog\nwhere dogpos_" + _room);
		return output.Where("dog") == output.Where("dogpos_" + _room);
	}

	public static bool Has(Output _output, string _name)
	{
		return _output.Lines.Any(l => l.StartsWith("where " + _name + " "));
	}

	public static List<string> Points(Output _output, string _name)
	{
		return _output.Lines.Where(l => l.StartsWith("where " + _name + " ")).Select(l => l.Substring(7 + _name.Length)).ToList();
	}

	// The drawn height of the first element with that texture (0 if none is drawn).
	public static int Height(Output _output, string _texture)
	{
		string draw = _output.Draws.FirstOrDefault(d => d.StartsWith("texture " + _texture + " "));
		return draw == null ? 0 : int.Parse(draw.Split(' ')[5].Split('x')[1]);
	}

	// Walks the dog in the garden to the first target; it digs and the dug item lies there.
	public static Output WalkToFirstTarget(GameProcess _game)
	{
		return _game.Send("down 512 415\nframes 200\nup\nframes 60\nwhere flying_item(Clone)\nwhere dig_hole(Clone)");
	}

	// Taps every lying item of the room; each flies into the inventory or its room.
	public static void CollectItems(GameProcess _game, Output _output)
	{
		foreach (string point in Points(_output, "flying_item(Clone)"))
		{
			_game.Send("tap " + point + "\nframes 10");
		}
	}

	// Trampoline: waits for the next landing window, keeping the highest bar of the jump before it,
	// then taps the lower half of the screen if asked. Returns that height (50 px a jump step).
	public static int Jump(GameProcess _game, bool _tap)
	{
		int top = 0;
		Output frame;
		while ((frame = _game.Send("frames 1")).Shows("tramp_symbol"))
		{
		}
		for (; !frame.Shows("tramp_symbol"); frame = _game.Send("frames 1"))
		{
			top = System.Math.Max(top, Height(frame, "tramp_bar"));
		}
		if (_tap)
		{
			_game.Send("tap 512 200");
		}
		return top;
	}

	// Waits for the trick at the top height and returns its gestures (up, right, down, left).
	public static List<string> Trick(GameProcess _game)
	{
		List<string> gestures;
		while ((gestures = _game.Send("frames 1").Draws.Select(d => d.Split(' ')[1]).Where(t => t.StartsWith("gesture_")).ToList()).Count == 0)
		{
		}
		return gestures.Select(t => t.Substring(8)).ToList();
	}

	public static void Swipe(GameProcess _game, string _direction)
	{
		Dictionary<string, string> swipes = new Dictionary<string, string>
		{
			{ "up", "512 320 512 440" }, { "down", "512 440 512 320" }, { "right", "452 384 572 384" }, { "left", "572 384 452 384" },
		};
		_game.Send("drag " + swipes[_direction] + " 4");
	}
}
