using UnityEngine;

/// <summary>
/// The start picture over the screen at launch, until FadeOut fades it away.
/// </summary>
public class StartOverlay : MonoBehaviour
{
	public Texture2D texture;
	public float fadeSpeed = 1f;					// alpha per second

	private float alpha = 1f;
	private bool fading = false;

	public void FadeOut()
	{
		fading = true;
	}

	void Update()
	{
		if (fading)
		{
			alpha = Mathf.Max(0f, alpha - fadeSpeed * Time.deltaTime);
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
