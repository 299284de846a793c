/*
 * Spawns dropped item sprites and collects them when tapped. OnEnable subscribes OnTap to the
 * TapRecognizer. A tap during a real minigame, with neither map nor help shown, raycasts against
 * itemLayer, remembers the ItemSprite hit and requests level_2 focus. When focus arrives,
 * OnGetFocus sends the item to DekoManager or the inventory, destroys it and releases focus. The
 * DropItem variants instantiate prefabItem, set it up and keep it in a static list, so
 * OnMinigameStart can have every item recheck its visibility.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyingItemManager : MonoBehaviour
{
    public static float toInventoryDuration { get; protected set; }
    public static float toDekoDuration { get; protected set; }

    public float globalToInventoryDuration = 0.5f;
    public float globalToDekoDuration = 0.5f;
    public float globalFlyDurationMin = 1.2f;
    public float globalFlyDurationMax = 2.2f;
    public float fadeSpeed = 5;
    public LayerMask itemLayer;
    public GameObject prefabItem;

    private static FlyingItemManager instance;
    private static bool show = false;
    private static RaycastHit hitInfo;
    private ItemSprite clickedItem = null;
    /// <summary>
    /// Static, so it outlives any one manager instance.
    /// </summary>
    private static List<ItemSprite> itemSprites = new List<ItemSprite>();

    void Awake()
    {
        instance = this;
        show = false;

        // The inspector values are copied to static properties so that other code can read them
        // without an instance.
        toInventoryDuration = instance.globalToInventoryDuration;
        toDekoDuration = instance.globalToDekoDuration;
    }

    void OnEnable()
    {
        TapRecognizer rec = GetComponent<TapRecognizer>();
        rec.OnGesture += OnTap;
    }

    public void OnTap(TapGesture _gesture)
    {
        if (Game.GetMinigame() == null || Game.minigameID == Minigames.MinigameUndef || Game.minigameID == Minigames.MinigameCommingSoon)
        {
            return;
        }

        if (Map.IsVisible() || Help.IsVisible())
        {
            return;
        }

        // The tap position is cut to whole pixels, and the ray reaches 100 units against itemLayer
        // only.
        Ray r = Camera.main.ScreenPointToRay(new Vector3((int)_gesture.Position.x, (int)_gesture.Position.y, 0));
        if (Physics.Raycast(r, out hitInfo, 100, itemLayer))
        {
            clickedItem = hitInfo.collider.gameObject.GetComponent<ItemSprite>();

            if (clickedItem != null)
            {
                // Collection waits until focus is granted. A second tap before then overwrites
                // clickedItem, so the latest item is the one collected.
                FocusManager.RequestFocus(gameObject, FocusPriority.level_2);
            }
        }
    }

    public void OnGetFocus()
    {
        // Focus at any other level is ignored and clickedItem is kept.
        if (FocusManager.GetFocusPriority() == FocusPriority.level_2)
        {

            // A static decoration is recorded by DekoManager; any other item goes to the inventory
            // with its screen point.
            if (clickedItem.staticDeco)
            {
                DekoManager.OnCollected(clickedItem.id);
            }
            else
            {
                Inventory.OnItemCollected(clickedItem.id, Game.WorldToScaledScreenPoint((clickedItem.transform.position)));
            }

            
            // Removed from the list before it is destroyed, so OnMinigameStart never visits a
            // destroyed item.
            itemSprites.Remove(clickedItem);
            Destroy(clickedItem.gameObject);
            clickedItem = null;

            FocusManager.ReleaseFocus(null);
        }
    }

    void Update()
    {
        Fade(show);
    }

    public static float GetFlightDuration()
    {
        // Returns a random duration between the min and max fields.
        return UnityEngine.Random.Range(instance.globalFlyDurationMin, instance.globalFlyDurationMax);
    }

    public static void Fade(bool _show)
    {
        show = _show;
    }

    public static void DropItem(string _id, Sprite _sprite, Vector3 posStart, Minigames _room)
    {
        // Every DropItem variant reads the static instance, so Awake must have run first.
        GameObject go = Instantiate(instance.prefabItem);

        if (go != null)
        {
            ItemSprite itemSprite = go.GetComponent<ItemSprite>();

            itemSprite.Setup(_id, _sprite, posStart, _room);
            itemSprites.Add(itemSprite);
        }
    }

    /// <summary>
    /// This variant passes a drop-zone index and the static-decoration flag through to the sprite.
    /// </summary>
    public static void DropItem(string _id, Sprite _sprite, Vector3 posStart, Minigames _room, int _indexDropZone, bool _staticDeco)
    {
        GameObject go = Instantiate(instance.prefabItem);

        if (go != null)
        {
            ItemSprite itemSprite = go.GetComponent<ItemSprite>();

            itemSprite.Setup(_id, _sprite, posStart, _room, _indexDropZone, _staticDeco);
            itemSprites.Add(itemSprite);
        }
    }

    public static void DropItemGarden(string _id, Sprite _sprite, Vector3 posStart)
    {
        GameObject go = Instantiate(instance.prefabItem);

        if (go != null)
        {
            ItemSprite itemSprite = go.GetComponent<ItemSprite>();

            itemSprite.SetupGarden(_id, _sprite, posStart);
            itemSprites.Add(itemSprite);
        }
    }

    /// <summary>
    /// Each tracked item decides its own visibility for the new minigame.
    /// </summary>
    public static void OnMinigameStart(Minigames _minigame)
    {
        foreach(ItemSprite item in itemSprites)
        {
            item.CheckVisibility(_minigame);
        }
    }
}
