using UnityEngine;
using System; // for string.split
using System.IO;
using System.Collections.Generic;
using System.Text;

#if (UNITY_IPHONE || UNITY_ANDROID) && !UNITY_EDITOR
using CaldeNia;
#endif

public class Game : MonoBehaviour 
{
	public enum GameState
	{		
		None = 0,
		Idle = 1,
		FeedDragging = 2,
		FeedComplete = 3,
		FeedCancel = 4,
		Stroke = 5,
		StrokeEnd = 6,
		JumpScreen = 7,
		GoSleep = 8,
		Sleeping = 9,
		WakeUp = 10,
	}
	
	public enum GUISize
	{
		auto = -1,
		small = 0,
		medium = 1,
		large = 2,
	}
	
	public static bool DEBUG = false;
	[HideInInspector]
	public static Game instance = null;				// Eine Instanz der Klasse, die von andern aus angesprochen wird (Singleton-Klasse)
	public static IMinigame activeMinigame {get; protected set;}
	public static Minigames minigameID {get; protected set;}
	public static GameTime actDate {get; protected set;}
	private static GameObject activeMinigameObject = null;
	private IMinigame lastMinigame = null;
	
	private GameObject activeDogObject = null;		// oject with Dog.cs on it
	private Dog activeDog = null;						// cached for performance
	
	private bool interactionAllowed = false;			// centered interaction on sceenreds
	private Progress progress;
	private Items items;
	private StrokeBar strokeBar;
	private ScreenOverlay screenOverlay;
	
	[Header("Override Date")]
	public GameTime overrideDate;
	public bool useOverrideDate = false;
	
	[Header("Season")]
	public Season season = Season.undef;
	public int seasonYear = 2013;
	
	// Easter
	[Header("Easter")]
	public int monthStartEaster = 4;
	public int dayStartEaster = 19;
	
	[Header("Dropzones")]
	public bool showItemDropzones = false;
	public Texture2D texItemDropzone;
		
	[Header("Minigames")]
	public GameObject prefabMinigameSleep;
	public GameObject prefabMinigameStd;
	public GameObject prefabMinigameStroke;
	public GameObject prefabMinigameWash;
	public GameObject prefabMinigameDress;
	public GameObject prefabMinigameDisco;
	public GameObject prefabMinigameTrampolin;
	public GameObject prefabMinigameGarden;
	
	// Particles
	[Header("Particles")]
	public GameObject[] prefabsParticleEffect;
	
	// Sounds
	[Header("Sounds")]
	public AudioClip buttonSound;
	public AudioClip minigameSwitchSound;
	
	// Savegame
	[Header("Savegame")]
	public string savegameName = string.Empty;
	public string savegameKey = string.Empty;
	
	// Locals
	[Header("Locals")]
	public List<LocaleInfo> locales = new List<LocaleInfo>();
	
	// Screenshot
	[Header("Screenshot")]
	public GameObject screenshotCanvas = null;
	bool screenshotOutdated = true;
	private bool screenshotUpdateStarted = false;
	
	// Dog
	[Header("Dog")]
	public GameObject prefabPuppy01;
	
	// Overlay
	private bool clearOverlay = false;
	private float overlayCounter = 1f;
	private Texture picTexture = null;
	
