/*
 * Registers this area with the active garden minigame at start, then hides itself.
 */
using UnityEngine;

public enum GardenAreaType
{
	moveArea = 0,
	collision = 1
}

public class GardenArea : MonoBehaviour
{
	public bool isCircle = false;
	public GardenAreaType type = GardenAreaType.collision;

	private void Start()
	{
		((MinigameGarden)Game.GetMinigame()).AddArea(this);
		gameObject.SetActive(false);
	}
}
