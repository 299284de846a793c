using UnityEngine;

/// <summary>
/// A hit symbol growing and fading at the point where it was hit.
/// </summary>
public class BurstingDanceSymbol
{
	public Vector2 position;
	public Texture2D texture;
	public float counter;
	public HitType type;
	public Color color;
	public Rect rect;
}
