using UnityEngine;

/// <summary>
/// The two scenes: the rooms (with the logic loader that starts the game) and the garden.
/// </summary>
public static partial class World
{
	// *********************************************************************************************
	//                                       R O O M S
	// *********************************************************************************************
	private static void BuildRooms()
	{
		LogicLoader loader = new GameObject("LogicLoader").AddComponent<LogicLoader>();
		loader.prefabGamelogic = gamelogic;
		loader.prefabNewsSystem = newsSystem;

		// The camera rig and _global are kept across scenes by the game, so they come only once.
		if (GameObject.Find("camera_rig") == null)
		{
			BuildCamera();
		}
		if (GameObject.Find("_global") == null)
		{
			SharePicturePopUp popUp = new GameObject("_global").AddComponent<SharePicturePopUp>();
			popUp.background = Tex("share_background", 600, 450);
			popUp.offsetPhoto = new Vector2(50, 50);
			popUp.sizePhoto = new Vector2(500, 350);
			popUp.styleBtnClose = Style("btn_close", 80, 80);
		}

		// living room (also the sleep screen and the stroke mode)
		Room("std", 0);
		CamTarget("campos_sleep", new Vector3(0.8f, 1f, -2.4f), new Vector3(0, 0.3f, 0));
		CamTarget("campos_stroke", new Vector3(0, 1f, -2.2f), new Vector3(0, 0.4f, 0));
		CamTarget("campos_stroke2", new Vector3(0.7f, 0.9f, -1.8f), new Vector3(0, 0.4f, 0));
		CamTarget("campos_stroke3", new Vector3(-0.7f, 0.9f, -1.8f), new Vector3(0, 0.4f, 0));
		Node("PictureScreenshot", null, new Vector3(-1.5f, 1.5f, 2f)).AddComponent<MeshRenderer>();
		Node("box_jointbox", null, new Vector3(1f, 0.6f, 0.8f));
		PlaceDropZone("dropzone_std_0", 0, new Vector3(-1.3f, 0, 0.3f));
		PlaceDropZone("dropzone_std_1", 1, new Vector3(1.3f, 0, 0.3f));
		UserDecoRoom("UserDeco_start", 0, "sofa_std", "sofa_red", "sofa_blue", "lamp_std", "lamp_green");
		PlaceDeko("deco_xmas_tree", new Vector3(-2.2f, 0, 1.8f));
		PlaceDeko("deco_easter_basket", new Vector3(2.2f, 0, 1.8f));

		Snowglobe snowglobe = Node("snowglobe", null, new Vector3(1.2f, 1f, 1.5f)).AddComponent<Snowglobe>();
		ParticleSystem snow = snowglobe.gameObject.AddComponent<ParticleSystem>();
		snow.emissionRate = 0;
		snow.startLifetime = 2f;
		snowglobe.minEmissionRate = 5;
		snowglobe.maxEmissionRate = 50;
		snowglobe.minShakeDiff = 0.6f;
		snowglobe.maxShakeDiff = 3f;
		snowglobe.startEmissionDuration = 1f;
		snowglobe.startEmissionFade = 1f;

		GameObject deviceId = new GameObject("DeviceID");
		deviceId.AddComponent<UnityEngine.UI.Text>();
		deviceId.AddComponent<GetDeviceID>();
		new GameObject("ScreenshotTool").AddComponent<ScreenshotTool>();

		// a painting: a tap on it zooms the camera to the view point in front of it
		GameObject zoom = CamTarget("zoom_painting", new Vector3(2.2f, 1.2f, 0.6f), new Vector3(2.2f, 1.2f, 2.5f));
		zoom.AddComponent<ClickBehaviorZoomTo>();
		GameObject painting = Node("painting", zoom, Vector3.zero);
		painting.transform.position = new Vector3(2.2f, 1.2f, 2.5f);
		painting.layer = ClickLayer;
		painting.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.6f, 0.05f);

		// bath
		Room("wash", 20);
		UserDecoRoom("UserDeco_bath", 20, "mat_std", "mat_pink");
		PlaceDeko("deco_xmas_lights", new Vector3(17.8f, 1.5f, 1.8f));

		// photo studio
		Room("dress", 40);
		CamTarget("campos_photo", new Vector3(40, 0.8f, -2f), new Vector3(40, 0.4f, 0));

		// disco
		Room("disco", 60);
		CamTarget("campos_dance", new Vector3(60, 1f, -2.2f), new Vector3(60, 0.4f, 0));

