using UnityEngine;
using System.IO;

public static class ScreenshotTaker
{
	public static Texture2D currentScreenshotTexture = null;

	// Reads the screen and saves it as the picture frame's photo.
	public static void SaveScreenshot()
	{
		currentScreenshotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		currentScreenshotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		File.WriteAllBytes(Game.GetPath(Defines.ScreenshotFileName), currentScreenshotTexture.EncodeToPNG());
		Game.OnNewScreenshot();
	}
}