	// Singleton wird aufgerufen, bevor die Objekte in der Serie angelegt werden, Objekte haben Zugriff auf die Instanz
	public void Awake() 
	{
		if (instance == null)
		{
			instance = this;	
		}
		else
		{
			Destroy(this);
			return;
		}
		
		minigameID = Minigames.MinigameCommingSoon;
		progress = GetComponent<Progress>();
		items = GetComponent<Items>();
		screenOverlay = GetComponent<ScreenOverlay>();
		strokeBar = GetComponent<StrokeBar>();
		
		screenshotOutdated = true;
		clearOverlay = false;
		overlayCounter = 1f;
		
		activeDogObject = GameObject.Find("puppy01");
		if(Application.isEditor && !Directory.Exists(Application.dataPath + "/../Savegames/"))
		{
			Directory.CreateDirectory(Application.dataPath + "/../Savegames/");
		}
		// Objekt nicht gefunden -> eins instanzieren und unter dem gleichen Namen anmelden
		if(activeDogObject == null)
		{
			activeDogObject = Instantiate(prefabPuppy01);
		}
		activeDog = activeDogObject.GetComponent<Dog>();
		activeDog.name = "dog";
		
		GameObject.Find("root").GetComponent<SkinnedMeshRenderer>().quality = SkinQuality.Bone2;
		
		// Delete FPS script
		Destroy(GameObject.Find("MainCamera").GetComponent<HUDFPS>());
				
		// Hund darf nicht von der ersten Szene gelöscht werden
		DontDestroyOnLoad(activeDogObject);
		DontDestroyOnLoad(GameObject.Find("_global"))	;
		
		actDate = new GameTime(System.DateTime.Now);
		
		AdmobHelper.Init(true);
	}


	public void Start()
	{		
		Load();
		
		// Von der Map ($Map.instance.Show();) aus wird das Minigame beim einmaligen Besuch der Map initialisiert. 
		// Fürs erste ist kein Minigame aktiv, Map muss als erstes aktiv sein.
		if(activeMinigame == null)
		{
			SetMinigame(Minigames.MinigameSleep);
		}

	}
	
	private static float playTime = 0f;
	
	// Update
	void Update () 
	{
		playTime += Time.deltaTime;
				
		if(instance != null && activeMinigame != null)
		{
			// Bilderrahmen laden
			if(activeMinigame.id == Minigames.MinigameSleep || activeMinigame.id == Minigames.MinigameStd)
			{
				if(instance.screenshotOutdated && !instance.screenshotUpdateStarted)	// do not trigger multiple screenshots in one picframe
				{
					instance.screenshotUpdateStarted = true;
					SetPictureframeToScreenshot();		
				}
			}
		}
		
		// Overlay entfernen
		if (clearOverlay)
		{
			if(overlayCounter > 0)
			{
				overlayCounter -= Time.deltaTime;
			}
			else
			{
				StartOverlay startOverlay = instance.GetComponent<StartOverlay>();						
				
				if(startOverlay != null)
				{
					startOverlay.FadeOut();			
				}
				
				clearOverlay = false;				
			}
		}
		
		if (waitForLoadLevel && screenOverlay.GetAlpha() > 0.999f)
		{
			Save();
			UserDecoManager.Reset();
			
			UnityEngine.SceneManagement.SceneManager.LoadScene(activeMinigame.scene);
			waitForLoadLevel = false;
			
			SpecialGiftManager.Reset();
			DekoManager.Reset();
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(Map.IsVisible())
			{
				Map.instance.Show(false);
			}
			else if(Help.IsVisible())
			{
				Help.Show(false);
			}
			else if(Inventory.mode == Inventory.Mode.deco)
			{
				Inventory.Show(true, Inventory.Mode.standard);
				UserDecoManager.SetDecoMode(false);
			}
			else
			{
				Inventory.ReleaseItem();	// Ansonsten wird das Item im nächsten Minigame gezeigt auch wenn die Inventar-Taste nicht mehr aktiviert ist.	
				switch(activeMinigame.id)
				{
					case Minigames.MinigameSleep:
						Application.Quit();
						break;
					case Minigames.MinigameStd:
						SetMinigame(Minigames.MinigameSleep);
						break;
					default:
						SetMinigame(Minigames.MinigameStd);
						break;
				}
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Menu))
		{
			if(activeMinigame.StandardButtonsVisible() && activeMinigame.id != Minigames.MinigameSleep)
				Map.instance.Show(true);
		}
		
	}
	
	private void OnApplicationQuit()
	{
		Save();
	}
	