		// trampoline: a camera for each jump height
		Room("tramp", 80);
		for (int i = 2; i <= 4; i++)
		{
			CamTarget("campos_tramp" + i, new Vector3(80, 1.2f + 0.3f * i, -3.5f - 0.5f * i), new Vector3(80, 0.8f, 0));
		}
		GameObject trampoline = Node("trampoline", null, new Vector3(80, 0, 0));
		AnimationClip bounce = new AnimationClip();
		bounce.name = "bounce";
		bounce.length = 0.3f;
		trampoline.AddComponent<Animation>().AddClip(bounce, "bounce");
	}

	private static void BuildCamera()
	{
		// CameraControl moves the rig onto each camera target; the camera rests at the rig's pose, and
		// head tracking moves it within the rig, looking at cam_lookat straight ahead
		GameObject rig = Node("camera_rig", null, new Vector3(0, 1.3f, -3.2f));
		GameObject cam = Node("MainCamera", rig, Vector3.zero);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<ClickRayCast>();
		cam.AddComponent<HUDFPS>();
		cam.AddComponent<HeadTracker>().lookat = Node("cam_lookat", rig, new Vector3(0, 0, 3f));
		Looking(rig, new Vector3(0, 0.4f, 0)).AddComponent<CameraControl>().fadeSpeed = 3f;
	}

	// A room's dog position (the dog faces the camera) and camera position.
	private static void Room(string _room, float _x)
	{
		Node("dogpos_" + _room, null, new Vector3(_x, _room == "tramp" ? 0.3f : 0f, 0)).transform.rotation = Quaternion.Euler(0, 180, 0);
		if (_room == "tramp")
		{
			CamTarget("campos_tramp", new Vector3(_x, 1.5f, -4.5f), new Vector3(_x, 0.8f, 0));
		}
		else
		{
			CamTarget("campos_" + _room, new Vector3(_x, 1.3f, -3.2f), new Vector3(_x, 0.4f, 0));
		}
	}

	private static GameObject CamTarget(string _name, Vector3 _position, Vector3 _lookAt)
	{
		GameObject go = Looking(Node(_name, null, _position), _lookAt);
		go.AddComponent<CameraTarget>();
		return go;
	}

	private static void PlaceDropZone(string _name, int _id, Vector3 _position)
	{
		GameObject go = Node(_name, null, _position);
		go.transform.localScale = new Vector3(0.08f, 1f, 0.08f);
		DropZone zone = go.AddComponent<DropZone>();
		zone.id = _id;
		zone.minigame = Minigames.MinigameStd;
	}

	// The room's user decorations; the "_std" one of each slot shows until another is placed.
	private static void UserDecoRoom(string _name, float _x, params string[] _ids)
	{
		GameObject room = Node(_name, null, new Vector3(_x, 0, 0));
		for (int i = 0; i < _ids.Length; i++)
		{
			GameObject deco = Node(_ids[i], room, new Vector3(-2.5f + 0.5f * i, 0, 2.5f));
			deco.AddComponent<MeshRenderer>();
			deco.SetActive(_ids[i].EndsWith("_std"));
		}
	}

	private static void PlaceDeko(string _name, Vector3 _position)
	{
		Deko deko = Node(_name, null, _position).AddComponent<Deko>();
		GameObject mesh = Node(_name + "_mesh", deko.gameObject, Vector3.zero);
		mesh.AddComponent<MeshRenderer>();
		deko.childrenVisible = new GameObject[] { mesh };
		deko.onShowEffect = particleSparkle;
		deko.onShowSound = Snd(_name + "_sound");
	}

	// *********************************************************************************************
	//                                      G A R D E N
	// *********************************************************************************************
	private static void BuildGarden()
	{
		// the dog stands as in the rooms, facing -z, with the camera behind it
		Node("dogpos_garden", null, Vector3.zero).transform.rotation = Quaternion.Euler(0, 180, 0);
		Node("first_target", null, new Vector3(0, 0, -4f));
		PlaceGardenTarget("target_dig", new Vector3(5f, 0, 3f)).dig = true;
		PlaceGardenTarget("target_dig_2", new Vector3(-5f, 0, -6f)).dig = true;
		PlaceGardenTarget("target_shit", new Vector3(-4f, 0, 4f)).shit = true;
		PlaceGardenTarget("target_dirt", new Vector3(5f, 0, -6f)).dirt = true;
		PlaceGardenTarget("target_easter", new Vector3(-6f, 0, -1f)).easter = true;

		PlaceGardenArea("walk_area", GardenAreaType.moveArea, false, new Vector3(0, 0, -1f), new Vector3(16f, 1f, 16f));
		PlaceGardenArea("blocker_tree", GardenAreaType.collision, true, new Vector3(3f, 0, -2f), new Vector3(1.5f, 1f, 1.5f));
		PlaceGardenArea("blocker_bench", GardenAreaType.collision, false, new Vector3(-3f, 0, -3f), new Vector3(2f, 1f, 0.8f));
	}

	private static GardenTarget PlaceGardenTarget(string _name, Vector3 _position)
	{
		return Node(_name, null, _position).AddComponent<GardenTarget>();
	}

	private static void PlaceGardenArea(string _name, GardenAreaType _type, bool _circle, Vector3 _position, Vector3 _scale)
	{
		GardenArea area = Node(_name, null, _position).AddComponent<GardenArea>();
		area.transform.localScale = _scale;
		area.type = _type;
		area.isCircle = _circle;
	}
}
