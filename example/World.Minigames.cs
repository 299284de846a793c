/*
 * Builds the dog prefab and the minigame prefabs in code, setting on each component the values an
 * inspector would hold. BuildDog creates the dog with its bone nodes, click collider, camera
 * targets and shadow, stores its Animation and AnimationQueue in the shared dogAnimation and
 * dogQueue fields, and only then calls BuildDogAnimations, whose clips are added to dogAnimation.
 * Each minigame builder goes through Minigame<T>, which makes the prefab, adds the component and
 * fills the common fields before the builder sets its own. Many values are names that must match
 * objects built elsewhere: dog and camera positions match nodes from the scene builders, and
 * animation names match the clips and sets registered in BuildDogAnimations.
 */
using UnityEngine;

/// <summary>
/// The dog and the minigame prefabs with their inspector values.
/// </summary>
public static partial class World
{
	// *********************************************************************************************
	//                                         D O G
	// *********************************************************************************************
	private static readonly string[][] boneNames = new string[][]
	{
		new string[] { "bone_root" },											// root
		new string[] { "bone_brest" },											// brest
		new string[] { "bone_leg_fl", "bone_leg_fr", "bone_leg_bl", "bone_leg_br" },	// legs
		new string[] { "bone_foot_fl", "bone_foot_fr", "bone_foot_bl", "bone_foot_br" },	// feet
		new string[] { "bone_head" },											// head
		new string[] { "bone_nose" },											// nose
		new string[] { "bone_ear_l", "bone_ear_r" },							// ears
		new string[] { "bone_eye_l", "bone_eye_r" },							// eyes
		new string[] { "bone_mouth" },											// mouth
		new string[] { "bone_tongue" },											// tongue
		new string[] { "bone_tail" },											// tail
		new string[] { "bone_neck" },											// neck
		new string[] { "bone_foot_fl", "bone_foot_fr", "bone_foot_bl", "bone_foot_br" },	// costume_shoes
		new string[] { "bone_eyes" },											// costume_glasses
		new string[] { "bone_hat" },											// costume_hat
		new string[] { "bone_mouth" },											// costume_beard
		new string[] { "bone_neck" },											// costume_neck
		new string[] { "bone_mouth" },											// costume_mouth
		new string[] { "bone_brest" },											// costume_brest
		new string[] { "bone_back" },											// back
		new string[] { "bone_nose" },											// costume_nose
	};