	private void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			Save();
		}
	}
	
	private void OnApplicationFocus(bool hasFocus)
	{
		if(!hasFocus)
		{
			Save();
		}
	}
	
	// *********************************************************************************************
	//                               SAVE & LOAD
	// *********************************************************************************************
	private void Load()
	{
		if (!File.Exists(GetPath(instance.savegameName)))
        {
			// Willkommensgeschenk
			Items.AddToInventory("toy_bone", 2);	// 2 bones added for the welcome!!
			Save();
        }
		else
		{
			Debug.LogWarning(" Try to read savedata.");
			string line;
			try
			{
	        using(StreamReader reader = new StreamReader(GetPath(instance.savegameName), Encoding.Unicode))		
	        {
		        line = reader.ReadToEnd();
				string[] parts = line.Split(new char[]{'\n'});
				int saveDataVersion = Convert.ToInt32(parts[0]);
				
				int seperatorPos = line.IndexOf('\n');
				string newLine = line.Remove(0, seperatorPos + 1);
				string[] partsNew = newLine.Split(new char[]{'\n'});
				if(partsNew.Length > 0)
				{
					switch(saveDataVersion)
					{
						case 1:
							// minigame tricks, progress
							instance.progress.SetSaveData(saveDataVersion, partsNew[0]);
							instance.items.SetSaveData(saveDataVersion, partsNew[1]);
						break;
						case 2:
						case 3:
						case 4:
						case 5:
							// minigame tricks, progress
							instance.progress.SetSaveData(saveDataVersion, partsNew[0]);
							instance.items.SetSaveData(saveDataVersion, partsNew[1]);
							Map.instance.SetSaveData(saveDataVersion, partsNew[2]);
						break;
						case 6:
							// minigame tricks, progress
							instance.progress.SetSaveData(saveDataVersion, partsNew[0]);
							instance.items.SetSaveData(saveDataVersion, partsNew[1]);
							Map.instance.SetSaveData(saveDataVersion, partsNew[2]);
							SpecialGiftManager.SetSaveData(saveDataVersion, partsNew[3]);
							DekoManager.SetSaveData(saveDataVersion, partsNew[4]);
						break;
						case 7:
							// minigame tricks, progress
							instance.progress.SetSaveData(saveDataVersion, partsNew[0]);
							instance.items.SetSaveData(saveDataVersion, partsNew[1]);
							Map.instance.SetSaveData(saveDataVersion, partsNew[2]);
							SpecialGiftManager.SetSaveData(saveDataVersion, partsNew[3]);
							DekoManager.SetSaveData(saveDataVersion, partsNew[4]);
							UserDecoManager.SetSaveData(saveDataVersion, partsNew[5]);
							break;
						case 8:
						default:
						
							// minigame tricks, progress
							instance.progress.SetSaveData(saveDataVersion, partsNew[0]);
							instance.items.SetSaveData(saveDataVersion, partsNew[1]);
							Map.instance.SetSaveData(saveDataVersion, partsNew[2]);
							SpecialGiftManager.SetSaveData(saveDataVersion, partsNew[3]);
							DekoManager.SetSaveData(saveDataVersion, partsNew[4]);
							UserDecoManager.SetSaveData(saveDataVersion, partsNew[5]);
							playTime = Convert.ToSingle(partsNew[6], System.Globalization.CultureInfo.InvariantCulture);
							break;

					}
				}
	        }
			}
			catch (Exception e)
			{
				// an incomplete save (the app killed while writing) keeps what was read before the gap
				Debug.LogError("Savegame incomplete: " + e.Message);
			}
		}
		
		Map.SetGameAvailable(Minigames.MinigameTrampolin);	// wird gleich in der Onload funktion überprüft und .gameObject.SetActive() gerufen, deswegen zuerst setzen
		Map.SetGameAvailable(Minigames.MinigameStd);
		Map.SetGameAvailable(Minigames.MinigameWash);
		Map.SetGameAvailable(Minigames.MinigameDisco);
		Map.SetGameAvailable(Minigames.MinigameDress);
		Map.SetGameAvailable(Minigames.MinigameGarden);

	}
	
	// Save-System
	// Format: ersten Byte sind Version, danach ein return und dann die eigentlichen Daten
	public static void Save()
	{
		using (StreamWriter writer = new StreamWriter(GetPath(instance.savegameName), false, Encoding.Unicode))
        {
		Debug.LogWarning("Start saving...");	
			writer.Write("8\n");
	
			// minigame stuff in first line, seperatet by \n
			string data = string.Empty;		
			data += instance.progress.GetSaveData();
			data += "\n";
			data += instance.items.GetSaveData();
			data += "\n";
			data += Map.instance.GetSaveData();
			data += "\n";
			data += SpecialGiftManager.GetSaveData();
			data += "\n";
			data += DekoManager.GetSaveData();
			data += "\n";
			data += UserDecoManager.GetSaveData();
			data += "\n";
			data += playTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
			
			writer.Write(data);
			
		Debug.LogWarning("Saving finished");
        }
	}
	
	// *********************************************************************************************
	//                                 LOCALISATION
	// *********************************************************************************************
	public static Texture2D GetLocalisedSubTitleTexture()
	{
		Texture2D def = instance.locales[0].title;	// first title texture fallback
		
		foreach(LocaleInfo locale in instance.locales)
		{
			if(locale.langID.CompareTo(LocaManager.GetLocale()) == 0)
			{
				def = locale.title;
				break;
			}
		}
	
		return def;
		
	}
	
	// *********************************************************************************************
	//                                 F U N C T I O N
	// *********************************************************************************************
	
	// nicht ganz korrekt, da die Tiefe auch noch überprüft werden muss.
	public static bool IsOverDog(Vector2 _fingerPos)	
	{
		GameObject obj = ClickRayCast.GetObjectUnderPoint((int)_fingerPos.x, (int)_fingerPos.y);
		return (obj == instance.activeDogObject);
	}
	
	// aktiven Mini-Spiel zurückgeben
	public static IMinigame GetMinigame()
	{
		return activeMinigame;
	}
	
	// aktiven Hund zurückgeben
	public static Dog GetDog()
	{
		return instance.activeDog;
	}
	
	// Fortschritt zurückgeben
	public static Progress GetProgress()
	{
		return instance.progress;
	}
	
	// Items zurückgeben
	public static Items GetItems()
	{
		return instance.items;
	}
	
	// Strokesystem zurückgeben
	public static StrokeBar GetStrokeBar()
	{
		return instance.strokeBar;
	}
	
	// Bestimmt, ob der Spieler grafische Eingaben machen kann
	public static void SetInteractionAllowed(bool _allowed)
	{
		instance.interactionAllowed = _allowed;
	}
	
	// Gibt aus, ob der Spieler grafische Eingaben machen kann
	public static bool GetInteractionAllowed() 
	{
		return instance.interactionAllowed;
	}
	
	// um nach Verändeungen der Items wieder zurückkehren zu können.
	public static IMinigame GetLastMinigame()
	{
		return instance.lastMinigame;
	}
	
	// aktives Minispiel auf $_minigame setzen
	public static void SetMinigame(Minigames _minigame)
	{
				
		if(activeMinigame != null && activeMinigame.id == _minigame)
			return;
		
		SetInteractionAllowed(false);
		
		if(activeMinigame != null)
			activeMinigame.DeInit();
		
		if (instance.activeDog != null)
            instance.activeDog.StopAnimation();
	
		activeMinigameObject = null;
		switch(_minigame)
		{
			case Minigames.MinigameSleep:
				activeMinigameObject = Instantiate(instance.prefabMinigameSleep);
			break;
			case Minigames.MinigameStd:
				activeMinigameObject = Instantiate(instance.prefabMinigameStd);
			break;
			case Minigames.MinigameStroke:
				activeMinigameObject = Instantiate(instance.prefabMinigameStroke);
			break;
			case Minigames.MinigameWash:
				activeMinigameObject = Instantiate(instance.prefabMinigameWash);
			break;
			case Minigames.MinigameDress:
				activeMinigameObject = Instantiate(instance.prefabMinigameDress);
			break;
			case Minigames.MinigameDisco:
				activeMinigameObject = Instantiate(instance.prefabMinigameDisco);
			break;
			case Minigames.MinigameTrampolin:
				activeMinigameObject = Instantiate(instance.prefabMinigameTrampolin);
			break;
			case Minigames.MinigameGarden:
				activeMinigameObject = Instantiate(instance.prefabMinigameGarden);
				instance.screenshotOutdated = true;
			break;
		}
	
		// Fehler -> kein Spiel gefunden
		if(activeMinigameObject == null)
		{
			activeMinigame = null;
			minigameID = Minigames.MinigameCommingSoon;
			return;
		}
		
		if(activeMinigame is MinigameGarden)
  			instance.screenshotOutdated = true;
		
		instance.lastMinigame = activeMinigame;
		activeMinigame = activeMinigameObject.GetComponent<IMinigame>();
		minigameID = activeMinigame.id;
		
		instance.screenOverlay.SetMinigame(activeMinigame);			// Auswirkung auf ItemLadebalken
		FlyingItemManager.OnMinigameStart(activeMinigame.id);
		
		FocusManager.ReleaseFocus(null);
		
		if(activeMinigame != null)
		{	
			Help.SetTexture(activeMinigame.helpTexture);
	
			if (instance.activeDog != null)
				instance.activeDog.PlayAnimation(activeMinigame.idleAnimation, true);
		}
		
		// Anmelden auf OnLevelWasLoaded, dann setCamera
		if(activeMinigame.scene != UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex)
		{	
			Map.QuickHide();
			activeMinigame.gameObject.SetActive(false);
			waitForLoadLevel = true;
			instance.screenOverlay.FadeOut(false);
			CameraControl.paused = true;
		}
		// falls das Spiel in der aktuellen Scene bleibt
		else 
		{
			// Equal to calling OnLevelWasLoaded()
			instance.OnLevelWasLoaded(-1);
		}
	}
	
	
	
	private static bool waitForLoadLevel = false;

	//This method is called once after a new scene is loaded or in our case after Game.SetMinigame.
	void OnLevelWasLoaded(int _level)
	{
		if(instance != null && activeMinigame != null)
		{
			GameObject newTarget = activeMinigame.GetCamPosition();
			if (newTarget != null) 
			{
				// _level == -1, wenn _level nicht verwendet wird.
				if (_level >= 0)
				{
					// Reset all stuff (paused a.o.)
					CameraControl.Init();
				}
				
				// never transition when leaving overview
				if (!CameraControl.IsTargetReached())
				{
					CameraControl.SkipFade ();
					CameraControl.SetTargetGameObject (newTarget);
					CameraControl.SkipFade ();
				}
				else 
				{
					CameraControl.SetTargetGameObject(newTarget);
					if(_level >= 0)		// Kamera wird auf den Dog gesetzt, wenn das Miniplay verlassen wird
						CameraControl.SkipFade();
				}
				
				CameraControl.paused = false;
				screenOverlay.FadeOut(true);
				activeMinigame.gameObject.SetActive(true);
			}
			
			// move dog
			GameObject obj = GameObject.Find(activeMinigame.dogPosition);
			if(obj != null && instance.activeDogObject != null)
			{	
				instance.activeDogObject.transform.position = obj.transform.position;
				instance.activeDogObject.transform.rotation = obj.transform.rotation;
				instance.activeDogObject.transform.localScale = obj.transform.localScale;
			}

			if(obj != null)
				activeMinigame.transform.position = obj.transform.position;
		}
		
		if(instance.screenshotOutdated)	// do not trigger multiple screenshots in one picframe
		{
			instance.screenshotUpdateStarted = true;
			SetPictureframeToScreenshot();
		}
	}
	
	private void OnGUI()
	{
		if(activeMinigame != null && Application.isEditor)
		{
			string debugText = string.Empty;
			
			if(activeMinigame != null)
			{
				debugText = Convert.ToString(activeMinigame.id);	
			}
			
			GUI.Label(new Rect(5, GuiScaling.realHeight - 20, 200, 20), debugText);	
		}
	}
	
	// Ordner
	public static string GetPath(string fileName) 
	{ 
		if ( Application.isEditor ) 
		{ 
		 	return Application.dataPath + "/../Savegames/" + fileName; 
		} 
		return Application.persistentDataPath + "/" + fileName; 
	}
	
	// Einen Particle-Effekt anhand seines Namens instanzieren.
	// Gibt null zurück, falls Name ungültig ist.
	public static GameObject InstantiateParticleEffect(string _name)
	{
		if(_name.Length == 0)
		{
			return null;
		}
		
		for(int j = 0; j < instance.prefabsParticleEffect.Length; j++)
		{
			if(_name.CompareTo(instance.prefabsParticleEffect[j].name) == 0)
			{
				return Instantiate(instance.prefabsParticleEffect[j]);
			}
		}
		Debug.Log("ParticleEffect" + _name + " not found!: ");
		return null;
	}
	
	// Rechnet die Position Position ($_pos) Weltkorrdinaten in Bildschirmkorrdinaten um.
	public static Vector2 WorldToScreenPoint(Vector3 _pos)
	{
		Vector2 screenPos = Camera.main.WorldToScreenPoint(_pos);
		screenPos.y = GuiScaling.realHeight - screenPos.y;
		
		return screenPos;
	}
	
	// Rechnet die Position Position ($_pos) Weltkorrdinaten in skalierte Bildschirmkorrdinaten um.
	public static Vector2 WorldToScaledScreenPoint(Vector3 _pos)
	{
		Vector2 screenPos = WorldToScreenPoint(_pos);
		screenPos.x /= GuiScaling.factor;
		screenPos.y /= GuiScaling.factor;
		
		return screenPos;
	}
	
	// Mit Texturansatz
	public static Vector2 WorldToScaledScreenPoint(Vector3 _pos, Texture2D _tex)
	{
		Vector2 screenPos = WorldToScreenPoint(_pos);
		screenPos.x /= GuiScaling.factor;
		screenPos.y /= GuiScaling.factor;
		screenPos.x -= (_tex.width * 0.5f);
		screenPos.y -= (_tex.height * 0.5f);
		
		return screenPos;
	}
	
	// Open,- closes Map which is a statc member of the gameobject map
	public static void ShowMap(bool _show)
	{
		Map.instance.Show(_show);
	}
	
	// AudioSource vom GameObject Game holen
	public static AudioSource GetAudio()
	{
		return instance.GetComponent<AudioSource>();
	}
	
	public static void OnNewScreenshot()
	{
		instance.screenshotOutdated = true;
		instance.screenshotUpdateStarted = false;
	}
	
	// Screenshot noch aktuell ?
	public static bool ScreenshotLoaded()
	{
		return !instance.screenshotOutdated;	
	}
	
	public static void SetPictureframeToScreenshot()
	{
		GameObject obj = GameObject.Find("PictureScreenshot");
		
		if(obj != null)
		{
			// Erst wird der zu verändernde Renderer gesucht.
			
			// Datei am Gerät öffnen und Textur laden.
			string completeFilePath = Game.GetPath(Defines.ScreenshotFileName);
			if (System.IO.File.Exists(completeFilePath))
			{
				byte[] picData = System.IO.File.ReadAllBytes(completeFilePath);
				Texture2D texture = new Texture2D(2,2);
				texture.LoadImage(picData);
				obj.transform.GetComponent<Renderer>().material.mainTexture = texture;
				Resources.UnloadUnusedAssets();
			}
		}
		
		instance.screenshotOutdated = false;
		instance.clearOverlay = true;
	}
	
	// Button-Sound abspielen
	public static void PlayButtonSound()
	{
		instance.GetComponent<AudioSource>().PlayOneShot(instance.buttonSound);
	}
	
	// Button-Sound abspielen
	public static void PlayMinigameSwitchSound()
	{
		instance.GetComponent<AudioSource>().PlayOneShot(instance.minigameSwitchSound);
	}
	
	// kann ein Minigame angewählt werden bzw ist es fertig geladen?
	public static bool IsMinigameReady(Minigames _minigame)
	{
		if(instance.screenOverlay.GetAlpha() > 0)	// overlay not fully invisible
		{
			return false;	
		}
		
		if(!CameraControl.IsTargetReached())
		{
			return false;
		}
		
		if(activeMinigame == null)
		{
			return false;
		}
		
		// minigame ready, but not the right
		if(_minigame != Game.activeMinigame.id && _minigame != Minigames.MinigameUndef)
		{
			return false;	
		}
		
		return true;
	}

	// saisonaler Inhalt aktiv ?
	public static bool IsSeasonActive(Season _season)
	{
		if(instance.season != _season)
			return false;
	
		switch(_season)
		{
			case Season.christmas:
                // season year hard coded...
                // compare year and month
                return (actDate.year > instance.seasonYear || actDate.month >= 12);
				
			case Season.easter: 
				if(actDate.year > instance.seasonYear)
				{
					return true;
				}
				else if(actDate.year < instance.seasonYear)
				{
					return false;
				}
				
				// Gleiches Jahr
				if(actDate.month > instance.monthStartEaster)
				{
					return true;
				}
				else if(actDate.month < instance.monthStartEaster)
				{
					return false;
				}

				return actDate.day >= instance.dayStartEaster;

			 default:
				return true;
		}
	}
	
	// Der Ostersonntag, welcher sich auf die Fastenzeit auswirkt (für jähr. Veränderungen), für alle Ostertage aber gleich
	public static System.DateTime EasterSunday(int year)
	{
		int day=0;
		int month=0;
		
		int g = year % 19;
		int c = year / 100;
		int h = (c - c / 4 - (8 * c + 13) / 25 + 19 * g + 15) % 30;
		int i = h - h / 28 * (1 - h / 28 * (29 / (h + 1)) * ((21 - g) / 11));
		day = i - ((year + year / 4 + i + 2 - c + c / 4) % 7) + 28;
		month = 3;
		if (day > 31)
		{
			month++;
			day -= 31;
		}
		
		return new System.DateTime(year, month, day);
	}
	
	/***************************************************
	 *****                FOCUS                    *****
	 ***************************************************/
	
	// Newssystem braucht einen Focus zum beenden des Spiels
	public static void OnNewsSystemRequestFocus()
    {
		FocusManager.RequestFocus(instance.gameObject, FocusPriority.System);
    }
	
	// Drtette Partei nimmt den Fokus, zurücknehmen
	public void OnGetFocus()
    {
        // Wenn eine andere Instanz abfragt
        if(FocusManager.GetFocusPriority() == FocusPriority.System)
        {
            FocusManager.ReleaseFocus(instance.gameObject);
        }
    }
	
	// Aktualisiert das Datum
	public static void UpdateDate()
	{
		GameTime time = new GameTime(System.DateTime.Now);
		
		if(time.day != actDate.day || time.month != actDate.month || time.year != actDate.year)
		{
			actDate = time;
		}
		
		SpecialGiftManager.OnNewDate();
	}
	
	public static void ResetPlayTime()
	{
		playTime = 0f;	
	}
	
	public static string GetPlayTimeString()
	{
		return (Mathf.Round(playTime / 0.6f) * 0.01f).ToString();
	}
}
