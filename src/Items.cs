using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// Common data for every collectible item, filled in the inspector.
/// </summary>
public class IItemData {
	public string		id;
	public Sprite		sprite;
	public bool			giftable					= true;		//If the Item is in the inventory it will never appear as gift
	public bool			consumable;								//Consumables can be given multiple times, even if they are already in the inventory
	public bool			defaultItem;							//The Item is available from the start
	public Season		season;									//to determine to wich season the item may belong
	public int			gift_start;								//Gifts with this Item only appear for this value
	public bool			diggable				= false;		//Items can be found by digging
	public bool			gardenEasterGift				= false;		//only to give as reward on easter day
	public int			randBonus;                              // only relevant for ItemUserDeco; items with RandBonus > 0 can appear randomly in the garden when playing the minigame

	// An item tests like the engine's objects do: null is false.
	public static implicit operator bool(IItemData _item) {
		return _item != null;
	}
}

public class InteractionItem : IItemData{
	public string		dragAni;
	public string		dragLoopAni;
	public string		dropAni;
	public string		cancelAni;
}

[System.Serializable]
public class ItemFood : InteractionItem{
	public int			xpBonus;
	public string		particle;
	public DogBone		particleParent;
}

[System.Serializable]
public class ItemToy : InteractionItem{
	public int			xpBonus;
	public GameObject	toyObject;
	public bool			visibilityDelay;
	public DogBone		parentBone				= DogBone.undef;
}

[System.Serializable]
public class ItemCostume : InteractionItem{
	public GameObject	prefab;
	public DogBone		bone;
}

[System.Serializable]
public class ItemDisco : InteractionItem{
	public string		songName;
}

[System.Serializable]
public class ItemWash : InteractionItem{

	public int			xpBonus;
	public WashItemType	type;
	public GameObject	particlePrefab;
	public AudioClip	sound;
}

[System.Serializable]
public class ItemGarden : InteractionItem{

	public int			xpBonus;
	public GardenItemType type;
	public GameObject	particlePrefab;
	public AudioClip	sound;
}

[System.Serializable]
public class ItemUserDeco : InteractionItem{
	public bool			roomBath;
	public bool			roomStart;
	public bool			roomPhoto;
	public bool			roomDisco;
	public bool			roomTrampoline;
	public bool			garden;
}

//With this class the inventory stores how often an item had already been collected
public class InventoryItem {
	public InteractionItem			item;
	public int						count;

	public InventoryItem(InteractionItem _item, int _count) {
		item = _item;
		count = _count;
	}
}


public class Items : MonoBehaviour
{
	//===========================================================================================
	// PUBLIC FIELDS
	//===========================================================================================
	//These Items can be colleted.
	static public bool			startUpItemsPlaced = false;
	public List<ItemFood>		itemsFood = new List<ItemFood>();
	public List<ItemToy>		itemsToy = new List<ItemToy>();
	public List<ItemWash>		itemsWash = new List<ItemWash>();
	public List<ItemCostume>	itemsCostume = new List<ItemCostume>();
	public List<ItemDisco>		itemsDisco = new List<ItemDisco>();
	public List<ItemGarden>		itemsGarden = new List<ItemGarden>();
	public List<ItemUserDeco>	itemsUserDeco = new List<ItemUserDeco>();
	
	//Here are all the items that we can get
	[HideInInspector] public List<IItemData>		itemsAll = new List<IItemData>();

	//The items that we collected 
	public List<InventoryItem>	itemsInventory = new List<InventoryItem>();

	//===========================================================================================
	// PRIVATE FIELDS
	//===========================================================================================
	static private Items		instance;
	/// <summary>
	/// One counter per UserDecoManager.Room index; the array size must cover the largest room value
	/// used in UpdateDecoProRoom.
	/// </summary>
	private int[]				numUserDecoProRoom				= new int[6];
	
	//===========================================================================================
	// UNITY METHODS
	//===========================================================================================
	void Awake() {
		instance = this;
		DontDestroyOnLoad(transform.root);

		foreach(ItemFood item in itemsFood)
			itemsAll.Add(item);
		
		foreach(ItemToy item in itemsToy)
			itemsAll.Add(item);

		foreach(ItemWash item in itemsWash)
			itemsAll.Add(item);

		foreach(ItemCostume item in itemsCostume)
			itemsAll.Add(item);

		foreach(ItemDisco item in itemsDisco)
			itemsAll.Add(item);

		foreach(ItemGarden item in itemsGarden)
 			itemsAll.Add(item);

		foreach(ItemUserDeco item in itemsUserDeco)
 			itemsAll.Add(item);

		// Costumes without a prefab are never added to the inventory, even when they are marked as
		// default items.
		foreach(InteractionItem item in itemsAll) {
			if(item is ItemCostume && ((ItemCostume)item).prefab == null)
				continue;

			if(item.defaultItem)
			{
				itemsInventory.Add(new InventoryItem(item, 1));
			}
		}
		
		UpdateDecoProRoom();
	}
	