	private static GameObject BuildDog()
	{
		GameObject dog = Prefab("puppy01");
		dogAnimation = dog.AddComponent<Animation>();
		dog.AddComponent<AudioSource>();
		dogQueue = dog.AddComponent<AnimationQueue>();
		Dog dogScript = dog.AddComponent<Dog>();

		// the skinned mesh and its bones
		GameObject root = Node("root", dog, Vector3.zero);
		root.AddComponent<SkinnedMeshRenderer>();
		// Bone positions are local to root: +z is the front (head at z 0.4, tail at -0.5), and the
		// _l and _fl/_bl bones sit at positive x.
		Bone(root, "bone_root", 0, 0.3f, 0);
		Bone(root, "bone_brest", 0, 0.35f, 0.3f);
		Bone(root, "bone_leg_fl", 0.15f, 0.15f, 0.3f);
		Bone(root, "bone_leg_fr", -0.15f, 0.15f, 0.3f);
		Bone(root, "bone_leg_bl", 0.15f, 0.15f, -0.3f);
		Bone(root, "bone_leg_br", -0.15f, 0.15f, -0.3f);
		Bone(root, "bone_foot_fl", 0.15f, 0, 0.3f);
		Bone(root, "bone_foot_fr", -0.15f, 0, 0.3f);
		Bone(root, "bone_foot_bl", 0.15f, 0, -0.3f);
		Bone(root, "bone_foot_br", -0.15f, 0, -0.3f);
		Bone(root, "bone_head", 0, 0.6f, 0.4f);
		Bone(root, "bone_hat", 0, 0.75f, 0.4f);
		Bone(root, "bone_eyes", 0, 0.65f, 0.5f);
		Bone(root, "bone_nose", 0, 0.55f, 0.6f);
		Bone(root, "bone_ear_l", 0.1f, 0.75f, 0.4f);
		Bone(root, "bone_ear_r", -0.1f, 0.75f, 0.4f);
		Bone(root, "bone_eye_l", 0.07f, 0.65f, 0.5f);
		Bone(root, "bone_eye_r", -0.07f, 0.65f, 0.5f);
		Bone(root, "bone_mouth", 0, 0.5f, 0.55f);
		Bone(root, "bone_tongue", 0, 0.48f, 0.55f);
		Bone(root, "bone_tail", 0, 0.45f, -0.5f);
		Bone(root, "bone_neck", 0, 0.5f, 0.3f);
		Bone(root, "bone_back", 0, 0.5f, -0.1f);

		// One BoneInfo per row of boneNames, its id the row index cast to DogBone, so the rows
		// must stay in that enum's order: row 2 holds the four leg bones, and row 12,
		// costume_shoes, reuses the four foot bones. Every name in the table is created by a Bone
		// call above.
		dogScript.boneInfos = new BoneInfo[boneNames.Length];
		for (int i = 0; i < boneNames.Length; i++)
		{
			dogScript.boneInfos[i] = new BoneInfo();
			dogScript.boneInfos[i].id = (DogBone)i;
			dogScript.boneInfos[i].boneNames = boneNames[i];
		}

		// clicks on the collider reach its parent, the dog
		GameObject collider = Node("dog_collider", dog, Vector3.zero);
		// The box is 0.7 wide, reaches from the ground to 0.7 high around its centre at 0.35, and
		// is 1.1 long, so it spans z from -0.55 to 0.55 around the dog.
		collider.layer = ClickLayer;
		BoxCollider box = collider.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.35f, 0);
		box.size = new Vector3(0.7f, 0.7f, 1.1f);

		// the garden's camera behind the dog; MinigameGarden takes cam_root off the dog so that it
		// follows the dog's position and not its turn
		GardenCam("garden_cam", Node("cam_root", dog, Vector3.zero));

		// cameras of the garden's actions
		Looking(Node("dog_cam1", dog, new Vector3(1.2f, 1f, 1.8f)), new Vector3(0, 0.4f, 0)).AddComponent<CameraTarget>();
		// The two action cameras sit on opposite sides, one front-left and one back-right, both
		// looking at a point 0.4 above the dog's origin.
		Looking(Node("dog_cam2", dog, new Vector3(-1.8f, 1f, -1.2f)), new Vector3(0, 0.4f, 0)).AddComponent<CameraTarget>();

		GameObject shadow = Node("shadow", dog, Vector3.zero);
		shadow.AddComponent<ShadowMover>();
		Node("projector", shadow, new Vector3(0, 2f, 0)).AddComponent<Projector>();

