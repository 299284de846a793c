using UnityEngine;

/// <summary>
/// The marker that rises over the dog when XP is added: "+N" in the given style, or the icon of an
/// unmet need. It rises way pixels in time seconds, then its object is destroyed.
/// </summary>
public class FlyingXP : MonoBehaviour
{
	private string text = string.Empty;
	private GUIStyle style = null;
	private Texture2D texture = null;
	private Vector2 start;							// screen pixels, y down
	private float way;
	private float time;
	private float counter = 0f;

	public void Setup(int _xp, Vector2 _start, float _way, float _time, GUIStyle _style)
	{
		text = "+" + _xp;
		style = _style;
		Setup(_start, _way, _time);
	}

	public void Setup(Vector2 _start, float _way, float _time, Texture2D _texture)
	{
		texture = _texture;
		Setup(_start, _way, _time);
	}

	private void Setup(Vector2 _start, float _way, float _time)
	{
		start = _start;
		way = _way;
		time = _time;
	}

	void Update()
	{
		counter += Time.deltaTime;
		if (counter >= time)
		{
			Destroy(gameObject);
		}
	}

	void OnGUI()
	{
		GUI.depth = (int)UIpos.Depth.hud;
		float y = start.y - way * Mathf.Clamp01(counter / time);
		if (texture != null)
		{
			GUI.DrawTexture(new Rect(start.x - texture.width * 0.5f, y - texture.height * 0.5f, texture.width, texture.height), texture);
		}
		else
		{
			GUI.Label(new Rect(start.x - style.fixedWidth * 0.5f, y - style.fixedHeight * 0.5f, style.fixedWidth, style.fixedHeight), text, style);
		}
	}
}
