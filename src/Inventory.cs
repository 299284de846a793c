/*
 * Builds and runs the bottom item bar: Gift rolls a random set of gift items, and Inventory keeps
 * a static single instance that lists the owned items for one tab, draws them and handles
 * scrolling, tab taps and dragging items out. Reload fills the private list from the Items
 * component and SetOffset maps the visible slots onto that list, so every change of tab, mode or
 * contents goes through Reload and then SetOffset. Taps, scroll buttons and drag starts only
 * request focus; the action itself runs in OnGetFocus. A switch between standard and deco mode is
 * stored in modeNext and committed by Reload only once Update sees the bar fully hidden. Collected
 * items fly across the screen in OnGUI and are added to the inventory by Update when their flight
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A random gift drawn from the allowed items, grouped by kind, with each pick being a separate
/// entry of count 1.
/// </summary>
public class Gift
{
	public List<InventoryItem> items = new List<InventoryItem>();

	/// <summary>
	/// Each allowed item goes into its kind's pool randBonus + 1 times, so an item with randBonus 2
	/// is three times as likely as one with 0. Picks are made with replacement, so one item can
	/// appear several times. A kind with an empty pool adds nothing, whatever its rolled number.
	/// </summary>
	public Gift(List<IItemData> _allowedItems)
	{
		items = new List<InventoryItem>();

		List<InteractionItem> foods = new List<InteractionItem>();
		List<InteractionItem> toys = new List<InteractionItem>();
		List<InteractionItem> shampoos = new List<InteractionItem>();
		List<InteractionItem> discos = new List<InteractionItem>();
		List<InteractionItem> costumes = new List<InteractionItem>();
		List<InteractionItem> userdeco = new List<InteractionItem>();

		foreach (InteractionItem item in _allowedItems)
		{
			if (item is ItemFood)
			{
				// Each cast in this loop assumes every element of _allowedItems is an
				// InteractionItem.
				AddToList(foods, item, item.randBonus + 1);
			}
			else if (item is ItemToy)
			{
				AddToList(toys, item, item.randBonus + 1);
			}
			else if (item is ItemDisco)
			{
				AddToList(discos, item, item.randBonus + 1);
			}
			else if (item is ItemCostume)
			{
				AddToList(costumes, item, item.randBonus + 1);
			}
			else if (item is ItemWash && ((ItemWash)item).type == WashItemType.shampoo)
			{
				AddToList(shampoos, item, item.randBonus + 1);
			}
			else if (item is ItemUserDeco && !item.id.Contains("_std"))
			{
				AddToList(userdeco, item, item.randBonus + 1);
			}
		}

		// Unity's integer Random.Range excludes its upper bound: 2 or 3 foods, 1 to 3 toys, and at
		// most one disco item.
		int numFoods = Random.Range(2, 4);
		int numToys = Random.Range(1, 4);
		int numDiscos = Map.IsGameAvailable(Minigames.MinigameDisco) ? Random.Range(0, 2) : 0;
		int numCostume = 0;
		if (Map.IsGameAvailable(Minigames.MinigameDress))
		{
			// Two of the three outcomes of Random.Range(0, 3) give a costume.
			numCostume = Random.Range(0, 3) > 0 ? 1 : 0;
		}

		// Shampoo fills the place of the costume: 1 shampoo with a costume, 2 without.
		int numShampoo = 2 - numCostume;
		// Six minus foods and toys is 0 to 3, and the clamp turns it into 0 or 1: for example 2
		// foods and 1 toy give 3, hence one user deco item, while 3 foods and 3 toys give none.
		int numUserdeco = (int)Mathf.Clamp01(6 - numFoods - numToys);
		
		if (foods.Count > 0)
		{
			for (int i = 0; i < numFoods; i++)
			{
				items.Add(new InventoryItem(foods[Random.Range(0, foods.Count)], 1));
			}
		}

		if (toys.Count > 0)
		{
			for (int i = 0; i < numToys; i++)
			{
				items.Add(new InventoryItem(toys[Random.Range(0, toys.Count)], 1));
			}
		}

		if (shampoos.Count > 0)
		{
			for (int i = 0; i < numShampoo; i++)
			{
				items.Add(new InventoryItem(shampoos[Random.Range(0, shampoos.Count)], 1));
			}
		}

		if (userdeco.Count > 0)
		{
			for (int i = 0; i < numUserdeco; i++)
			{
				items.Add(new InventoryItem(userdeco[Random.Range(0, userdeco.Count)], 1));
			}
		}

		if (discos.Count > 0)
		{
			for (int i = 0; i < numDiscos; i++)
			{
				items.Add(new InventoryItem(discos[Random.Range(0, discos.Count)], 1));
			}
		}

		if (costumes.Count > 0)
		{
			for (int i = 0; i < numCostume; i++)
			{
				items.Add(new InventoryItem(costumes[Random.Range(0, costumes.Count)], 1));
			}
		}
	}
	/// <summary>
	/// Adds the same reference _num times; a _num of zero or less adds nothing.
	/// </summary>
	void AddToList(List<InteractionItem> _list, InteractionItem _item, int _num)
	{
		for (int i = 0; i < _num; i++)
		{
			_list.Add(_item);
		}
	}
}

/// <summary>
/// One item flying into the bar: counter runs from 0 to 1 at speed per second, and start is the GUI
/// position it left from.
/// </summary>
public class CollectedItem
{
	public InteractionItem data;
	public float counter;
	public float speed;
	public Vector2 start;

	public CollectedItem(InteractionItem _data, Vector2 _posStart, float _speed)
	{
		data = _data;
		speed = _speed;
		start = _posStart;
	}
}

// handles inventory item area
public class Inventory : MonoBehaviour
{
	/// <summary>
	/// Number of visible item slots.
	/// </summary>
	public int numEntries;
	public int scrollStep;
	public Texture2D background;
	public Texture2D backgroundDeco;
	/// <summary>
	/// Offset of the tab picture from the bar's top-left corner, also used to map taps onto tabs.
	/// </summary>
	public Vector2 offsetTab;   
	public Vector2 itemOffset;   // offset from the lowet-left corner
	public float itemSpacing;
	public GUIStyle itemStyle;

	public GUIStyle styleBtnPrev;
	public GUIStyle styleBtnNext;
	public Vector2 offsetButtons;

	/// <summary>
	/// In the shown code GetFlyTarget does not read this offset.
	/// </summary>
	public Vector2 offsetItemFlyTarget; // offset from the background's center and very bottom
	public AudioClip soundDrag;
	public AudioClip soundDrop;

	/// <summary>
	/// numtabs is the number of tabs that have a picture in tabs; trampoline comes after it, so it
	/// has no picture and tap detection never selects it.
	/// </summary>
	public enum ItemTab
	{
		main = 0,
		wash,
		photo,
		disco,
		garden,
		numtabs,
		trampoline
	};
	public enum Mode
	{
		standard = 0,
		deco,
	}

	private int offset = 0; // index of first item in the inventory to be shown
	protected UIpos inventoryPos;

	// dragging
	private int dragItemIndex;
	private bool dragActive; // dragging an item in the inventory
	private Vector2 dragItemPosition;

	// hit detection
	private List<Rect> itemRects;

	// buttons
	private enum Buttons {btnNone, btnPrev, btnNext, btnTabs};
	/// <summary>
	/// Remembers which control asked for focus, so OnGetFocus knows which action to run.
	/// </summary>
	private Buttons selectedButton;

	/// <summary>
	/// Items of the active tab, rebuilt by Reload; entries are shared with the Items component's
	/// list.
	/// </summary>
	private List<InventoryItem> items = new List<InventoryItem>();
	/// <summary>
	/// One entry per slot; -1 marks an empty slot, and empty slots only ever come after the filled
	/// ones.
	/// </summary>
	private int[] indices; // indices refering to the own list for all visible entries
	private ItemTab activeTab = ItemTab.main;
	private ItemTab selectedTab = ItemTab.main;
	public Texture2D[] tabs = new Texture2D[(int)ItemTab.numtabs];
	private Texture2D pictureTab;

	public float sizeFactor;

	private List<CollectedItem> collectedItems = new List<CollectedItem>();
	public float collectTimeMax = 1.5f;

	public float itemHighlightFactor;
	public float itemHighlightDuration;
	private float highlightCounter;
	/// <summary>
	/// Slot index of the highlighted item; highlightCounter counts down from itemHighlightDuration
	/// to zero.
	/// </summary>
	private float highlightIndex;
	private Rect highlightRect;

	static private Inventory instance;
	private DragRecognizer dragRecognizer;
	private TapRecognizer tapRecognizer;

	/// <summary>
	/// mode is the mode on display; it follows modeNext only inside Reload.
	/// </summary>
	public static Mode mode {get; protected set;}			// only set 'MODE' if 'OFF'
	public static Mode modeNext {get; protected set;}
	/// <summary>
	/// True from a Show call until the new mode is in place and the bar has arrived on screen.
	/// </summary>
	public static bool toggleDecoMode {get; protected set;}

	private float screenDiagonal;

	/// <summary>
	/// Positions are in GUI units, screen pixels divided by GuiScaling.factor: the first rect
	/// places the bar centred on the bottom edge, the second 50 units below the screen.
	/// </summary>
	void Awake()
	{
		instance = this;
		dragItemIndex = 0;
		dragActive = false;
		screenDiagonal = Mathf.Sqrt(GuiScaling.scaledWidth * GuiScaling.scaledWidth + GuiScaling.scaledHeight * GuiScaling.scaledHeight);

		inventoryPos = new UIpos(new Rect(0.5f * (GuiScaling.realWidth / GuiScaling.factor - background.width), GuiScaling.realHeight / GuiScaling.factor - background.height, background.width, background.height),
		                         new Rect(0.5f * (GuiScaling.realWidth / GuiScaling.factor - background.width), GuiScaling.realHeight / GuiScaling.factor + 50.0f, background.width, background.height), 3.0f);

		ComputeItemPositions();
		mode = Mode.standard;
		pictureTab = tabs[0]; // because tabs id for photos equals null
		SetOffset(0);
		mode = Mode.standard;
		modeNext = mode;
		toggleDecoMode = false;
	}

	void CalcInventoryPosition()
	{
		// Same rects as in Awake, rebuilt for the new resolution, with the previous on/off state
		// passed in so the bar does not jump in or out.
		inventoryPos = new UIpos(new Rect(0.5f * (GuiScaling.realWidth / GuiScaling.factor - background.width), GuiScaling.realHeight / GuiScaling.factor - background.height, background.width, background.height),
		                         new Rect(0.5f * (GuiScaling.realWidth / GuiScaling.factor - background.width), GuiScaling.realHeight / GuiScaling.factor + 50.0f, background.width, background.height), 3.0f, inventoryPos.IsOn());
		ComputeItemPositions();
	}
	void Start()
	{
		GuiScaling.OnChangeResolution += new GuiScaling.ResolutionChange(CalcInventoryPosition);
	}
	void Update()
	{
		// Slot rects are tied to the bar's current rect, so they are rebuilt whenever Update
		// reports true.
		if(inventoryPos.Update())
		{
			ComputeItemPositions();
		}
		if (collectedItems.Count > 0)
		{
			// Iterates backwards so RemoveAt does not skip the next entry.
			for (int i =  collectedItems.Count-1;i >= 0;i--)
			{
				collectedItems[i].counter += Time.deltaTime * collectedItems[i].speed;
				if (collectedItems[i].counter > 1)
				{
					// Arrival: the item is added with count 1; in standard mode the bar switches
					// to the item's tab, and it then scrolls to the item and highlights it.
					IItemData addedItem = Items.AddToInventory(collectedItems[i].data.id, 1);
					if (mode == Mode.standard)
					{
						Reload(GetItemTab(addedItem));
					}
					
					ScrollToItem(addedItem);
					collectedItems.RemoveAt(i);
					if (Game.activeMinigame is MinigameGarden)
					{
						((MinigameGarden)Game.activeMinigame).OnItemCollected();
					}
				}
			}
		}

		// A pending mode switch waits until the bar has fully slid out; Reload then commits the
		// mode and the bar comes back in deco mode or where the minigame shows it by default.
		if (mode != modeNext && !inventoryPos.IsVisible())
		{
			Reload(activeTab);
			inventoryPos.SetOnOff(Game.activeMinigame.defaultShowInventory || modeNext == Mode.deco);
		}

		if (highlightCounter > 0.0f)
		{
			highlightCounter -= Time.deltaTime;
			// The rect shrinks a little each frame until the counter reaches zero.
			if (highlightCounter > 0.0f)
			{
				ComputeHighlightRect();
			}
		}

		if (mode == modeNext && toggleDecoMode && inventoryPos.IsReady() && inventoryPos.IsOn())
		{
			toggleDecoMode = false;
		}
	}
	/// <summary>
	/// Slots run left to right from itemOffset; for example with fixedWidth 80 and spacing 10, slot
	/// x values are pos.x, pos.x + 90, pos.x + 180.
	/// </summary>
	void ComputeItemPositions()
	{
		itemRects = new List<Rect>();
		Vector2 pos = new Vector2(inventoryPos.GetRect().x + itemOffset.x * GuiScaling.factor, inventoryPos.GetRect().y + itemOffset.y * GuiScaling.factor);
		for (int i = 0; i < numEntries; ++i)
		{
			itemRects.Add(new Rect(pos.x + i * (itemSpacing + itemStyle.fixedWidth), pos.y, itemStyle.fixedWidth, itemStyle.fixedHeight));
		}
	}
	void ComputeHighlightRect()
	{
		// scaler falls linearly from itemHighlightFactor - 1 to 0; with factor 1.5 a fresh
		// highlight is 1.5 times the slot size, shifted left and up by half of the extra size
		// times GuiScaling.factor.
		float scaler = (itemHighlightFactor - 1.0f) * highlightCounter / itemHighlightDuration;
		highlightRect = new Rect(inventoryPos.GetRect().x + itemOffset.x * GuiScaling.factor + highlightIndex * (itemSpacing + itemStyle.fixedWidth) - itemStyle.fixedWidth * GuiScaling.factor * scaler * 0.5f, inventoryPos.GetRect().y + itemOffset.y * GuiScaling.factor - itemStyle.fixedHeight * GuiScaling.factor * scaler * 0.5f, itemStyle.fixedWidth * (scaler + 1.0f), itemStyle.fixedHeight * (scaler + 1.0f));
	}
	void OnEnable()
	{
		// Needs DragRecognizer and TapRecognizer on the same GameObject.
		dragRecognizer = GetComponent<DragRecognizer>();
		dragRecognizer.OnGesture += OnDrag;
		tapRecognizer = GetComponent<TapRecognizer>();
		tapRecognizer.OnGesture += OnTap;
	}
	public void OnTap(TapGesture _gesture)
	{
		// Gesture y is measured from the screen bottom, so it is flipped, divided into GUI units
		// and made relative to the tab picture's top-left corner.
		Vector2 pos = new Vector2(_gesture.Position.x / GuiScaling.factor - (inventoryPos.GetRect().x + offsetTab.x), (GuiScaling.realHeight - _gesture.Position.y) / GuiScaling.factor - (inventoryPos.GetRect().y + offsetTab.y));
		if (mode != Mode.deco)
		{
			// Taps are only read in standard mode and while the active tab has a picture in tabs.
			if (activeTab < ItemTab.numtabs)
			{
				if (pos.x > tabs[(int)activeTab].width || pos.x < 0.0f)
				{
					return;
				}
				if (pos.y > tabs[(int)activeTab].height || pos.y < 0.0f)
				{
					return;
				}
				// The picture is split into numtabs equal columns: with width 500 and 5 tabs, x
				// 230 gives floor(5 * 0.46) = 2, the photo tab.
				int tabIndex = (int)Mathf.Floor((float)ItemTab.numtabs * (pos.x / tabs[(int)activeTab].width));
				if (tabIndex >= 0 && tabIndex < (int)ItemTab.numtabs)
				{
					selectedTab = (ItemTab)tabIndex;
					selectedButton = Buttons.btnTabs;
					// The tab switch itself happens in OnGetFocus.
					FocusManager.RequestFocus(gameObject, FocusPriority.overlay);
				}
			}
		}
	}
	public void OnDrag(DragGesture _gesture)
	{
		if (_gesture.Phase == ContinuousGesturePhase.Started)
		{
			Vector2 inventoryPosition = new Vector2(_gesture.Position.x / GuiScaling.factor, (GuiScaling.realHeight - _gesture.Position.y) / GuiScaling.factor);

			// Drags only start on the minigame's own default tab, the one OnGUI draws at full
			// opacity.
			if(activeTab != Game.GetMinigame().defaultItemTab)
			{
				return;
			}

			if(!inventoryPos.IsIn(inventoryPosition))
			{
				return;
			}

			for (int i = 0; i < numEntries; ++i)
			{
				// Empty slots come last, so the first one ends the search.
				if (indices[i] < 0)
				{
					return;
				}
				if (inventoryPosition.x >= itemRects[i].x)
				{
					if (inventoryPosition.y >= itemRects[i].y)
					{
						if (inventoryPosition.x <= itemRects[i].x + itemRects[i].width)
						{
							if (inventoryPosition.y <= itemRects[i].y + itemRects[i].height)
							{
								// dragActive stays false until focus arrives with dragndrop
								// priority in OnGetFocus. The position is kept in screen pixels
								// with y flipped; OnGUI divides it by the factor.
								dragItemIndex = indices[i];
								FocusManager.RequestFocus(gameObject, FocusPriority.dragndrop);
								dragItemPosition = new Vector2(_gesture.Position.x, GuiScaling.realHeight - _gesture.Position.y);
								return;
							}
						}
					}
				}
			}
		}
		else if (_gesture.Phase == ContinuousGesturePhase.Updated)
		{
			if (dragActive)
			{
				dragItemPosition = new Vector2(_gesture.Position.x, GuiScaling.realHeight - _gesture.Position.y);
			}
		}
		else if (_gesture.Phase == ContinuousGesturePhase.Ended)
		{
			if (dragActive)
			{
				dragActive = false;
				FocusManager.ReleaseFocus(null);
				if (dragItemIndex < items.Count)
				{
					Vector2 tapPos = new Vector2(_gesture.Position.x / GuiScaling.factor, (GuiScaling.realHeight - _gesture.Position.y) / GuiScaling.factor);
					if (inventoryPos.IsIn(tapPos))
					{
						// Dropped back onto the bar: the minigame is told the drag was cancelled.
						Game.GetMinigame().OnItemCancel(items[dragItemIndex].item);
					}
					else
					{
                        if (mode == Mode.deco)
                        {
                            UserDecoManager.OnSetItem((ItemUserDeco)items[dragItemIndex].item);
                        }
                        else
                        {
                            // The minigame gets the raw gesture position, with y measured from the
                            // screen bottom.
                            Game.GetMinigame().OnItemDrop(items[dragItemIndex].item, _gesture.Position);
                        }
					}
                    GetComponent<AudioSource>().PlayOneShot(soundDrop);
				}
				else
				{
					Debug.LogError("OnDragEnd: item " + dragItemIndex + " out of range!");
				}
			}
		}
	}
	/// <summary>
	/// Runs the action requested earlier, switching on the current focus priority: dragndrop starts
	/// the drag, and overlay runs the scroll or tab action and then gives the focus back at once.
	/// </summary>
	public void OnGetFocus()
	{
		if (FocusManager.GetFocusPriority() == FocusPriority.dragndrop)
		{
			dragActive = true;
			Game.GetMinigame().OnItemDrag(items[dragItemIndex].item);
			GetComponent<AudioSource>().PlayOneShot(soundDrag);
		}
		else if(FocusManager.GetFocusPriority() == FocusPriority.overlay)
		{
			if (selectedButton == Buttons.btnPrev)
			{
				// SetOffset wraps negative offsets, so scrolling back from the start shows the end
				// of the list.
				SetOffset(offset-scrollStep);
			}
			else if (selectedButton == Buttons.btnNext)
			{
				SetOffset(offset+scrollStep);
			}
			else if (selectedButton == Buttons.btnTabs)
			{
				Reload(selectedTab);
			}
			Game.PlayButtonSound();

			FocusManager.ReleaseFocus(null);
		}
	}
	/// <summary>
	/// Rebuilds instance.items for _tab, leaving out entries with a count below 1. Filtering
	/// follows modeNext, so during a pending switch the list already belongs to the new mode. The
	/// mode is committed here, and the offset goes back to 0 only when tab or mode changed.
	/// </summary>
	public static void Reload(ItemTab _tab)
	{
		Items items = instance.GetComponent<Items>();
		instance.items.Clear();
		if (modeNext == Mode.standard)
		{
			switch (_tab)
			{
				case ItemTab.photo:
				{
					// Costumes are grouped by bone in the order of the DogBone enum values, then
					// by inventory order within a bone.
					foreach (DogBone bone in System.Enum.GetValues(typeof(DogBone)))
					{
						for (int i = 0; i < items.itemsInventory.Count; ++i)
						{
							if (items.itemsInventory[i].item is ItemCostume && ((ItemCostume)items.itemsInventory[i].item).bone == bone && items.itemsInventory[i].count > 0)
							{
								instance.items.Add(items.itemsInventory[i]);
							}
						}
					}
					break;
				}
				case ItemTab.wash:
				{
					// Wash items are listed in a fixed order: shower, shampoo, sponge, then towel.
					for (int i = 0; i < items.itemsInventory.Count; ++i)
					{
						if (items.itemsInventory[i].count < 1)
						{
							continue;
						}
						if (!(items.itemsInventory[i].item is ItemWash))
						{
							continue;
						}
						if (((ItemWash)items.itemsInventory[i].item).type != WashItemType.shower)
						{
							continue;
						}
						instance.items.Add(items.itemsInventory[i]);
					}
					for (int i = 0; i < items.itemsInventory.Count; ++i)
					{
						if (items.itemsInventory[i].count < 1)
						{
							continue;
						}
						if (!(items.itemsInventory[i].item is ItemWash))
						{
							continue;
						}
						if (((ItemWash)items.itemsInventory[i].item).type != WashItemType.shampoo)
						{
							continue;
						}
						instance.items.Add(items.itemsInventory[i]);
					}
					for (int i = 0; i < items.itemsInventory.Count; ++i)
					{
						if (items.itemsInventory[i].count < 1)
						{
							continue;
						}
						if (!(items.itemsInventory[i].item is ItemWash))
						{
							continue;
						}
						if (((ItemWash)items.itemsInventory[i].item).type != WashItemType.sponge)
						{
							continue;
						}
						instance.items.Add(items.itemsInventory[i]);
					}
					for (int i = 0; i < items.itemsInventory.Count; ++i)
					{
						if (items.itemsInventory[i].count < 1)
						{
							continue;
						}
						if (!(items.itemsInventory[i].item is ItemWash))
						{
							continue;
						}
						if (((ItemWash)items.itemsInventory[i].item).type != WashItemType.towel)
						{
							continue;
						}
						instance.items.Add(items.itemsInventory[i]);
					}
					break;
				}
				case ItemTab.disco:
				{
					for (int i = 0; i < items.itemsInventory.Count; ++i)
					{
						if (items.itemsInventory[i].count < 1)
						{
							continue;
						}
						if (items.itemsInventory[i].item is ItemDisco)
						{
							instance.items.Add(items.itemsInventory[i]);
						}
					}
					break;
				}
				case ItemTab.garden:
				{
					for (int i = 0; i < items.itemsInventory.Count; ++i)
					{
						if (items.itemsInventory[i].count < 1)
						{
							continue;
						}
						if (items.itemsInventory[i].item is ItemGarden)
						{
							instance.items.Add(items.itemsInventory[i]);
						}
					}
					break;
				}
				// main, and any tab without its own case, such as trampoline, lists food and toys.
				default:
				{
					for (int i = 0; i < items.itemsInventory.Count; ++i)
					{
						if (items.itemsInventory[i].count < 1)
						{
							continue;
						}
						if (items.itemsInventory[i].item is ItemFood || items.itemsInventory[i].item is ItemToy)
						{
							instance.items.Add(items.itemsInventory[i]);
						}
					}
					break;
				}
			}
		}
		else
		{
			// Deco mode lists user deco items allowed in the room that belongs to _tab; a tab
			// without a room flag check here, such as numtabs, lets every one through.
			for (int i = 0; i < items.itemsInventory.Count; ++i)
			{
				if (items.itemsInventory[i].count < 1)
				{
					continue;
				}
				if (!(items.itemsInventory[i].item is ItemUserDeco))
				{
					continue;
				}

                ItemUserDeco itemUserDeco = (ItemUserDeco)items.itemsInventory[i].item;
				if (_tab == ItemTab.main && !itemUserDeco.roomStart)
				{
					continue;
				}
				if (_tab == ItemTab.wash && !itemUserDeco.roomBath)
				{
					continue;
				}
				if (_tab == ItemTab.photo && !itemUserDeco.roomPhoto)
				{
					continue;
				}
				if (_tab == ItemTab.disco && !itemUserDeco.roomDisco)
				{
					continue;
				}
				if (_tab == ItemTab.trampoline && !itemUserDeco.roomTrampoline)
				{
					continue;
				}
				if (_tab == ItemTab.garden && !itemUserDeco.garden)
				{
					continue;
				}
				instance.items.Add(items.itemsInventory[i]);
			}
		}
		if (mode != modeNext)
		{
			// Tells the minigame before mode is overwritten below, while the two still differ.
			Game.activeMinigame.OnDecoMode(modeNext == Mode.deco);
		}

		
		if (instance.activeTab != _tab || mode != modeNext)
		{
			mode = modeNext;
			instance.activeTab = _tab;
			SetOffset(0);
			// trampoline is the only value above numtabs and has no picture of its own; in deco
			// mode the picture is left unchanged.
			if (instance.activeTab > ItemTab.numtabs)
			{
				instance.pictureTab = instance.tabs[0];
			}
			else if (mode == Mode.standard)
			{
				instance.pictureTab = instance.tabs[(int)instance.activeTab];
			}
		}
		else
		{
			// Same tab and mode: the offset is applied again so indices match the new list length.
			SetOffset(instance.offset);
		}
	}

	public void OnGUI()
	{
		// SetScaling at the start and SetScaling(false) at the end bracket all drawing here.
		GuiScaling.SetScaling();
		Vector2 target = GetFlyTarget();
		Vector2 decoBtnPos = HUD.GetRectBtnDeco().center;
		foreach (CollectedItem collectedItem in collectedItems)
		{
			// Flying user deco items head for the HUD deco button unless deco mode is on; all
			// others head for the bar.
			Vector2 pos = Vector2.Lerp(collectedItem.start, collectedItem.data is ItemUserDeco && mode != Mode.deco ? decoBtnPos : target, collectedItem.counter);
			Rect itemRect = new Rect(pos.x - 0.5f * collectedItem.data.sprite.texture.width, pos.y - 0.5f * collectedItem.data.sprite.texture.height, collectedItem.data.sprite.texture.width, collectedItem.data.sprite.texture.height);
			GUI.DrawTexture(itemRect, collectedItem.data.sprite.texture);
		}
		if (inventoryPos.IsVisible())
		{		
			GUI.depth = (int)UIpos.Depth.inventory;

			GUI.DrawTexture(inventoryPos.GetRect(), mode == Mode.standard ? background : backgroundDeco);
			Color oldGUIcolor = GUI.color;
			if (mode == Mode.standard)
			{
				if (pictureTab != null)
				{
					GUI.DrawTexture(new Rect(inventoryPos.GetRect().x + offsetTab.x, inventoryPos.GetRect().y + offsetTab.y, pictureTab.width, pictureTab.height), pictureTab);
				}
				if(activeTab != Game.GetMinigame().defaultItemTab)
				{
					// Items on a tab other than the minigame's default are drawn at half alpha,
					// matching OnDrag, which refuses to start a drag there.
					GUI.color = new Color(1, 1, 1, 0.5f);
				}
			}
			for (int i = 0; i < numEntries; ++i)
			{
				if (indices[i] < 0)
				{
					continue;
				}

				// The dragged item's slot is left empty because the item is drawn under the finger
				// below.
				if (!dragActive || indices[i] != dragItemIndex)
				{
					itemStyle.normal.background = items[indices[i]].item.sprite.texture;
					if (i == highlightIndex && highlightCounter > 0.0f)
					{
						float itemW = itemStyle.fixedWidth;
						float itemH = itemStyle.fixedHeight;
						// The style's fixed size is swapped for the highlight size for this one
						// label, then restored so the other slots keep the normal size.
						itemStyle.fixedWidth = highlightRect.width;
						itemStyle.fixedHeight = highlightRect.height;
						// Only consumable items show their count.
						if (items[indices[i]].item.consumable)
						{
							GUI.Label(highlightRect, items[indices[i]].count.ToString(), itemStyle);
						}
						else
						{
							GUI.Label(highlightRect, string.Empty, itemStyle);
						}
						itemStyle.fixedWidth = itemW;
						itemStyle.fixedHeight = itemH;
					}
					else
					{
						if (items[indices[i]].item.consumable)
						{
							GUI.Label(itemRects[i], items[indices[i]].count.ToString(), itemStyle);
						}
						else
						{
							GUI.Label(itemRects[i], string.Empty, itemStyle);
						}
					}
				}
			}
			GUI.color = oldGUIcolor;

			// Scroll buttons appear only when the list has more items than slots; a click only
			// requests focus.
			if (items.Count > numEntries)
			{
				if (GUI.Button(new Rect(inventoryPos.GetRect().x - styleBtnPrev.fixedWidth - offsetButtons.x, inventoryPos.GetRect().y + offsetButtons.y, styleBtnPrev.fixedWidth, styleBtnPrev.fixedHeight), string.Empty, styleBtnPrev))
				{
					selectedButton = Buttons.btnPrev;
					FocusManager.RequestFocus(gameObject, FocusPriority.overlay);
				}
				if (GUI.Button(new Rect(inventoryPos.GetRect().x + background.width + offsetButtons.x, inventoryPos.GetRect().y + offsetButtons.y, styleBtnNext.fixedWidth, styleBtnNext.fixedHeight), string.Empty, styleBtnNext))
				{
					selectedButton = Buttons.btnNext;
					FocusManager.RequestFocus(gameObject, FocusPriority.overlay);
				}
			}
		}
		if (dragActive && dragItemIndex < items.Count)
		{
			// The dragged item is centred horizontally on the finger with its bottom edge at the
			// finger.
			GUI.DrawTexture(new Rect(dragItemPosition.x / GuiScaling.factor - itemStyle.fixedWidth * 0.5f,
			                         dragItemPosition.y / GuiScaling.factor - itemStyle.fixedHeight,
			                         itemStyle.fixedWidth, itemStyle.fixedHeight), items[dragItemIndex].item.sprite.texture);


		}
		GuiScaling.SetScaling(false);
	}
	/// <summary>
	/// Returns null when no drag is active or the stored index no longer points into the list.
	/// </summary>
	public static InteractionItem GetDragItem()
	{
		if (!instance.dragActive || instance.dragItemIndex < 0 || instance.dragItemIndex >= instance.items.Count)
		{
			return null;
		}
		return instance.items[instance.dragItemIndex].item;
	}
	public static void Show(bool _show, Mode _mode)
	{
		// Nothing to do if both the mode and the visibility are already as requested.
		if (_mode == modeNext && _show == instance.inventoryPos.IsOn())
		{
			return;
		}
		
		modeNext = _mode;
		// Each call resets the tab to the minigame's default.
		instance.activeTab = Game.activeMinigame.defaultItemTab;
		toggleDecoMode = true;
		// mode is compared with the new modeNext, so the bar only shows now if the mode stays the
		// same; a drag ends when the bar goes.
		instance.inventoryPos.SetOnOff(_show && mode == modeNext);
		if (!_show || _mode != mode)
		{
			// Only in the MinigameStd minigame is a running drag cancelled here.
			if (instance.dragActive && Game.minigameID == Minigames.MinigameStd)
			{
				instance.dragActive = false;
				FocusManager.ReleaseFocus(null);
			}
		}
		FlyingItemManager.Fade(_show && modeNext == Mode.standard);
	}
	/// <summary>
	/// True once the bar's UIpos reports it is ready.
	/// </summary>
	public static bool IsAtPosition()
	{
		return instance.inventoryPos.IsReady();
	}
	public static bool IsVisible()
	{
		return instance.inventoryPos.IsVisible();
	}
	public static Vector2 GetFlyTarget()
	{
		// Top-centre of the bar's rect, in GUI units.
		return new Vector2(instance.inventoryPos.GetRect().center.x, instance.inventoryPos.GetRect().y);
	}
	/// <summary>
	/// Rebuilds indices for a first item at _offset. When all items fit, the offset is forced to 0
	/// and extra slots get -1. Otherwise the offset is wrapped once by the list length and slots
	/// wrap around the end: with 7 items and 4 slots, offset 5 gives 5, 6, 0, 1 and offset -3 gives
	/// 4, 5, 6, 0.
	/// </summary>
	public static void SetOffset(int _offset)
	{
		instance.indices = new int[instance.numEntries];
		if (instance.numEntries >= instance.items.Count)
		{
			instance.offset = 0;
			for (int i = 0; i < instance.numEntries; ++i)
			{
				instance.indices[i] = i < instance.items.Count ? i : -1;
			}
			return;
		}
		instance.offset = _offset;
		if (instance.offset < 0)
		{
			instance.offset += instance.items.Count;
		}
		if (instance.offset >= instance.items.Count)
		{
			instance.offset -= instance.items.Count;
		}

		for (int i = 0; i < instance.numEntries; ++i)
		{
			instance.indices[i] = i + instance.offset;
			if (i + instance.offset >= instance.items.Count)
			{
				instance.indices[i] -= instance.items.Count;
			}
		}
	}
	/// <summary>
	/// Wash, disco, costume and garden items map to their own tab; every other type maps to main.
	/// </summary>
	public static Inventory.ItemTab GetItemTab(IItemData _item)
	{
		if (_item is ItemWash)
		{
			return Inventory.ItemTab.wash;
		}
		else if (_item is ItemDisco)
		{
			return Inventory.ItemTab.disco;
		}
		else if (_item is ItemCostume)
		{
			return Inventory.ItemTab.photo;
		}
		else if (_item is ItemGarden)
		{
			return Inventory.ItemTab.garden;
		}
		return Inventory.ItemTab.main;
	}
	public static void ScrollToItem(string _id)
	{
		ScrollToItem(Items.GetItem(_id));
	}
	/// <summary>
	/// Reloads the item's tab in standard mode, or the active tab in deco mode. If the item is
	/// already visible its slot is highlighted; otherwise the list scrolls so the item is in slot
	/// 0, which is then highlighted. Items are matched by reference, and an item not in the list
	/// changes nothing after the reload.
	/// </summary>
	public static void ScrollToItem(IItemData _item)
	{
		if (_item == null)
		{
			return;
		}
		if (mode == Mode.standard)
		{
			ItemTab tab = GetItemTab(_item);
			Reload(tab);
		}
		else
		{
			Reload(instance.activeTab);
		}

		for (int i = 0; i < instance.numEntries; ++i)
		{
			if (instance.indices[i] < 0)
			{
				continue;
			}
			if (instance.items[instance.indices[i]].item == _item)
			{
				instance.highlightCounter = instance.itemHighlightDuration;
				instance.highlightIndex = i;
				instance.ComputeHighlightRect();
				return;
			}
		}
		for (int i = 0; i < instance.items.Count; ++i)
		{
			if (instance.items[i].item == _item)
			{
				SetOffset(i);
				instance.highlightCounter = instance.itemHighlightDuration;
				instance.highlightIndex = 0;
				instance.ComputeHighlightRect();
				return;
			}
		}
	}
	/// <summary>
	/// Cancels a running drag and tells the minigame, as when the item is dropped back onto the
	/// bar.
	/// </summary>
	public static void ReleaseItem()
	{
		if (instance.dragActive)
		{
			instance.dragActive = false;
			FocusManager.ReleaseFocus(null);
			Game.GetMinigame().OnItemCancel(instance.items[instance.dragItemIndex].item);
		}
	}
	public static bool IsOver(Vector2 _fingerPos)
	{ 
		// Same conversion as in OnDrag: flip y, then divide into GUI units.
		Vector2 inventoryPosition = new Vector2(_fingerPos.x / GuiScaling.factor, (GuiScaling.realHeight - _fingerPos.y) / GuiScaling.factor);
		return instance.inventoryPos.IsIn(inventoryPosition);
	}
	public static void OnItemCollected(string _id, Vector2 _posStart)
	{
		// Flight time grows with distance relative to the screen diagonal: diagonal 1000, distance
		// 500 and collectTimeMax 1.5 give 0.75 s, a speed of about 1.33, and the item arrives
		// after 0.75 s. A distance of 0 gives a float speed of infinity, so the item lands on the
		// next Update.
		float time = (Vector2.Distance(GetFlyTarget(), _posStart) / instance.screenDiagonal) * instance.collectTimeMax;
		instance.collectedItems.Add(new CollectedItem(Items.GetItem(_id) as InteractionItem, _posStart, 1 / time));
	}

}