	//===========================================================================================
	// PUBLIC METHODS
	//===========================================================================================
	static public InteractionItem AddToInventory(string _id, int _count) {
		InteractionItem itemData = null;

		foreach(InteractionItem item in instance.itemsAll){
			if(_id.CompareTo(item.id) == 0) {
				 itemData = item;
				 break;
			}
		}

		if(itemData != null) {
			if(itemData is ItemCostume && ((ItemCostume)itemData).prefab == null)
				return null;

			// An existing entry is updated in place, so an id appears in the inventory at most
			// once.
			for(int i = instance.itemsInventory.Count-1; i >= 0; i--) {
				if(itemData == instance.itemsInventory[i].item) {
					instance.itemsInventory[i].count += _count;
					if(instance.itemsInventory[i].count < 0) {
						instance.itemsInventory[i].count = 0;
					} else if(!instance.itemsInventory[i].item.consumable && instance.itemsInventory[i].count > 0) {
						instance.itemsInventory[i].count = 1;
					}
					if(itemData is ItemUserDeco)
						instance.UpdateDecoProRoom();
					return itemData;	
				}
			}

			// to prevent object remove bug switch to default after remove
			if (itemData is ItemUserDeco && !(itemData.id.LastIndexOf("_std") >= 0)) {
				string defaultId = itemData.id.Remove(itemData.id.LastIndexOf("_"));
				defaultId += "_std";
				AddToInventory(defaultId, 1);
			}

			instance.itemsInventory.Add(new InventoryItem(itemData, _count));
			if(itemData is ItemUserDeco)
				instance.UpdateDecoProRoom();
			return itemData;
		}
		return null;
	}

	/// <summary>
	/// Returns false when a consumable runs out or the item is not in the inventory.
	/// Non-consumables are never decremented.
	/// </summary>
	public bool UseInventoryItem(InteractionItem _item) {
		for(int i = 0; i < itemsInventory.Count; i++) {
			if(itemsInventory[i].item == _item) {
				if(itemsInventory[i].item.consumable) {
					if(--itemsInventory[i].count <= 0) {
						itemsInventory[i].count = 0;
						return false;
					}
				}
				return true;
			}
		}

		return false;
	}

	//Returns a string with all obtained items and how often we collected them
	public string GetSaveData() {
		string data = string.Empty;

		data += itemsInventory.Count.ToString();
		data += "|";

		for(int i = 0; i < itemsInventory.Count; i++) {
			data += itemsInventory[i].item.id;
			data += "|";
			data += itemsInventory[i].count.ToString();
			data += "|";
		}
		
		return data;
	}

	//After restart we got a string from GetSaveData before. Now we split this string and we know how often which items already had been collected again
	public void SetSaveData(int _version, string _in) {
		switch(_version) {
		case 1:
			default:
				string[] data = _in.Split('|');
				if(data.Length > 0) {
					int numItems = Convert.ToInt32(data[0]);
					// the saved count replaces the one a default item starts with
					for(int i = 0; i < numItems; i++) {
						InventoryItem entry = itemsInventory.Find(e => e.item.id == data[i*2+1]);
						AddToInventory(data[i*2+1], Convert.ToInt32(data[i*2+2]) - (entry != null ? entry.count : 0));
					}
				}
				break;
			}
		
		UpdateDecoProRoom();
	}

	//Get all Items that could be got in a gift
	public List<IItemData> GetAllowedGiftItems(int _level) {
		List<IItemData> itemList = new List<IItemData>();

		foreach(IItemData item in itemsAll) {
			if(!item.giftable)
				continue;	//item is forbidden

			if(item.season != Season.undef && item.season != Game.instance.season)
				continue;	//item is for a different season

			if(item is ItemCostume && ((ItemCostume)item).prefab == null)
				continue;	//item is a costume but the prefab is still missing

			if(item.gift_start > _level)
				continue;	//for this level the item is not available jet

			if(!item.consumable && IsInInventory(item))
				continue;	//item has already been collected

			itemList.Add(item);
		}

		return itemList;
	}
	
	/// <summary>
	/// A non-consumable item from the current season is returned before any random pick; null
	/// when every candidate is owned.
	/// </summary>
	public IItemData GetDigItem() {
		List<IItemData> itemList = new List<IItemData>();
		
		foreach(IItemData item in itemsAll) {
			if(!item.diggable)
				continue;	//item may not be dug
				
			if(item is ItemCostume && ((ItemCostume)item).prefab == null)
				continue;	//item is a costume but the prefab is still missing
				
			if(!item.consumable && IsInInventory(item))
				continue;	//item has already been collected
				
			itemList.Add(item);
		}
		
		if(Game.instance.season != Season.undef) {
			foreach(IItemData item in itemList) {
				if(!item.consumable && Game.instance.season == item.season)
					return item;
			}
		}
		
		if(itemList.Count == 0)
			return null;
		return itemList[UnityEngine.Random.Range(0, itemList.Count)];
	}
	
