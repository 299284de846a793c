using UnityEngine;

/// <summary>
/// A symbol falling in its lane toward the click zone; counter is the time since it spawned.
/// </summary>
public class MovingDanceSymbol
{
	public int wave;
	public int type;
	public Texture2D texture;
	public int lane;
	public float counter;
	public Rect rect;
}
