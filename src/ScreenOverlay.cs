using UnityEngine;

/// <summary>
/// A black fade over the whole screen; Game covers the screen with it while another scene loads.
/// </summary>
public class ScreenOverlay : MonoBehaviour
{
	public Texture2D texture;
	public float fadeSpeed = 2f;					// alpha per second

	private float alpha = 0f;
	private float target = 0f;
	private IMinigame minigame = null;

	// false covers the screen (alpha to 1), true uncovers it (alpha to 0)
	public void FadeOut(bool _uncover)
	{
		target = _uncover ? 0f : 1f;
	}

	public float GetAlpha()
	{
		return alpha;
	}

	// The minigame is told how much of the scene shows while the fade runs.
	public void SetMinigame(IMinigame _minigame)
	{
		minigame = _minigame;
	}

	void Update()
	{
		if (alpha == target)
		{
			return;
		}

		alpha = alpha < target ? Mathf.Min(target, alpha + fadeSpeed * Time.deltaTime) : Mathf.Max(target, alpha - fadeSpeed * Time.deltaTime);
		if (minigame != null)
		{
			minigame.OnFade(1f - alpha);
		}
	}

	void OnGUI()
	{
		if (alpha > 0f)
		{
			DrawFullScreen(texture, alpha);
		}
	}

	// Shared by the game's full-screen fades.
	public static void DrawFullScreen(Texture2D _texture, float _alpha)
	{
		GUI.depth = (int)UIpos.Depth.overlay;
		Color color = GUI.color;
		GUI.color = new Color(1f, 1f, 1f, _alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _texture);
		GUI.color = color;
	}
}
