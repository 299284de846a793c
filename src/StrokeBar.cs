/*
 * UIpos slides the bar between a rect on the scaled screen's bottom edge and one just below it;
 * Update moves it each frame, Show sets the target and the icon, and OnGUI draws only while part
 * of the bar shows.
 */
using UnityEngine;

/// <summary>
/// The bar that slides in at the bottom while stroking or washing: progress 0 to 1 and the icon
/// of the stroke mode.
/// </summary>
public class StrokeBar : MonoBehaviour
{
	public Texture2D background;
	public Texture2D bar;
	public Vector2 offsetBar;
	public Texture2D[] icons = new Texture2D[5];	// indexed by StrokeMode
	public Vector2 offsetIcon;
	public float speed = 3f;

	private UIpos pos;
	private float progress = 0f;
	private StrokeMode mode = StrokeMode.none;

	void Awake()
	{
		float x = (GuiScaling.scaledWidth - background.width) * 0.5f;
		// The bar starts hidden: a scaled height of 768 and a background 100 high put the on rect
		// at y 668 and the off rect at 768.
		pos = new UIpos(new Rect(x, GuiScaling.scaledHeight - background.height, background.width, background.height), new Rect(x, GuiScaling.scaledHeight, background.width, background.height), speed, false);
	}

	void Update()
	{
		pos.Update();
	}

	public void Show(bool _show)
	{
		pos.SetOnOff(_show);
	}

	public void Show(bool _show, StrokeMode _mode)
	{
		mode = _mode;
		Show(_show);
	}

	public void SetProgress(float _progress)
	{
		progress = Mathf.Clamp01(_progress);
	}

	public bool IsVisible()
	{
		return pos.IsVisible();
	}

	void OnGUI()
	{
		if (!pos.IsVisible())
		{
			return;
		}

		GUI.depth = (int)UIpos.Depth.hud;
		GuiScaling.SetScaling(true);

		Rect rect = pos.GetRect();
		GUI.DrawTexture(rect, background);
		// The fill width is bar.width times progress, e.g. 200 × 0.25 = 50 px, and the whole
		// texture is squeezed into that width.
		GUI.DrawTexture(new Rect(rect.x + offsetBar.x, rect.y + offsetBar.y, bar.width * progress, bar.height), bar, ScaleMode.StretchToFill);

		Texture2D icon = icons[(int)mode];
		if (icon != null)
		{
			GUI.DrawTexture(new Rect(rect.x + offsetIcon.x, rect.y + offsetIcon.y, icon.width, icon.height), icon);
		}

		GuiScaling.SetScaling(false);
	}
}
