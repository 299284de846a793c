/*
 * On a key press, renders the main camera once at a set size and field of view into an offscreen
 * texture and writes it as a PNG. The file goes to a folder under the data path, and the camera's
 * aspect and field of view are put back afterwards.
 */
using UnityEngine;
using System;
using System.IO;

public class ScreenshotTool : MonoBehaviour
{
	private bool screenshot = false;

	public float fov = 50.0f;
	public Vector2 size = new Vector2(2048, 1152); // this is 16:9, but we don't have to use same aspect as camera ratio
	public KeyCode key = KeyCode.F12;
	public string path = "/../../../Screenshots/";

    private void Start()
    {
        // Destroys its own game object as soon as the scene starts.
        Destroy(gameObject);
    }

    void Update()
	{
		if(Input.GetKeyDown(key))
		{
			// Only sets a flag here, and LateUpdate does the capture once the frame's updates have
			// run.
			screenshot = true;
		}
	}
	
	void LateUpdate()
	{
		if (screenshot)
		{
			screenshot = false;
			// Kept so they can be restored after the capture has changed them.
			float originalAspect = Camera.main.aspect;
			float originalFov = Camera.main.fieldOfView;
			// With the default size, 2048/1152 gives an aspect of about 1.78.
			Camera.main.aspect = size.x/size.y;
			Camera.main.fieldOfView = fov;
			
		    RenderTexture rt = new RenderTexture((int)size.x, (int)size.y, 24);
		    if (rt == null)
		    {
		        Debug.LogError("Create RenderTexture " + size.x + "x" + size.y + "failed!");
		        return;
		    }
		    
		    Camera.main.targetTexture = rt;
		    Texture2D screenShot = new Texture2D((int)size.x, (int)size.y, TextureFormat.RGB24, false);
		    if (screenShot == null)
		    {
		        Debug.LogError("Create Texture2D " + size.x + "x" + size.y + "failed!");
		        return;
		    }

				// Rendering by hand while targetTexture is set draws the frame into rt and not to
				// the screen.
				Camera.main.Render();

		    // ReadPixels copies from the active render texture, so rt has to be active before this
		    // call.
		    RenderTexture.active = rt;
		    screenShot.ReadPixels(new Rect(0, 0, size.x, size.y), 0, 0);
		    
		    // Clearing targetTexture sends later frames to the screen again, and rt is then
		    // released and destroyed.
		    Camera.main.targetTexture = null;
		    RenderTexture.active = null; // added to avoid errors 
		    rt.Release();
		    Destroy(rt);

		    byte[] bytes = screenShot.EncodeToPNG();
		    Destroy(screenShot);

				// create path if dosen't exist
				if (!Directory.Exists(Application.dataPath + path))
				{
					Directory.CreateDirectory(Application.dataPath + path);
				}

				// screenshot filename: datetime
				DateTime now = DateTime.Now;
				// The name is year, month, day, an underscore, then hour, minute and second, with
				// each part after the year padded to two digits.
				string name = now.Year.ToString("00") + now.Month.ToString("00") + now.Day.ToString("00") + "_" + now.Hour.ToString("00") + now.Minute.ToString("00") + now.Second.ToString("00");

				File.WriteAllBytes(Application.dataPath + path + "Screenshot_" + name + ".png", bytes);

				// Restored only at the end, so if either early return above is taken, the capture
				// aspect and field of view stay on the camera.
				Camera.main.aspect = originalAspect;
				Camera.main.fieldOfView = originalFov;
		}
	}
}
