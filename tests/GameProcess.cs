using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// The game started as a player starts it (the example program, in a process of its own with a
/// fresh save folder), fed with the same commands a player types. Each Send also asks for the
/// screen, so it returns what the game printed and what the last frame drew.
/// </summary>
public sealed class GameProcess : IDisposable
{
	public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "dogtest-" + Guid.NewGuid().ToString("N"));
	private readonly Process process;

	public GameProcess(string _season = "none", int _seed = 1, string _save = null)
	{
		Directory.CreateDirectory(SaveDir);
		if (_save != null)
		{
			File.WriteAllText(SavePath, _save, Encoding.Unicode);
		}

		ProcessStartInfo info = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		info.Environment["DOG_SAVE_DIR"] = SaveDir;
		info.Environment["DOG_SEASON"] = _season;
		info.Environment["DOG_SEED"] = _seed.ToString();
		process = Process.Start(info);
	}

	public string SavePath { get { return Path.Combine(SaveDir, "savegame.txt"); } }

	public Output Send(string _commands)
	{
		process.StandardInput.WriteLine(_commands + "\nscreen");
		process.StandardInput.Flush();
		List<string> lines = new List<string>();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("drawn: "))
		{
			lines.Add(line);
		}
		return new Output(lines);
	}

	/// <summary>Quits as a phone does and returns the save file's lines.</summary>
	public string[] Quit()
	{
		process.StandardInput.WriteLine("quit");
		process.StandardInput.Close();
		process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return File.ReadAllText(SavePath, Encoding.Unicode).Split('\n');
	}

	public void Dispose()
	{
		if (!process.HasExited)
		{
			process.Kill();
		}
		process.Dispose();
		Directory.Delete(SaveDir, true);
	}
}

/// <summary>
/// What one Send printed: log lines, "where" answers and the drawn GUI elements.
/// </summary>
public sealed class Output
{
	public readonly List<string> Lines;

	public Output(List<string> _lines)
	{
		Lines = _lines;
	}

	public IEnumerable<string> Draws { get { return Lines.Where(l => l.StartsWith("label ") || l.StartsWith("button ") || l.StartsWith("texture ")); } }
	public IEnumerable<string> Log { get { return Lines.Where(l => !Draws.Contains(l) && !l.StartsWith("where ")); } }

	public bool Shows(string _texture)
	{
		return Draws.Any(d => d.Split(' ')[1] == _texture);
	}

	/// <summary>The point to tap the first drawn element with that texture at, as "X Y".</summary>
	public string Tap(string _texture)
	{
		string draw = Draws.First(d => d.Split(' ')[1] == _texture);
		string[] parts = draw.Split(' ');
		return parts[parts.Length - 2] + " " + parts[parts.Length - 1];
	}

	/// <summary>The screen point of the named object, as "X Y".</summary>
	public string Where(string _name)
	{
		string[] parts = Lines.First(l => l.StartsWith("where " + _name + " ")).Split(' ');
		return parts[2] + " " + parts[3];
	}
}
