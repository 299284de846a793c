/*
 * Registers this target with the active garden minigame at start, along with its shape and the
 * kinds it carries.
 */
using UnityEngine;

public enum GardenTargetType
{
	point = 0,
	rect = 1,
	circle = 2,
}

public class GardenTarget : MonoBehaviour
{
	public GardenTargetType type;
	public bool dig = false;
	public bool shit = false;
	public bool dirt = false;
	public bool easter = false;

	private void Start()
	{
		((MinigameGarden)Game.GetMinigame()).AddTarget(this);
	}
}
