using UnityEngine;

/// <summary>
/// A white flash over the screen when a photo is taken.
/// </summary>
public class Flashlight : MonoBehaviour
{
	public Texture2D texture;
	public float duration = 0.5f;

	private float alpha = 0f;

	public void Show()
	{
		alpha = 1f;
	}

	void Update()
	{
		if (alpha > 0f)
		{
			alpha = Mathf.Max(0f, alpha - Time.deltaTime / duration);
		}
	}

	void OnGUI()
	{
		if (alpha > 0f)
		{
			ScreenOverlay.DrawFullScreen(texture, alpha);
		}
	}
}
