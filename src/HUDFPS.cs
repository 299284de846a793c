using UnityEngine;
using System.Collections;

[AddComponentMenu("Utilities/HUDFPS")]
public class HUDFPS : MonoBehaviour
{
	public Rect startRect = new Rect(8, 8, 64, 32); // The Rect the window is initially displayed at.
	public bool updateColor = true; // Do you want to update the color of the GUI on fps change
	public bool allowDrag = true;   // Do you want to allow the dragging of the FPS window
	public float frequency = 0.5F; // The update frequency of the fps
	public int nbDecimal = 1; // How many decimal do you want to display

	private float accum = 0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private Color color = Color.white; // The color of the GUI, depending of the FPS ( R <= 19, Y < 29, G >= 29 )
	private string sFPS = ""; // The fps formatted into a string.
	GUIStyle style; // The style the text will be displayed at, based en defaultSkin.label.

	void Awake()
	{
		DontDestroyOnLoad(transform.root);
	}

	void Start()
	{
		StartCoroutine(FPS());
	}

	void Update()
	{
		// Sums instantaneous fps scaled by timeScale; while paused this term is zero.
		accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
		++frames;
	}

	// Update the fps every interval
	IEnumerator FPS()
	{
		while (true)
		{
			// Update the FPS
			float fps = frames > 0 ? accum / frames : 0;
			// Decimals are clamped to 0..10, so nbDecimal 1 gives a format like "f1".
			sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

			// 29 or more shows green, above 19 yellow, otherwise red.
			color = (fps >= 29) ? Color.green : ((fps > 19) ? Color.yellow : Color.red);

			accum = 0.0F;
			frames = 0;

			yield return new WaitForSeconds(frequency);
		}
	}

	void OnGUI()
	{
		// Copy the default label skin, change the color and the alignement
		if (style == null)
		{
			// The style is built lazily because GUI.skin is only available inside OnGUI.
			style = new GUIStyle(GUI.skin.label);
			style.normal.textColor = Color.white;
			style.alignment = TextAnchor.MiddleCenter;
		}

		GUI.color = updateColor ? color : Color.white;

		// Assigning the returned rect back keeps the window where the user dragged it.
		startRect = GUI.Window(0, startRect, DoMyWindow, "");
	}

	// Make the contents of the window
	void DoMyWindow(int windowID)
	{
		GUI.Label(new Rect(0, 0, startRect.width, startRect.height), sFPS + " fps", style);
		if (allowDrag) GUI.DragWindow(new Rect(0, 0, GuiScaling.realWidth, GuiScaling.realHeight));
	}
}
