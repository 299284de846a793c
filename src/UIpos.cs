using UnityEngine;

/// <summary>
/// A GUI rect that slides between its on rect and its off rect; speed is the share of the way
/// covered per second (3 takes a third of a second).
/// </summary>
public class UIpos
{
	// GUI.depth of the game's screens: lower values are drawn on top.
	public enum Depth
	{
		overlay = 0,
		map = 1,
		hud = 2,
		inventory = 3
	}

	private Rect rectOn;
	private Rect rectOff;
	private float speed;
	private bool on;
	private float state;							// 0 at the off rect, 1 at the on rect

	public UIpos(Rect _on, Rect _off, float _speed) : this(_on, _off, _speed, true)
	{
	}

	public UIpos(Rect _on, Rect _off, float _speed, bool _isOn)
	{
		rectOn = _on;
		rectOff = _off;
		speed = _speed;
		on = _isOn;
		state = _isOn ? 1f : 0f;
	}

	// Moves toward the target; returns whether the rect moved.
	public bool Update()
	{
		float target = on ? 1f : 0f;
		if (state == target)
		{
			return false;
		}

		state = on ? Mathf.Min(1f, state + speed * Time.deltaTime) : Mathf.Max(0f, state - speed * Time.deltaTime);
		return true;
	}

	public void SetOnOff(bool _on)
	{
		on = _on;
	}

	public bool IsOn()
	{
		return on;
	}

	public bool IsReady()
	{
		return state == (on ? 1f : 0f);
	}

	public bool IsVisible()
	{
		return state > 0f;
	}

	public bool IsIn(Vector2 _pos)
	{
		return GetRect().Contains(_pos);
	}

	public Rect GetRect()
	{
		return new Rect(Mathf.Lerp(rectOff.x, rectOn.x, state), Mathf.Lerp(rectOff.y, rectOn.y, state), Mathf.Lerp(rectOff.width, rectOn.width, state), Mathf.Lerp(rectOff.height, rectOn.height, state));
	}

	public Rect GetRectTarget()
	{
		return rectOn;
	}
}
