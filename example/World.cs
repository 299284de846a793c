/*
 * Builds the game's content in code for the engine host. Create stores the season, sets the screen
 * size and save folder, hands BuildPrefabs to EngineHost.Build, and registers the two scene
 * builders under indices 0 and 1 before it loads the first scene. BuildPrefabs makes the particle,
 * dog and gamelogic prefabs, adds and sets up the gamelogic components, and fills the item lists
 * through small factory helpers. Each object made with Prefab goes into a shared list that is
 * handed to EngineHost.MakePrefab at the end of BuildPrefabs. Set and Anim write into static dog
 * fields that must be assigned before they run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the editor holds for the game: the assets (textures are blank placeholders with a name and
/// a size, sounds have a length), the prefabs with their inspector values, and the two scenes. The
/// game's scripts find these objects by the names used here.
/// </summary>
public static partial class World
{
	/// <summary>
	/// Width and Height go to EngineHost.SetScreen and size the full-screen textures. Height equals
	/// GuiScaling's design height of 768, so on a screen of this size GuiScaling.factor is 768 /
	/// 768 = 1 and scaledWidth is 1024.
	/// </summary>
	public const int Width = 1024;
	public const int Height = 768;
	public const int ClickLayer = 8;				// ClickRayCast's default mask
	public const int ItemLayer = 9;					// FlyingItemManager.itemLayer

	/// <summary>
	/// Create sets this before it hands BuildPrefabs to the host, so BuildPrefabs copies the chosen
	/// season into game.season.
	/// </summary>
	private static Season season;
	/// <summary>
	/// Collects each object made through Prefab, in creation order, so the loop at the end of
	/// BuildPrefabs can hand it to EngineHost.MakePrefab; children made with Node are not added.
	/// </summary>
	private static readonly List<GameObject> prefabs = new List<GameObject>();

	/// <summary>
	/// Set in BuildPrefabs and null until it runs.
	/// </summary>
	private static GameObject gamelogic;
	private static GameObject newsSystem;
	private static GameObject particleSparkle;

	// the dog's animation component and queue while its prefab is built
	private static Animation dogAnimation;
	/// <summary>
	/// Set and Anim use these without a null check, so they may only run while both are assigned.
	/// </summary>
	private static AnimationQueue dogQueue;

	/// <summary>
	/// The season is stored before anything else, so BuildPrefabs reads the chosen season whenever
	/// the host runs it. LoadFirstScene comes after both scene registrations.
	/// </summary>
	public static void Create(string _saveFolder, Season _season)
	{
		season = _season;
		EngineHost.SetScreen(Width, Height);
		EngineHost.SetPersistentDataPath(_saveFolder);
		EngineHost.Build(BuildPrefabs);
		EngineHost.RegisterScene(0, "rooms", BuildRooms);
		EngineHost.RegisterScene(1, "garden", BuildGarden);
		EngineHost.LoadFirstScene();
	}

	// *********************************************************************************************
	//                                      A S S E T S
	// *********************************************************************************************
	private static Texture2D Tex(string _name, int _width, int _height)
	{
		// The texture stays blank; only its name and size are set.
		Texture2D tex = new Texture2D(_width, _height);
		tex.name = _name;
		return tex;
	}

	private static Sprite Spr(string _name)
	{
		// Wraps a new blank 100x100 texture; the rect covers the whole texture and the pivot (0.5,
		// 0.5) is its center. Each call makes a separate texture, even for the same name.
		return Sprite.Create(Tex(_name, 100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
	}

	private static AudioClip Snd(string _name, float _length = 1f)
	{
		return new AudioClip(_name, _length);
	}

	private static GUIStyle Style(string _background, float _width, float _height)
	{
		GUIStyle style = new GUIStyle();
		// A null background gives a style with no texture that only fixes size and centered text,
		// as for the gift and progress counters. The float size is cast to int for the texture, so
		// 80.5 would become 80.
		style.normal.background = _background == null ? null : Tex(_background, (int)_width, (int)_height);
		style.fixedWidth = _width;
		style.fixedHeight = _height;
		style.alignment = TextAnchor.MiddleCenter;
		return style;
	}

	private static GameObject Prefab(string _name)
	{
		// Only objects made here reach EngineHost.MakePrefab, and only if they are made before the
		// loop at the end of BuildPrefabs.
		GameObject go = new GameObject(_name);
		prefabs.Add(go);
		return go;
	}

	private static GameObject Node(string _name, GameObject _parent, Vector3 _localPosition)
	{
		GameObject go = new GameObject(_name);
		// With no parent the object stays at the root, and the local position set below is then
		// its world position.
		if (_parent != null)
		{
			go.transform.parent = _parent.transform;
		}
		go.transform.localPosition = _localPosition;
		return go;
	}

	private static GameObject Looking(GameObject _go, Vector3 _target)
	{
		// This reads the world position, so the object must be parented and placed first. A target
		// at that same position gives a zero look direction.
		_go.transform.rotation = Quaternion.LookRotation(_target - _go.transform.position, Vector3.up);
		return _go;
	}

	/// <summary>
	/// A one-shot system does not loop, bursts 10 particles and gets ParticleInstanceAutoDestroy.
	/// Any other system loops and emits at _rate. The three one-shot prefabs in BuildPrefabs use
	/// rate 0, so a burst is all they emit, while particle_foam loops at 20.
	/// </summary>
	private static GameObject Particles(string _name, float _rate, bool _oneShot)
	{
		GameObject go = Prefab(_name);
		ParticleSystem particles = go.AddComponent<ParticleSystem>();
		particles.emissionRate = _rate;
		particles.loop = !_oneShot;
		particles.duration = 0.5f;
		particles.startLifetime = 1f;
		if (_oneShot)
		{
			particles.burst = 10;
			go.AddComponent<ParticleInstanceAutoDestroy>();
		}
		return go;
	}

	/// <summary>
	/// The defaults give no string (empty, not null) and no object reference.
	/// </summary>
	private static AnimationEvent Ev(float _time, string _function, string _string = "", Object _object = null)
	{
		AnimationEvent ev = new AnimationEvent();
		ev.time = _time;
		ev.functionName = _function;
		ev.stringParameter = _string;
		ev.objectReferenceParameter = _object;
		return ev;
	}

	/// <summary>
	/// Events are added in the order given, and the clip is registered on the Animation under the
	/// same name it carries.
	/// </summary>
	private static AnimationClip Clip(Animation _animation, string _name, float _length, params AnimationEvent[] _events)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = _name;
		clip.length = _length;
		foreach (AnimationEvent ev in _events)
		{
			clip.AddEvent(ev);
		}
		_animation.AddClip(clip, _name);
		return clip;
	}

	/// <summary>
	/// particleEffect is the empty string rather than null.
	/// </summary>
	private static AnimationInstance Instance(string _animName, int _weight)
	{
		AnimationInstance instance = new AnimationInstance();
		instance.animName = _animName;
		instance.weight = _weight;
		instance.particleEffect = string.Empty;
		return instance;
	}

	/// <summary>
	/// Appends to dogQueue.anims, so sets keep the order in which they are made.
	/// </summary>
	private static void Set(string _id, bool _skipable, DogState _state, params AnimationInstance[] _anims)
	{
		AnimationSet set = new AnimationSet(_id, _anims);
		set.skipable = _skipable;
		set.dogState = _state;
		dogQueue.anims.Add(set);
	}

	// An animation set of one clip with the set's name.
	private static void Anim(string _id, bool _skipable, DogState _state, float _length, params AnimationEvent[] _events)
	{
		// The clip goes onto dogAnimation and the set into dogQueue under the same id. Its one
		// instance has weight 1.
		Clip(dogAnimation, _id, _length, _events);
		Set(_id, _skipable, _state, Instance(_id, 1));
	}

	// *********************************************************************************************
	//                                      P R E F A B S
	// *********************************************************************************************
	private static void BuildPrefabs()
	{
		// particle_crumbs is also looked up by name: the biscuit in FillItems names it in its
		// particle field, so the prefab name and that string must match.
		GameObject particleHearts = Particles("particle_hearts", 0f, true);
		GameObject particleCrumbs = Particles("particle_crumbs", 0f, true);
		particleSparkle = Particles("particle_sparkle", 0f, true);

		// The puppy prefab is made before gamelogic and is handed to game.prefabPuppy01 further
		// down.
		GameObject puppy = BuildDog();
		newsSystem = Prefab("NewsSystem");

		gamelogic = Prefab("gamelogic");
		gamelogic.AddComponent<AudioSource>();
		Items items = gamelogic.AddComponent<Items>();
		// Items are filled before Progress is built, and Progress keeps a reference to the same
		// Items component.
		FillItems(items);
		BuildProgress(gamelogic.AddComponent<Progress>(), items);

		Game game = gamelogic.AddComponent<Game>();
		game.season = season;
		game.seasonYear = 2013;
		// Easter content starts on the season year's Easter Sunday
		System.DateTime easter = Game.EasterSunday(game.seasonYear);
		// The Easter start is stored as a separate month and day, taken from the date computed for
		// game.seasonYear, which must therefore be set first.
		game.monthStartEaster = easter.Month;
		game.dayStartEaster = easter.Day;
		game.savegameName = "savegame.txt";
		game.buttonSound = Snd("button");
		game.minigameSwitchSound = Snd("minigame_switch");
		game.prefabPuppy01 = puppy;
		game.prefabsParticleEffect = new GameObject[] { particleHearts, particleCrumbs };
		// Each locale gets a 400x80 title texture named "title_" plus its language id.
		game.locales.Add(Locale("en"));
		game.locales.Add(Locale("de"));
		// The screenshot canvas is a child of gamelogic and starts inactive.
		game.screenshotCanvas = Node("ScreenshotCanvas", gamelogic, Vector3.zero);
		game.screenshotCanvas.SetActive(false);
		game.prefabMinigameSleep = BuildSleep();
		game.prefabMinigameStd = BuildStd();
		game.prefabMinigameStroke = BuildStroke();
		game.prefabMinigameWash = BuildWash();
		game.prefabMinigameDress = BuildDress();
		game.prefabMinigameDisco = BuildDisco();
		game.prefabMinigameTrampolin = BuildTrampolin();
		game.prefabMinigameGarden = BuildGardenMinigame();

		BuildInventory(gamelogic);

		gamelogic.AddComponent<TapRecognizer>();
		FlyingItemManager flyingItems = gamelogic.AddComponent<FlyingItemManager>();
		// itemLayer holds a mask, while the prefab's layer below holds the index: 1 << 9 = 512 is
		// the mask with only layer 9 set.
		flyingItems.itemLayer = 1 << ItemLayer;
		flyingItems.prefabItem = Prefab("flying_item");
		flyingItems.prefabItem.AddComponent<ItemSprite>();
		flyingItems.prefabItem.layer = ItemLayer;
		// The collider sits on the item layer, so casts filtered by the 512 mask can hit flying
		// items.
		flyingItems.prefabItem.AddComponent<SphereCollider>().radius = 0.25f;
		Node("flying_item_sprite", flyingItems.prefabItem, Vector3.zero).AddComponent<SpriteRenderer>();

		gamelogic.AddComponent<DekoManager>();
		gamelogic.AddComponent<DropZoneManager>();

		StrokeBar strokeBar = gamelogic.AddComponent<StrokeBar>();
		strokeBar.background = Tex("strokebar_background", 400, 80);
		strokeBar.bar = Tex("strokebar_bar", 300, 40);
		strokeBar.offsetBar = new Vector2(80, 20);
		// Slot 0 holds no texture; stroke, wet, scrub and dry fill slots 1 to 4.
		strokeBar.icons = new Texture2D[] { null, Tex("stroke_icon_stroke", 60, 60), Tex("stroke_icon_wet", 60, 60), Tex("stroke_icon_scrub", 60, 60), Tex("stroke_icon_dry", 60, 60) };
		strokeBar.offsetIcon = new Vector2(10, 10);

		gamelogic.AddComponent<ScreenOverlay>().texture = Tex("overlay_black", 16, 16);
		// The start picture is Width by Height, 1024x768.
		gamelogic.AddComponent<StartOverlay>().texture = Tex("start_picture", Width, Height);

		Map map = gamelogic.AddComponent<Map>();
		map.background = Tex("map_background", Width, Height);
		// With Map's grid of three buttons a row, three 240-wide buttons and two gaps of 40 span 3
		// * 240 + 2 * 40 = 800 units, inside the 1024-wide screen.
		map.styleButton = Style("map_button", 240, 140);
		map.buttonSpacing = 40;

		HUD hud = gamelogic.AddComponent<HUD>();
		hud.styleBtnMap = Style("btn_map", 100, 100);
		hud.offsetBtnMap = new Vector2(10, 10);
		hud.styleBtnDeco = Style("btn_deco", 100, 100);
		hud.offsetBtnDeco = new Vector2(10, 10);

		Help help = gamelogic.AddComponent<Help>();
		help.styleButton = Style("btn_help", 80, 80);
		help.offsetButton = new Vector2(10, 10);

		gamelogic.AddComponent<UserDecoManager>();

		SpecialGiftManager specialGift = gamelogic.AddComponent<SpecialGiftManager>();
		specialGift.dekoItems.Add(DekoItem("deco_xmas_tree", Season.christmas));
		specialGift.dekoItems.Add(DekoItem("deco_xmas_lights", Season.christmas));
		specialGift.dekoItems.Add(DekoItem("deco_easter_basket", Season.easter));

		// This loop comes last because the prefabs made inside FillItems, Costume and Particles
		// are also registered through Prefab.
		foreach (GameObject prefab in prefabs)
		{
			EngineHost.MakePrefab(prefab);
		}
	}

	private static LocaleInfo Locale(string _langID)
	{
		LocaleInfo locale = new LocaleInfo();
		locale.langID = _langID;
		locale.title = Tex("title_" + _langID, 400, 80);
		return locale;
	}

	private static DekoManager.DekoItem DekoItem(string _id, Season _season)
	{
		DekoManager.DekoItem item = new DekoManager.DekoItem();
		item.id = _id;
		item.sprite = Spr(_id);
		item.season = _season;
		return item;
	}

	private static void BuildProgress(Progress _progress, Items _items)
	{
		_progress.items = _items;
		_progress.xpForFirstGift = 10;
		// xpForFirstGift and xpForAdditionalGift are XP amounts for gifts.
		_progress.xpForAdditionalGift = 20;
		_progress.barFillTime = 1f;
		_progress.barClearTime = 0.5f;
		_progress.progressBG = Tex("progress_background", 300, 60);
		_progress.progressBar = Tex("progress_bar", 260, 20);
		// The background is centered on the 1024-wide screen: (1024 - 300) / 2 = 362. The bar
		// offset (20, 20) centers the 260x20 bar inside the 300x60 background, since (300 - 260) /
		// 2 = 20 and (60 - 20) / 2 = 20.
		_progress.offsetProgressBG = new Vector2(362, 10);
		_progress.offsetProgressBar = new Vector2(20, 20);
		_progress.texNeedFood = Tex("need_food", 64, 64);
		_progress.texNeedClean = Tex("need_clean", 64, 64);
		_progress.texNeedFun = Tex("need_fun", 64, 64);
		_progress.texNeedLove = Tex("need_love", 64, 64);
		_progress.texFood = Tex("need_food_ok", 64, 64);
		_progress.texClean = Tex("need_clean_ok", 64, 64);
		_progress.texFun = Tex("need_fun_ok", 64, 64);
		_progress.texLove = Tex("need_love_ok", 64, 64);
		_progress.styleStar = Style("xp_star", 80, 40);
		_progress.timeFlyingXP = 1f;
		_progress.offsetFlyingXP = -20f;
		_progress.wayFlyingXP = 80f;
		// A style with no background: a sized box for centered counter text.
		_progress.styleGiftCounter = Style(null, 40, 40);
		_progress.offsetGiftCounter = new Vector2(250, 10);
		_progress.styleProgressCounter = Style(null, 80, 40);
		_progress.offsetProgressCounter = new Vector2(100, 10);
		// Four bell textures, indexed 0 to 3.
		_progress.textureBell = new Texture2D[] { Tex("bell_0", 64, 64), Tex("bell_1", 64, 64), Tex("bell_2", 64, 64), Tex("bell_3", 64, 64) };
		_progress.styleBell = Style(null, 64, 64);
		_progress.soundBell = Snd("bell");
		_progress.soundXP = Snd("xp");
		_progress.soundNeed = Snd("need");
		_progress.bellStateTime = 0.25f;
		_progress.maxSizeFactor = 1.5f;
	}

	private static void BuildInventory(GameObject _gamelogic)
	{
		_gamelogic.AddComponent<DragRecognizer>();
		Inventory inventory = _gamelogic.AddComponent<Inventory>();
		// Five entries are shown, and the list scrolls by one entry.
		inventory.numEntries = 5;
		inventory.scrollStep = 1;
		inventory.background = Tex("inventory_background", 700, 120);
		inventory.backgroundDeco = Tex("inventory_background_deco", 700, 120);
		inventory.offsetTab = new Vector2(100, -40);
		inventory.itemOffset = new Vector2(50, 10);
		inventory.itemSpacing = 20;
		inventory.itemStyle = Style(null, 100, 100);
		inventory.styleBtnPrev = Style("btn_prev", 60, 100);
		inventory.styleBtnNext = Style("btn_next", 60, 100);
		inventory.offsetButtons = new Vector2(10, 10);
		inventory.soundDrag = Snd("drag");
		inventory.soundDrop = Snd("drop");
		inventory.tabs = new Texture2D[] { Tex("tab_main", 500, 40), Tex("tab_wash", 500, 40), Tex("tab_photo", 500, 40), Tex("tab_disco", 500, 40), Tex("tab_garden", 500, 40) };
		inventory.collectTimeMax = 1.5f;
		inventory.itemHighlightFactor = 1.5f;
		inventory.itemHighlightDuration = 0.5f;
	}

	// *********************************************************************************************
	//                                       I T E M S
	// *********************************************************************************************
	private static T Item<T>(T _item, string _id, bool _consumable, bool _defaultItem, Season _season = Season.undef) where T : InteractionItem
	{
		// The sprite takes the item's id as its name. All four animation names start as empty
		// strings rather than null, and callers override only the ones they need, such as dropAni.
		_item.id = _id;
		_item.sprite = Spr(_id);
		_item.consumable = _consumable;
		_item.defaultItem = _defaultItem;
		_item.season = _season;
		_item.dragAni = string.Empty;
		_item.dragLoopAni = string.Empty;
		_item.dropAni = string.Empty;
		_item.cancelAni = string.Empty;
		return _item;
	}

	private static void FillItems(Items _items)
	{
		ItemFood biscuit = Item(new ItemFood(), "food_biscuit", true, false);
		biscuit.xpBonus = 3;
		biscuit.dropAni = "eat";
		// Must equal the name of a particle prefab made in BuildPrefabs.
		biscuit.particle = "particle_crumbs";
		biscuit.particleParent = DogBone.mouth;
		_items.itemsFood.Add(biscuit);

		ItemFood sausage = Item(new ItemFood(), "food_sausage", true, false);
		sausage.xpBonus = 5;
		sausage.dropAni = "eat";
		sausage.diggable = true;
		_items.itemsFood.Add(sausage);

		ItemFood cookie = Item(new ItemFood(), "food_xmas_cookie", true, false, Season.christmas);
		cookie.xpBonus = 5;
		cookie.dropAni = "eat";
		_items.itemsFood.Add(cookie);

		ItemFood egg = Item(new ItemFood(), "food_easter_egg", true, false, Season.easter);
		egg.xpBonus = 5;
		egg.dropAni = "eat";
		egg.giftable = false;
		egg.gardenEasterGift = true;
		_items.itemsFood.Add(egg);

		ItemToy bone = Item(new ItemToy(), "toy_bone", true, false);
		bone.xpBonus = 4;
		bone.dropAni = "play_bone";
		// Made through Prefab, so it is registered by the MakePrefab loop, which runs after
		// FillItems.
		bone.toyObject = Prefab("toy_bone_object");
		bone.parentBone = DogBone.mouth;
		bone.visibilityDelay = true;
		_items.itemsToy.Add(bone);

		ItemToy ball = Item(new ItemToy(), "toy_ball", false, false);
		ball.xpBonus = 3;
		ball.dropAni = "play_ball";
		ball.toyObject = Prefab("toy_ball_object");
		ball.diggable = true;
		_items.itemsToy.Add(ball);

		_items.itemsWash.Add(Wash("wash_shower", WashItemType.shower, true));
		_items.itemsWash.Add(Wash("wash_shampoo", WashItemType.shampoo, true));
		_items.itemsWash.Add(Wash("wash_sponge", WashItemType.sponge, true));
		_items.itemsWash.Add(Wash("wash_towel", WashItemType.towel, true));
		// The indices follow the Add order above: 0 shower, 1 shampoo, 2 sponge, 3 towel.
		// Reordering those Adds would move these overrides onto other items.
		_items.itemsWash[0].giftable = false;
		_items.itemsWash[1].consumable = true;
		_items.itemsWash[1].defaultItem = false;
		// The shampoo alone gets a looping foam system, emitting at 20.
		_items.itemsWash[1].particlePrefab = Particles("particle_foam", 20f, false);
		_items.itemsWash[2].giftable = false;
		_items.itemsWash[3].giftable = false;

		_items.itemsCostume.Add(Costume("costume_hat", DogBone.costume_hat, Season.undef));
		_items.itemsCostume.Add(Costume("costume_shoes", DogBone.costume_shoes, Season.undef));
		_items.itemsCostume.Add(Costume("costume_xmas_hat", DogBone.costume_hat, Season.christmas));
		// Indices follow the Add order: 0 hat and 1 shoes become default items, and 2 (the
		// Christmas hat) becomes diggable.
		_items.itemsCostume[0].defaultItem = true;
		_items.itemsCostume[1].defaultItem = true;
		_items.itemsCostume[2].diggable = true;

		// song_1 is a default item and song_2 is not; each song name equals its item id.
		ItemDisco song1 = Item(new ItemDisco(), "song_1", false, true);
		song1.songName = "song_1";
		_items.itemsDisco.Add(song1);
		ItemDisco song2 = Item(new ItemDisco(), "song_2", false, false);
		song2.songName = "song_2";
		_items.itemsDisco.Add(song2);

		ItemGarden bag = Item(new ItemGarden(), "garden_bag", false, true);
		bag.type = GardenItemType.shitbag;
		bag.giftable = false;
		_items.itemsGarden.Add(bag);

		// The sofas and lamps are flagged for the start room, the mats for the bath room.
		_items.itemsUserDeco.Add(UserDeco("sofa_std", true, false));
		_items.itemsUserDeco.Add(UserDeco("sofa_red", true, false));
		_items.itemsUserDeco.Add(UserDeco("sofa_blue", true, false));
		_items.itemsUserDeco.Add(UserDeco("lamp_std", true, false));
		_items.itemsUserDeco.Add(UserDeco("lamp_green", true, false));
		_items.itemsUserDeco.Add(UserDeco("mat_std", false, true));
		_items.itemsUserDeco.Add(UserDeco("mat_pink", false, true));
	}

	private static ItemWash Wash(string _id, WashItemType _type, bool _defaultItem)
	{
		ItemWash item = Item(new ItemWash(), _id, false, _defaultItem);
		item.type = _type;
		item.xpBonus = 2;
		// Every wash item gets XP bonus 2 and a sound named after its id plus "_sound".
		item.sound = Snd(_id + "_sound");
		return item;
	}

	private static ItemCostume Costume(string _id, DogBone _bone, Season _season)
	{
		ItemCostume item = Item(new ItemCostume(), _id, false, false, _season);
		item.bone = _bone;
		// Each costume gets its own registered prefab named id + "_object", with a child "_mesh"
		// node that carries the MeshRenderer.
		item.prefab = Prefab(_id + "_object");
		Node(_id + "_mesh", item.prefab, Vector3.zero).AddComponent<MeshRenderer>();
		return item;
	}

	private static ItemUserDeco UserDeco(string _id, bool _roomStart, bool _roomBath)
	{
		ItemUserDeco item = Item(new ItemUserDeco(), _id, false, false);
		item.roomStart = _roomStart;
		item.roomBath = _roomBath;
		return item;
	}
}
