using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game the way the engine would and plays its part: builds the scenes, runs frames of
/// 1/30 s and feeds the player's input, read from standard input one command a line.
/// Environment: DOG_SAVE_DIR (save folder, default ./save), DOG_SEASON (none, christmas, easter),
/// DOG_SEED (a fixed seed for the engine's random numbers).
/// </summary>
public static class Program
{
	public static int Main()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		string saveFolder = Environment.GetEnvironmentVariable("DOG_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
		Directory.CreateDirectory(saveFolder);

		string seed = Environment.GetEnvironmentVariable("DOG_SEED");
		if (seed != null)
		{
			UnityEngine.Random.InitState(int.Parse(seed));
		}

		// The project's script execution order: the game loads its save before the scene's
		// objects start, and the drop zone manager starts before the drop zones.
		EngineHost.SetExecutionOrder(typeof(Game), -100);
		EngineHost.SetExecutionOrder(typeof(DropZoneManager), -50);

		World.Create(saveFolder, ParseSeason(Environment.GetEnvironmentVariable("DOG_SEASON")));

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}

		if (!EngineHost.QuitRequested)
		{
			EngineHost.Quit();
		}
		return 0;
	}

	private static Season ParseSeason(string _name)
	{
		return _name == "christmas" ? Season.christmas : _name == "easter" ? Season.easter : Season.undef;
	}

	private static void Run(string[] _args)
	{
		if (_args.Length == 0)
		{
			return;
		}

		switch (_args[0])
		{
			case "frames":
				Frames(int.Parse(_args[1]));
				break;
			case "tap":
				EngineHost.TouchDown(Point(_args, 1));
				Frames(1);
				EngineHost.TouchUp();
				Frames(1);
				break;
			case "drag":
				Vector2 from = Point(_args, 1);
				Vector2 to = Point(_args, 3);
				int steps = _args.Length > 5 ? int.Parse(_args[5]) : 10;
				EngineHost.TouchDown(from);
				Frames(1);
				for (int i = 1; i <= steps; i++)
				{
					EngineHost.TouchMove(Vector2.Lerp(from, to, (float)i / steps));
					Frames(1);
				}
				EngineHost.TouchUp();
				Frames(1);
				break;
			case "down":
				EngineHost.TouchDown(Point(_args, 1));
				Frames(1);
				break;
			case "move":
				EngineHost.TouchMove(Point(_args, 1));
				Frames(1);
				break;
			case "up":
				EngineHost.TouchUp();
				Frames(1);
				break;
			case "key":
				EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), _args[1]));
				Frames(1);
				break;
			case "shake":
				for (int i = 0; i < 10; i++)
				{
					EngineHost.SetAcceleration(new Vector3(i % 2 == 0 ? 1.5f : -1.5f, 0, -1));
					Frames(1);
				}
				EngineHost.SetAcceleration(new Vector3(0, 0, -1));
				Frames(1);
				break;
			case "head":
				HeadTrackingReceiver.isAvailable = true;
				HeadTrackingReceiver.lastEvent = new HeadTrackingEvent();
				HeadTrackingReceiver.lastEvent.isTracking = true;
				HeadTrackingReceiver.lastEvent.x = float.Parse(_args[1]);
				HeadTrackingReceiver.lastEvent.y = float.Parse(_args[2]);
				Frames(1);
				break;
			case "where":
				Where(_args[1]);
				break;
			case "screen":
				Screen();
				break;
			case "quit":
				EngineHost.Quit();
				break;
			default:
				Console.WriteLine("unknown command: " + _args[0]);
				break;
		}
	}

	private static Vector2 Point(string[] _args, int _index)
	{
		return new Vector2(float.Parse(_args[_index]), float.Parse(_args[_index + 1]));
	}

	private static void Frames(int _count)
	{
		for (int i = 0; i < _count && !EngineHost.QuitRequested; i++)
		{
			EngineHost.Frame();
		}
	}

	// The screen point (pixels, origin bottom-left) of every scene object of that name.
	private static void Where(string _name)
	{
		foreach (GameObject go in EngineHost.FindAll(_name))
		{
			Vector3 point = Camera.main.WorldToScreenPoint(go.transform.position);
			Console.WriteLine(point.z > 0 ? string.Format("where {0} {1:0} {2:0}", _name, point.x, point.y) : "where " + _name + " behind the camera");
		}
	}

	// What the last frame drew, each with the point to tap it at (origin bottom-left).
	private static void Screen()
	{
		foreach (GuiDraw draw in EngineHost.LastFrameDraws)
		{
			Console.WriteLine(string.Format("{0} {1} \"{2}\" at {3:0},{4:0} {5:0}x{6:0} alpha {7:0.##} tap {8:0} {9:0}",
				draw.kind, draw.texture ?? "-", draw.text, draw.rect.x, draw.rect.y, draw.rect.width, draw.rect.height, draw.alpha,
				draw.rect.x + draw.rect.width * 0.5f, World.Height - draw.rect.y - draw.rect.height * 0.5f));
		}
		Console.WriteLine("drawn: " + EngineHost.LastFrameDraws.Count);
	}
}
