using UnityEngine;

/// <summary>
/// A symbol type of the disco: its falling icon, its bar with the bar icon, and the dance move it
/// charges.
/// </summary>
[System.Serializable]
public class DiscoSymbol
{
	public Texture2D texIcon;
	public Texture2D texBar;
	public Texture2D texBarIcon;
	public string animation;
}
