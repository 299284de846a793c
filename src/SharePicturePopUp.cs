/*
 * While a photo is set, each GUI pass draws it on a background centred in the scaled screen, with
 * a close button; pressing close hides it, plays the button sound and runs the OpenPopUp callback.
 */
using UnityEngine;

/// <summary>
/// Shows the photo just taken with a close button; closing it calls back.
/// </summary>
public class SharePicturePopUp : MonoBehaviour
{
	public Texture2D background;
	public Vector2 offsetPhoto;
	public Vector2 sizePhoto;
	public GUIStyle styleBtnClose;

	private Texture2D photo = null;
	private System.Action onClosed = null;

	public void OpenPopUp(Texture2D _photo, System.Action _onClosed)
	{
		photo = _photo;
		onClosed = _onClosed;
	}

	void OnGUI()
	{
		if (photo == null)
		{
			return;
		}

		GUI.depth = (int)UIpos.Depth.overlay;
		GuiScaling.SetScaling(true);

		// The background is centred: a scaled width of 1024 and a background 600 wide give x =
		// 212.
		Rect rect = new Rect((GuiScaling.scaledWidth - background.width) * 0.5f, (GuiScaling.scaledHeight - background.height) * 0.5f, background.width, background.height);
		GUI.DrawTexture(rect, background);
		GUI.DrawTexture(new Rect(rect.x + offsetPhoto.x, rect.y + offsetPhoto.y, sizePhoto.x, sizePhoto.y), photo);
		bool close = GUI.Button(new Rect(rect.xMax - styleBtnClose.fixedWidth, rect.y, styleBtnClose.fixedWidth, styleBtnClose.fixedHeight), string.Empty, styleBtnClose);

		GuiScaling.SetScaling(false);

		if (close)
		{
			// The photo is cleared before the callback, so a callback that calls OpenPopUp again
			// keeps its new photo.
			photo = null;
			Game.PlayButtonSound();
			onClosed();
		}
	}
}
