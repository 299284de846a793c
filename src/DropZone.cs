/*
 * On Start, registers its transform as zone id of its room with DropZoneManager, which copies the
 * position, scale and rotation. It then destroys its own object while zones are hidden.
 */
using UnityEngine;

public class DropZone : MonoBehaviour {

    public int id = 0;
    public Minigames minigame;

    // Use this for initialization
    void Start()
    {
        DropZoneManager.AddDropZone(id, minigame, transform);
        if (DropZoneManager.hideZones)
        {
            Destroy(gameObject);
        }
    }
}