	public IItemData GetGardenEasterGiftItem() //only to give as reward on easter day
	{
		List<IItemData> itemList = new List<IItemData>();
		
		foreach(IItemData item in itemsAll) {
			if(!item.gardenEasterGift)
				continue;	//item may not be in the list
				
			if(item is ItemCostume && ((ItemCostume)item).prefab == null)
				continue;	//item is a costume but the prefab is still missing
				
			if(!item.consumable && IsInInventory(item))
				continue;	//item has already been collected
				
			itemList.Add(item);
		}
		
		// null when every easter gift is owned
		if(itemList.Count == 0)
			return null;
		return itemList[UnityEngine.Random.Range(0, itemList.Count)];
	}

	/// <summary>
	/// Only the first matching entry decides, and an entry with count 0 counts as not owned.
	/// </summary>
	private bool IsInInventory(IItemData _item)
	{
		for(int i=0; i < itemsInventory.Count; i++)
		{
			if(itemsInventory[i].item == _item)
			{
				if( itemsInventory[i].count > 0)
					return true;				
				
				return false;
			}
		}
		
		return false;
	}
	
	static public bool IsInInventory(string _id) 
	{
		for(int i=0; i < instance.itemsInventory.Count; i++)
		{
			if(instance.itemsInventory[i].item.id.CompareTo(_id) == 0)
			{
				if( instance.itemsInventory[i].count > 0)
					return true;				
				
				return false;
			}
		}
		
		return false;
	}

	public int CountFoodInInventory() {
		int count = 0;
		foreach(InventoryItem item in itemsInventory) {
			if(item.count > 0 && item.item is ItemFood)
				count += item.count;
		}
		return count;
	}
	
	public int CountToysInInventory() {
		int count = 0;
		foreach(InventoryItem item in itemsInventory) {
			if(item.count > 0 && item.item is ItemToy)
				count += item.count;
		}
		return count;
	}
	
	public int CountWashInInventory() {
		int count = 0;
		foreach(InventoryItem item in itemsInventory) {
			if(item.count > 0 && item.item is ItemWash)
				count += item.count;
		}
		return count;
	}
	
	public int CountCostumesInInventory() 
	{
		int count = 0;
		foreach(InventoryItem item in itemsInventory) 
		{
			if(item.count > 0 && item.item is ItemCostume)
				count += item.count;
		}
		return count;
	}
	
	public int CountGardenInInventory() 
	{
		int count = 0;
		foreach(InventoryItem item in itemsInventory) 
		{
			if(item.count > 0 && item.item is ItemGarden)
				count += item.count;
		}
		return count;
	}

	public int CountDiscoInInventory() 
	{
		int count = 0;
		foreach(InventoryItem item in itemsInventory) 
		{
			if(item.count > 0 && item.item is ItemDisco)
				count += item.count;
		}
		return count;
	}

	public int CountDecoInInventory() 
	{
		int count = 0;
		foreach(InventoryItem item in itemsInventory) 
		{
			if(item.count > 0 && item.item is ItemUserDeco)
				count += item.count;
		}
		return count;
	}

	/// <summary>
	/// Decorations are counted once for every room flag they carry, and entries with count 0 are
	/// skipped.
	/// </summary>
	public void UpdateDecoProRoom() {
		for(int i=0; i < numUserDecoProRoom.Length; i++)
			numUserDecoProRoom[i] = 0;

		foreach(InventoryItem item in itemsInventory) { 
			if(item.count < 1 || !(item.item is ItemUserDeco)) 
				continue;
			
			ItemUserDeco itemDeco = (ItemUserDeco)item.item;

			if(itemDeco.roomBath)
				numUserDecoProRoom[(int)UserDecoManager.Room.bath]++;
			if(itemDeco.roomDisco)
				numUserDecoProRoom[(int)UserDecoManager.Room.disco]++;
			if(itemDeco.roomPhoto)
				numUserDecoProRoom[(int)UserDecoManager.Room.photo]++;
			if(itemDeco.roomStart)
				numUserDecoProRoom[(int)UserDecoManager.Room.start]++;
			if(itemDeco.roomTrampoline)
				numUserDecoProRoom[(int)UserDecoManager.Room.trampoline]++;
			if(itemDeco.garden)
				numUserDecoProRoom[(int)UserDecoManager.Room.garden]++;
		}
	}

	static public int GetNumDecoForRoom(UserDecoManager.Room _room) {
		if(_room == UserDecoManager.Room.undef || instance == null || instance.numUserDecoProRoom == null)
			return 0;

		return instance.numUserDecoProRoom[(int)_room];
	}

	//get ItemData via id string
	static public IItemData GetItem(string _id) {
		foreach(IItemData item in instance.itemsAll) {
			if(_id.CompareTo(item.id) == 0) {
				return item;
			}
		}
		
		Debug.LogError("Item-ID not found: " + _id);
		return null;
	}

	
}