		// Must come after dogAnimation is assigned above, since every Clip call below adds to it.
		BuildDogAnimations();
		return dog;
	}

	private static void Bone(GameObject _root, string _name, float _x, float _y, float _z)
	{
		Node(_name, _root, new Vector3(_x, _y, _z));
	}

	// The sets AnimationQueue plays, one clip each unless said, with the events the game waits for.
	private static void BuildDogAnimations()
	{
		Clip(dogAnimation, "idle_a", 2f);
		Clip(dogAnimation, "idle_b", 2f);
		Set("idle", true, DogState.idle, Instance("idle_a", 3), Instance("idle_b", 1));

		// Keep each event time inside its clip's length, as 0.2 s in the 1 s bark or 1.9 s in the
		// 2 s play_bone.
		Anim("bark", false, DogState.busy, 1f, Ev(0.2f, "OnPlaySound", string.Empty, Snd("bark")));
		Anim("get_gift", false, DogState.busy, 2f, Ev(1f, "OnGetGift"));
		Anim("sleep_loop", true, DogState.idle, 3f);
		Anim("sleep_in", false, DogState.busy, 1.5f, Ev(1.4f, "OnSleepIn"));
		Anim("sleep_out", false, DogState.busy, 1.5f, Ev(1.2f, "OnWakeUp"));
		Anim("pose", false, DogState.busy, 1.5f, Ev(1f, "OnPosing"));

		// These three names are the ones BuildStd hands MinigameStd as stdDragAni, stdDragLoopAni
		// and stdCancelAni; the two drag sets put the dog in waitingForItem.
		Anim("item_drag", true, DogState.waitingForItem, 0.5f);
		Anim("item_drag_loop", true, DogState.waitingForItem, 1f);
		Anim("item_cancel", false, DogState.busy, 0.8f);
		Anim("eat", false, DogState.busy, 1.5f, Ev(1.4f, "OnActionComplete"));
		Anim("play_bone", false, DogState.busy, 2f, Ev(0.3f, "OnActionStart"), Ev(1.9f, "OnActionComplete"));
		Anim("play_ball", false, DogState.busy, 2f, Ev(0.3f, "OnActionStart"), Ev(1.9f, "OnActionComplete"));
		foreach (string swipe in new string[] { "swipe_up", "swipe_down", "swipe_left", "swipe_right", "swipe_tap" })
		{
			// All five swipe sets share one timing, hearts at 0.5 s and OnActionComplete at 1.4 s
			// of 1.5 s; their names are the animNames BuildStd gives its SwipeActions.
			Anim(swipe, false, DogState.busy, 1.5f, Ev(0.5f, "StartParticleEffect", "particle_hearts"), Ev(1.4f, "OnActionComplete"));
		}

		Anim("stroke_1", true, DogState.busy, 1f);
		Anim("stroke_2", true, DogState.busy, 1f);
		Anim("stroke_3", true, DogState.busy, 1f);
		// The wash loops are the wetAnimation, scrubAnimation and dryAnimation that BuildWash
		// names.
		Anim("wash_wet", true, DogState.busy, 1f);
		Anim("wash_scrub", true, DogState.busy, 1f);
		Anim("wash_dry", true, DogState.busy, 1f);

		Anim("dance_idle", true, DogState.idle, 1f);
		for (int i = 1; i <= 4; i++)
		{
			// Numbered from 1: dance_move_1 to dance_move_4 are the animations BuildDisco gives
			// symbols 0 to 3.
			Anim("dance_move_" + i, false, DogState.busy, 2f, Ev(1.9f, "OnDanceFinished"));
		}

		// The turning clips exist only under their "edit_" names, which AnimationQueue falls back to.
		Anim("trampolin_up", true, DogState.idle, 1f);
		Anim("trampolin_down", true, DogState.idle, 1f);
		// The up-to-down turn is a 0.1 s clip and the down-to-up turn a 0.5 s one; only the
		// up-to-down set is passed true.
		Clip(dogAnimation, "edit_trampolin_idle_UpToDown", 0.1f);
		Set("trampolin_up2down", true, DogState.idle, Instance("trampolin_idle_UpToDown", 1));
		Clip(dogAnimation, "edit_trampolin_idle_DownToUp", 0.5f);
		Set("trampolin_down2up", false, DogState.idle, Instance("trampolin_idle_DownToUp", 1));
		for (int i = 1; i <= 4; i++)
		{
			Anim("trampolin_" + i, false, DogState.busy, 1f);
		}

		// The sniff, walk and run loops here are the animations named by the garden's move ranges.
		foreach (string loop in new string[] { "garden_idle", "garden_idle_smell", "garden_sniff", "garden_walk", "garden_run" })
		{
			Anim(loop, true, DogState.idle, 1f);
		}
		Anim("garden_dig", false, DogState.busy, 2f, Ev(1.9f, "OnActionComplete"));
		Anim("garden_shit", false, DogState.busy, 2f, Ev(1.9f, "OnActionComplete"));
		Anim("garden_getdirty", false, DogState.busy, 2f, Ev(1.9f, "OnActionComplete"));
		Anim("dance_02", false, DogState.busy, 2f, Ev(1.9f, "OnDanceFinished"));
	}

	// *********************************************************************************************
	//                                    M I N I G A M E S
	// *********************************************************************************************
	private static T Minigame<T>(string _name, Minigames _id, int _scene, string _dogPosition, string _cameraPosition, string _idleAnimation, Inventory.ItemTab _itemTab, bool _showInventory) where T : IMinigame
	{
		// Each minigame prefab gets an AudioSource, a 600x400 help texture named help_ plus the
		// prefab name, and the shared wrong_item sound; callers can overwrite any of these
		// afterwards, as BuildSleep does with helpTexture.
		GameObject go = Prefab(_name);
		go.AddComponent<AudioSource>();
		T minigame = go.AddComponent<T>();
		minigame.id = _id;
		minigame.scene = _scene;
		// Both are node names: dogpos_std, campos_sleep and the like come from the room builders,
		// and garden_cam is the target BuildDog puts on the dog.
		minigame.dogPosition = _dogPosition;
		minigame.cameraPosition = _cameraPosition;
		minigame.idleAnimation = _idleAnimation;
		minigame.helpTexture = Tex("help_" + _name, 600, 400);
		minigame.defaultItemTab = _itemTab;
		minigame.defaultShowInventory = _showInventory;
		minigame.wrongItemSound = Snd("wrong_item");
		return minigame;
	}

	private static GameObject BuildSleep()
	{
		// Unlike the other builders here, this one clears the help texture set by Minigame<T>, and
		// it names MinigameStd as the minigame to leave to.
		MinigameSleep sleep = Minigame<MinigameSleep>("minigame_sleep", Minigames.MinigameSleep, 0, "dogpos_std", "campos_sleep", "sleep_loop", Inventory.ItemTab.main, false);
		sleep.gameObject.AddComponent<TapRecognizer>();
		sleep.helpTexture = null;
		sleep.sleepParticlePrefab = Particles("particle_sleep", 3f, false);
		sleep.logo = Tex("logo", 500, 200);
		sleep.offsetLogo = new Vector2(262, 60);
		sleep.offsetTitle = new Vector2(50, 210);
		sleep.sizeTitle = 1f;
		sleep.leaveTo = Minigames.MinigameStd;
		sleep.errorSound = Snd("error");
		return sleep.gameObject;
	}

	private static GameObject BuildStd()
	{
		MinigameStd std = Minigame<MinigameStd>("minigame_std", Minigames.MinigameStd, 0, "dogpos_std", "campos_std", "idle", Inventory.ItemTab.main, true);
		std.gameObject.AddComponent<TapRecognizer>();
		std.gameObject.AddComponent<DragRecognizer>();
		std.gameObject.AddComponent<SwipeRecognizer>();
		std.prefabGift = Prefab("gift_box");
		Node("gift_box_mesh", std.prefabGift, Vector3.zero).AddComponent<MeshRenderer>();
		std.stdDragAni = "item_drag";
		std.stdDragLoopAni = "item_drag_loop";
		std.stdCancelAni = "item_cancel";
		std.dragToStrokeTime = 1f;
		std.barkOnIdleTime = 30f;
		std.idFirstDeco = "sofa_red";
		std.spriteFirstDeco = Spr("sofa_red");
		// The four directions each give 2 XP and a tap 1; the animation names match the swipe sets
		// in BuildDogAnimations.
		std.swipeUp = Swipe("swipe_up", 2);
		std.swipeDown = Swipe("swipe_down", 2);
		std.swipeLeft = Swipe("swipe_left", 2);
		std.swipeRight = Swipe("swipe_right", 2);
		std.swipeTap = Swipe("swipe_tap", 1);
		std.soundGifts = Snd("gifts");
		return std.gameObject;
	}

	private static SwipeAction Swipe(string _animName, int _xpBonus)
	{
		SwipeAction action = new SwipeAction();
		action.animName = _animName;
		action.xpBonus = _xpBonus;
		return action;
	}

	private static GameObject BuildStroke()
	{
		MinigameStroke stroke = Minigame<MinigameStroke>("minigame_stroke", Minigames.MinigameStroke, 0, "dogpos_std", "campos_stroke", "idle", Inventory.ItemTab.main, false);
		stroke.gameObject.AddComponent<DragRecognizer>();
		// These match the campos_stroke2 and campos_stroke3 nodes, placed at x 0.7 and -0.7 on
		// either side of the dog.
		stroke.cameraPosition2 = "campos_stroke2";
		stroke.cameraPosition3 = "campos_stroke3";
		stroke.strokeParticlePrefab = Particles("particle_stroke", 10f, false);
		// Three stages of rising length and reward: 1 s with stroke_1 for 2 XP, 1.5 s with
		// stroke_2 for 3, 2 s with stroke_3 for 5.
		stroke.strokeStages = new StrokeStage[] { Stage(1f, "stroke_1", 2), Stage(1.5f, "stroke_2", 3), Stage(2f, "stroke_3", 5) };
		stroke.noStrokeDelay = 1f;
		stroke.noStrokeFactor = 1f;
		stroke.timeToRestroke = 0.3f;
		return stroke.gameObject;
	}

	private static StrokeStage Stage(float _duration, string _animationLoop, int _xpBonus)
	{
		StrokeStage stage = new StrokeStage();
		stage.duration = _duration;
		stage.animationLoop = _animationLoop;
		stage.xpBonus = _xpBonus;
		return stage;
	}

	private static GameObject BuildWash()
	{
		// The only minigame using the wash item tab and the dogpos_wash and campos_wash nodes of
		// the bath room.
		MinigameWash wash = Minigame<MinigameWash>("minigame_wash", Minigames.MinigameWash, 0, "dogpos_wash", "campos_wash", "idle", Inventory.ItemTab.wash, true);
		wash.gameObject.AddComponent<DragRecognizer>();
		wash.wetParticlePrefab = Particles("particle_wet", 20f, false);
		wash.scrubParticlePrefab = Particles("particle_scrub", 20f, false);
		wash.dryParticlePrefab = Particles("particle_dry", 20f, false);
		wash.wetDuration = 1.5f;
		wash.scrubDuration = 1.5f;
		wash.dryDuration = 1.5f;
		wash.wetAnimation = "wash_wet";
		wash.scrubAnimation = "wash_scrub";
		wash.dryAnimation = "wash_dry";
		wash.noWashDelay = 1f;
		wash.noWashFactor = 1f;
		return wash.gameObject;
	}

	private static GameObject BuildDress()
	{
		MinigameDress dress = Minigame<MinigameDress>("minigame_dress", Minigames.MinigameDress, 0, "dogpos_dress", "campos_dress", "idle", Inventory.ItemTab.photo, true);
		dress.gameObject.AddComponent<Flashlight>().texture = Tex("flash_white", 16, 16);
		dress.styleBtnPhoto = Style("btn_photo", 120, 120);
		dress.offsetBtnPhoto = new Vector2(20, 0);
		dress.styleBtnNaked = Style("btn_naked", 120, 120);
		dress.offsetBtnNaked = new Vector2(20, 0);
		dress.btnNakedInactive = Tex("btn_naked_inactive", 120, 120);
		dress.photoCam = "campos_photo";
		// A photo of the dog in costume gives 4 XP, double the 2 of a plain photo.
		dress.xpPerPhoto = 2;
		dress.xpPerPhotoDressed = 4;
		return dress.gameObject;
	}

	private static GameObject BuildDisco()
	{
		MinigameDisco disco = Minigame<MinigameDisco>("minigame_disco", Minigames.MinigameDisco, 0, "dogpos_disco", "campos_disco", "dance_idle", Inventory.ItemTab.disco, true);
		disco.gameObject.AddComponent<FingerDownDetector>();
		disco.bgProgressBar = Tex("disco_bar_background", 80, 300);
		disco.offsetProgressBar = new Vector2(20, 10);
		disco.offsetProgressSymbolTop = new Vector2(20, 10);
		disco.offsetProgressSymbolBottom = new Vector2(20, 250);
		// a lane: symbols fall from its top to the click rect offsetSymbolTarget below
		disco.texClickzone = Tex("disco_clickzone", 100, 600);
		// 480 plus the 120-pixel click rect equals the clickzone texture's 600-pixel height.
		disco.offsetSymbolTarget = 480;
		disco.sizeClickRect = 120;
		disco.fadeSpeedOnMove = 2f;
		disco.burstTime = 0.5f;
		disco.burstFactorPerfect = 2f;
		disco.burstFactorGood = 1.5f;
		disco.burstFactorBad = 1f;
		disco.xpPerfectMove = 6;
		disco.xpGoodMove = 4;
		disco.xpMove = 2;
		disco.danceCam = "campos_dance";
		disco.maxSizeFactor = 1.5f;
		disco.symbols = new DiscoSymbol[4];
		for (int i = 0; i < 4; i++)
		{
			disco.symbols[i] = new DiscoSymbol();
			disco.symbols[i].texIcon = Tex("disco_icon_" + i, 64, 64);
			disco.symbols[i].texBar = Tex("disco_bar_" + i, 40, 280);
			disco.symbols[i].texBarIcon = Tex("disco_bar_icon_" + i, 40, 40);
			// i + 1 because the dance clips are numbered from 1 while symbol slots start at 0.
			disco.symbols[i].animation = "dance_move_" + (i + 1);
		}
		// Both songs use all four symbols, listed in the same order, 0 to 3.
		disco.songs = new DiscoSong[] { Song("song_1", 20f), Song("song_2", 15f) };
		return disco.gameObject;
	}

	private static DiscoSong Song(string _id, float _length)
	{
		DiscoSong song = new DiscoSong();
		song.id = _id;
		song.music = Snd(_id + "_music", _length);
		song.symbols = new int[] { 0, 1, 2, 3 };
		song.beatTime = 1f;
		song.beatOffset = 0f;
		// lastSymbol is 18 for the 20 s song_1 and 13 for the 15 s song_2, each 2 s (the
		// symbolMoveTime) short of the length.
		song.lastSymbol = _length - 2f;
		song.symbolMoveTime = 2f;
		song.progressLossPerSecond = 5f;
		// Three timing windows, from tightest to widest, each paired with the progress below:
		// within 0.1 gives 40, within 0.2 gives 30, within 0.35 gives 20.
		song.precessionPerfect = 0.1f;
		song.precessionGood = 0.2f;
		song.precessionNormal = 0.35f;
		song.progressPerPerfectHit = 40f;
		song.progressPerGoodHit = 30f;
		song.progressPerHit = 20f;
		return song;
	}

	private static GameObject BuildTrampolin()
	{
		MinigameTrampolin trampolin = Minigame<MinigameTrampolin>("minigame_trampolin", Minigames.MinigameTrampolin, 0, "dogpos_tramp", "campos_tramp", "trampolin_up", Inventory.ItemTab.trampoline, false);
		trampolin.gameObject.AddComponent<FingerDownDetector>();
		trampolin.gameObject.AddComponent<SwipeRecognizer>();
		string[] directions = new string[] { "up", "right", "down", "left" };
		for (int i = 0; i < 4; i++)
		{
			// Slot i follows the directions array, up, right, down, left, so slot 1 holds the
			// textures for the right gesture.
			trampolin.texGestures[i] = Tex("gesture_" + directions[i], 128, 128);
			trampolin.texGesturesComplete[i] = Tex("gesture_done_" + directions[i], 128, 128);
			trampolin.texGesturesWrong[i] = Tex("gesture_wrong_" + directions[i], 128, 128);
		}
		// Four jump levels, heights 0.2 to 0.8, with the camera rising half as much at each level
		// and the same speed of pi for all.
		trampolin.jumpHeight = new float[] { 0.2f, 0.4f, 0.6f, 0.8f };
		trampolin.camJumpHeight = new float[] { 0.1f, 0.2f, 0.3f, 0.4f };
		trampolin.jumpSpeed = new float[] { Mathf.PI, Mathf.PI, Mathf.PI, Mathf.PI };
		trampolin.symbolMargin = 16;
		trampolin.xp = 3;
		// These match campos_tramp2 to campos_tramp4, built by a loop in the trampoline room with
		// each one higher and farther back.
		trampolin.cameraPosition2 = "campos_tramp2";
		trampolin.cameraPosition3 = "campos_tramp3";
		trampolin.cameraPosition4 = "campos_tramp4";
		trampolin.texHelp = Tex("tramp_help", 400, 200);
		trampolin.texBar = Tex("tramp_bar", 40, 200);
		trampolin.texBarBg = Tex("tramp_bar_background", 80, 240);
		trampolin.offsetBar = new Vector2(20, 20);
		trampolin.texSymbol = Tex("tramp_symbol", 40, 40);
		trampolin.texSymbolOff = Tex("tramp_symbol_off", 40, 40);
		trampolin.offsetSymbolTop = new Vector2(20, -50);
		trampolin.offsetSymbolBottom = new Vector2(20, 190);
		trampolin.sndJumpGood = Snd("jump_good");
		trampolin.sndJumpBad = Snd("jump_bad");
		trampolin.sndGestureGood = Snd("gesture_good");
		trampolin.sndGestureBad = Snd("gesture_bad");
		trampolin.sndTrampolin = Snd("trampolin");
		return trampolin.gameObject;
	}

	private static GameObject BuildGardenMinigame()
	{
		// The only minigame with scene 1; its camera position garden_cam is the node BuildDog
		// hangs on the dog.
		MinigameGarden garden = Minigame<MinigameGarden>("minigame_garden", Minigames.MinigameGarden, 1, "dogpos_garden", "garden_cam", "garden_idle", Inventory.ItemTab.garden, false);
		GameObject go = garden.gameObject;
		// turned as the dog stands, so that the camera is behind the dog
		go.transform.rotation = Quaternion.Euler(0, 180, 0);
		go.AddComponent<FingerDownDetector>();
		go.AddComponent<FingerUpDetector>();
		go.AddComponent<DragRecognizer>();
		// the view the garden opens with, the same as garden_cam's, until Start moves the camera there
		garden.camPosition = GardenCam("garden_cam_enter", go);
		garden.atmoSound = Snd("garden_atmo", 30f);
		// Ranges rise by distance: up to 2 the dog sniffs at 0.6, up to 6 it walks at 1.2, and the
		// 1000 bound makes run at 2 cover everything farther.
		garden.moveRanges = new MoveRange[] { Range(2f, 0.6f, "garden_sniff"), Range(6f, 1.2f, "garden_walk"), Range(1000f, 2f, "garden_run") };
		garden.targetRange = 0.3f;
		garden.dogTurnSpeed = 180f;
		garden.dogAcceleration = 2f;
		garden.soundTarget = Snd("garden_target");
		garden.soundItem = Snd("garden_item");
		garden.idleSound = Snd("garden_idle");
		garden.minTargetDistance = 3f;
		garden.maxDistanceToShow = 10f;
		garden.texBar = Tex("garden_bar", 40, 200);
		garden.texBarBg = Tex("garden_bar_background", 80, 240);
		garden.texSymbol = Tex("garden_symbol", 40, 40);
		garden.texHint = Tex("garden_hint", 300, 150);
		garden.offsetBar = new Vector2(20, 20);
		garden.offsetIcon = new Vector2(20, -20);
		garden.prefabEasterGift = Prefab("easter_gift");
		Node("easter_gift_mesh", garden.prefabEasterGift, Vector3.zero).AddComponent<MeshRenderer>();
		// Both dig prefabs pass the same item point, excavation_01; the dropping passes none.
		garden.prefabShit = GardenObjectPrefab("dropping", GardenObjectType.shit, null);
		garden.prefabDig = GardenObjectPrefab("dig_hole", GardenObjectType.dig, "excavation_01");
		garden.prefabDigWinter = GardenObjectPrefab("dig_hole_winter", GardenObjectType.dig, "excavation_01");
		return go;
	}

	// A garden camera target behind and above its parent, which stands as the dog does, looking down on it.
	private static GameObject GardenCam(string _name, GameObject _parent)
	{
		// The target sits 2.5 up and 4 back on the parent's local z, pitched 20 degrees down; with
		// the parent turned 180 degrees as the dog stands, that back side is behind the dog.
		GameObject cam = Node(_name, _parent, new Vector3(0, 2.5f, -4f));
		cam.transform.localRotation = Quaternion.Euler(20, 0, 0);
		cam.AddComponent<CameraTarget>();
		return cam;
	}

	private static MoveRange Range(float _range, float _speed, string _animation)
	{
		MoveRange range = new MoveRange();
		range.range = _range;
		range.speed = _speed;
		range.animation = _animation;
		// The sound is named after the animation, for example garden_sniff_sound for garden_sniff.
		range.sound = Snd(_animation + "_sound");
		return range;
	}

	// A garden object with its mesh, a collider on the click layer and, for a dig hole, the point
	// where the dug-up item appears.
	private static GameObject GardenObjectPrefab(string _name, GardenObjectType _type, string _itemPoint)
	{
		GameObject go = Prefab(_name);
		GardenObject gardenObject = go.AddComponent<GardenObject>();
		gardenObject.type = _type;
		// A garden object takes 0.5 s to appear, stays 3 s and fades over 1 s, 4.5 s in all.
		gardenObject.timeFadeIn = 0.5f;
		gardenObject.timeStay = 3f;
		gardenObject.timeFadeOut = 1f;
		// A dropping lies behind the dog, outside the dog's own collider, so that the bag can reach it.
		Vector3 spot = _type == GardenObjectType.shit ? new Vector3(0.5f, 0, -0.9f) : Vector3.zero;
		// Mesh and collider share the same spot, so a tap lands where the mesh shows; the
		// dropping's 0.5-long box around z -0.9 spans -1.15 to -0.65, past the -0.55 the dog's box
		// reaches.
		gardenObject.relevantChild = Node(_name + "_mesh", go, spot).transform;
		gardenObject.relevantChild.gameObject.AddComponent<MeshRenderer>();
		GameObject collider = Node(_name + "_collider", go, spot);
		collider.layer = ClickLayer;
		collider.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.3f, 0.5f);
		// Only the dig prefabs pass an item point, so only they get the item node and the dust
		// particle system with its 1 s time.
		if (_itemPoint != null)
		{
			Node(_itemPoint, go, new Vector3(0, 0.1f, 0.5f));
			GameObject dust = Node(_name + "_dust", go, Vector3.zero);
			gardenObject.particles = dust.AddComponent<ParticleSystem>();
			gardenObject.particleTime = 1f;
		}
		return go;
	}
}
