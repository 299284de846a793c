/*
 * Runs a trampoline minigame in which the dog bounces on a half sine wave through four jump
 * heights. FixedUpdate advances actJumpProgress from 0 to π and moves the dog and the current
 * height's camera; at π it enters down2up, where a tap on the lower screen half sets wasClicked
 * through OnFingerDown and OnGetFocus. When the down-to-up animation completes,
 * OnAnimationComplete raises the height by one or drops it to zero and restarts the up phase. At
 * the top height a random swipe sequence is created, checked slot by slot in OnSwipe, and rewarded
 * with a trick animation and XP.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinigameTrampolin : IMinigame
{
	// Public members

	public Texture2D[] texGestures = new Texture2D[4];
	public Texture2D[] texGesturesComplete = new Texture2D[4];
	public Texture2D[] texGesturesWrong = new Texture2D[4];
	public GUIStyle styleBtnJump;
	/// <summary>
	/// Per-height tables indexed by actJumpHeight (0 to 3): the dog's peak rise, the camera's peak
	/// rise, and how fast actJumpProgress grows per second.
	/// </summary>
	public float[] jumpHeight = new float[4];
	public float[] camJumpHeight = new float[4];
	public float[] jumpSpeed = new float[4];
	public float indicatorSizeMin = 0.25f;
	public float symbolMargin;
	public int xp = 2;
	/// <summary>
	/// Length of each swipe sequence; rectSymbols is sized from it once in Start, while CreateTrick
	/// reads it on every trick.
	/// </summary>
	public int gesturesPerTrick = 3;
	/// <summary>
	/// Trick animations are named trampolin_1 up to trampolin_N, with N this count.
	/// </summary>
	public int numAvailableTricks = 4;
	/// <summary>
	/// Object names looked up in Start for the cameras of heights 1 to 3; height 0 uses
	/// cameraPosition.
	/// </summary>
	public string cameraPosition2 = null;
	public string cameraPosition3 = null;
	public string cameraPosition4 = null;
	public string cameraPositionMove = null;
	public Texture2D texHelp = null;
	public Texture2D texBar = null;
	public Texture2D texBarBg = null;
	public Vector2 offsetBar;
	public Texture2D texSymbol = null;
	public Texture2D texSymbolOff = null;
	public Vector2 offsetSymbolTop;
	public Vector2 offsetSymbolBottom;
	public AudioClip sndJumpGood;
	public AudioClip sndJumpBad;
	public AudioClip sndGestureGood;
	public AudioClip sndGestureBad;
	public AudioClip sndTrampolin;
	
	// Private members

	private enum Buttons {btnNone, btnMap};
	private Buttons selectedButton = Buttons.btnNone;

	/// <summary>
	/// up and down are the looping rise and fall, up2down and down2up the transitions; FixedUpdate
	/// pauses the sine progress only in down2up, which is also the only tap window.
	/// </summary>
	private enum FlightState
	{
		up,
		up2down,
		down,
		down2up
	};
	
	private enum GestureState
	{
		empty,
		complete,
		wrong
	};
	
	/// <summary>
	/// Phase of the current bounce in radians: 0 on the trampoline, π/2 at the peak, π back down.
	/// </summary>
	private float actJumpProgress = 0.0f;
	/// <summary>
	/// Jump level 0 to 3; indexes the per-height arrays and cams.
	/// </summary>
	private int actJumpHeight = 0;
	private int actTrick;
	/// <summary>
	/// Dog's resting position; the bounce offset is added to its y.
	/// </summary>
	private Vector3 nullPos;
	private Vector3 camNullPos;
	private FlightState state = FlightState.up;
	private UIpos[] rectBgBars = new UIpos[2];			// Hintergründe der Anzeige
	private Rect[] barIcon = new Rect[4];				// Symbole der Anzeige
	private Rect rectClick;
	private Rect rectHelp;
	private Rect[] rectSymbols;
	/// <summary>
	/// Set when a tap is accepted during down2up; cleared at each landing and after it has picked
	/// the next height.
	/// </summary>
	private bool wasClicked = false;
	private bool trickActive = false;
	private bool trickCompleted = false;
	private bool trickFailed = false;
	/// <summary>
	/// Set after a trick starts so the next up-to-down switch does not replace the trick animation
	/// with trampolin_up2down.
	/// </summary>
	private bool skipUpToDown = false;
	private bool hideGUI = true;
	private bool showHelp = true;
	/// <summary>
	/// Only read while trickActive; CreateTrick fills both lists with gesturesPerTrick entries,
	/// kept in step by index.
	/// </summary>
	private List<int> trickGestures;
	private List<GestureState> gestureStates;
	/// <summary>
	/// One camera per jump height; camPositions keeps their start positions so the bounce offset
	/// stays relative to them and OnDestroy can restore them.
	/// </summary>
	private GameObject[] cams = new GameObject[4];
	private Vector3[] camPositions = new Vector3[4];
	private GameObject objTrampolin;

	
	void Awake()
	{
		Init();
		hideGUI = true;
	}
	
	void Start()
	{
		Inventory.Show(false, Inventory.Mode.standard);

		objTrampolin = GameObject.Find("trampoline");

		// Taps count only in the lower half of the scaled screen.
		rectClick = new Rect(0, GuiScaling.scaledHeight/2, GuiScaling.scaledWidth, GuiScaling.scaledHeight/2);
		
		// Create symbols
		rectSymbols = new Rect[gesturesPerTrick];
		// Centres the row of symbols. Example: width 1024, 3 symbols of 128 and margin 16 give
		// (1024 - 384 - 32) / 2 = 304, so the symbols sit at 304, 448 and 592.
		float position = (GuiScaling.scaledWidth - (gesturesPerTrick * texGestures[0].width) - (gesturesPerTrick-1) * symbolMargin) / 2;
		for (int i = 0; i < gesturesPerTrick; i++)
		{
			rectSymbols[i] = new Rect(position, (GuiScaling.scaledHeight - texGestures[0].height) / 2,
										texGestures[0].width, texGestures[0].height);
			position += texGestures[0].width + symbolMargin;						
		}
		
		// Create help box
		rectHelp = new Rect((GuiScaling.scaledWidth - texHelp.width) * 0.5f, (GuiScaling.scaledHeight - texHelp.height) * 0.5f, 
							texHelp.width, texHelp.height);
		
		// Create cameras
		cams[0] = GameObject.Find(cameraPosition);
		cams[1] = GameObject.Find(cameraPosition2);
		cams[2] = GameObject.Find(cameraPosition3);
		cams[3] = GameObject.Find(cameraPosition4);
		// Each bar is built from a rect resting on the bottom edge and one just below the screen;
		// Update advances it each frame and GetRect supplies the drawn position.
		rectBgBars[0] = new UIpos(new Rect(0, GuiScaling.scaledHeight - texBarBg.height, 
											texBarBg.width, texBarBg.height),
			new Rect(0, GuiScaling.scaledHeight, texBarBg.width, texBarBg.height), 3, false);
		rectBgBars[1] = new UIpos(new Rect(GuiScaling.scaledWidth - texBarBg.width, 
											GuiScaling.scaledHeight - texBarBg.height, 
											texBarBg.width, texBarBg.height),
			new Rect(GuiScaling.scaledWidth - texBarBg.width, GuiScaling.scaledHeight, 
											texBarBg.width, texBarBg.height), 3, false);
		
		// Indices 0 and 1 sit on the left bar and 2 and 3 on the right one, each at the top or
		// bottom offset; all use offsetSymbolTop.x.
		barIcon[0] = new Rect(rectBgBars[0].GetRectTarget().x + offsetSymbolTop.x, GuiScaling.scaledHeight - texBarBg.height + offsetSymbolTop.y,
							 texSymbol.width, texSymbol.height);
		barIcon[1] = new Rect(rectBgBars[0].GetRectTarget().x + offsetSymbolTop.x, GuiScaling.scaledHeight - texBarBg.height + offsetSymbolBottom.y,
							 texSymbol.width, texSymbol.height);
		barIcon[2] = new Rect(rectBgBars[1].GetRectTarget().x + offsetSymbolTop.x, GuiScaling.scaledHeight - texBarBg.height + offsetSymbolTop.y,
							 texSymbol.width, texSymbol.height);
		barIcon[3] = new Rect(rectBgBars[1].GetRectTarget().x + offsetSymbolTop.x, GuiScaling.scaledHeight - texBarBg.height + offsetSymbolBottom.y,
							 texSymbol.width, texSymbol.height);

		// Store camera positions
		for (int i = 0; i < 4; i++)
		{
			// Every camera name must resolve to an object, or this line throws.
			camPositions[i] = cams[i].transform.position;
		}
		
		// Init
		actJumpHeight = 0;
		actJumpProgress = 0.0f;
		state = FlightState.up;
		Game.GetDog().PlayAnimation("trampolin_up", true);
		trickActive = false;
		trickCompleted = false;
		trickFailed = false;
		rectBgBars[0].SetOnOff(true);
		rectBgBars[1].SetOnOff(true);
		// The dog's rest position comes from the object named by dogPosition, so that object must
		// exist when Start runs.
		nullPos = GameObject.Find(dogPosition).transform.position;
	}
	
	void OnDestroy()
	{
		// reset camera positions
		for (int i = 0; i < 4; i++)
		{
			// FixedUpdate moves the cameras, so their start positions are put back here.
			cams[i].transform.position = camPositions[i];
		}
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		GetComponent<AudioSource>().Stop();
	}
	
	void OnEnable()
	{
		// Swipes feed OnSwipe and finger presses feed OnFingerDown.
		GetComponent<FingerDownDetector>().OnFingerDown += OnFingerDown;
		GetComponent<SwipeRecognizer>().OnGesture += OnSwipe;
	}

	void FixedUpdate()
	{
		// Do we have to progress the sine wave?
		if (state == FlightState.down || state == FlightState.up || state == FlightState.up2down)
		{
			// Example: with jumpSpeed 2 the peak (π/2) comes after about 0.79 s and the landing
			// (π) after about 1.57 s.
			actJumpProgress += Time.fixedDeltaTime * jumpSpeed[actJumpHeight];
			
			// Check if end of sine wave is reached
			if (actJumpProgress > Mathf.PI)							// jump on down -> up state, turn animation around
			{
				state = FlightState.down2up;
				Game.GetDog().PlayAnimation("trampolin_down2up", false);
				actJumpProgress = 0.0f;
				// Cleared so only a tap during this down2up phase counts.
				wasClicked = false;
				if (objTrampolin != null)
				{
					objTrampolin.GetComponent<Animation>().Play("bounce");
				}
				if (sndTrampolin != null)
				{
					GetComponent<AudioSource>().PlayOneShot(sndTrampolin);
				}
			}
			else if ((state == FlightState.up) && (actJumpProgress > Mathf.PI * 0.5f))		// jump on up -> down state 
			{
				state = FlightState.up2down;
				if (skipUpToDown)
				{
					skipUpToDown = false;
				}
				else
				{
					Game.GetDog().PlayAnimation("trampolin_up2down", false);
				}
			}
			else
			{
				// Update dog and camera position
				Game.GetDog().gameObject.transform.position = new Vector3(nullPos.x,
					nullPos.y + Mathf.Sin(actJumpProgress) * jumpHeight[actJumpHeight], nullPos.z);
				// Only the camera of the current height moves; its offset is scaled by
				// camJumpHeight.
				Vector3 actCamPosition = camPositions[actJumpHeight];
				actCamPosition.y += Mathf.Sin(actJumpProgress) * camJumpHeight[actJumpHeight];
				cams[actJumpHeight].transform.position = actCamPosition;
			}
		}
	}
	
	void Update()
	{
		rectBgBars[0].Update();
		rectBgBars[1].Update();
	}
	
	public void OnSwipe(SwipeGesture _gesture)
	{
		if (trickActive)
		{
			for (int i = 0; i < gesturesPerTrick; i++)
			{
				// Only the first empty slot is judged, then the loop breaks, so each swipe fills
				// exactly one slot in order.
				if (gestureStates[i] == GestureState.empty)
				{
					if ((_gesture.Direction == FingerGestures.SwipeDirection.Up && trickGestures[i] == 0 ) ||
						(_gesture.Direction == FingerGestures.SwipeDirection.Right && trickGestures[i] == 1 ) ||
						(_gesture.Direction == FingerGestures.SwipeDirection.Down && trickGestures[i] == 2 ) ||
						(_gesture.Direction == FingerGestures.SwipeDirection.Left && trickGestures[i] == 3 ))
					{
						gestureStates[i] = GestureState.complete;
						// trickCompleted is set only when the last slot matches, even if an
						// earlier slot went wrong; trickFailed records that case separately.
						if (i + 1 == gesturesPerTrick)
						{
							trickCompleted = true;
						}
						if (sndGestureGood != null)
						{
							GetComponent<AudioSource>().PlayOneShot(sndGestureGood);
						}
					}
					else
					{
						gestureStates[i] = GestureState.wrong;
						trickFailed = true;
						if (sndGestureBad != null)
						{
							GetComponent<AudioSource>().PlayOneShot(sndGestureBad);
						}
					}
					
					break;
				}
			}
		}
	}
	
	void OnGUI()
	{
		// The progress display is drawn even in deco mode; the rest of the GUI is not.
		Game.GetProgress().Draw(true, true);

		if (!UserDecoManager.decoMode)
		{
			GuiScaling.SetScaling(true);
			
			GUI.DrawTexture(rectBgBars[0].GetRect(), texBarBg);
			GUI.DrawTexture(rectBgBars[1].GetRect(), texBarBg);
			
			int height;
			// Bar fill follows the bounce and the jump level. Example: level 1, texBar 200 tall
			// and progress π/2 give 200 × 0.5 × 1 = 100.
			switch(actJumpHeight)
			{
				case 1: height = Mathf.FloorToInt(texBar.height * 0.5f * Mathf.Sin(actJumpProgress)); break;
				case 2: height = Mathf.FloorToInt(texBar.height * 0.75f * Mathf.Sin(actJumpProgress)); break;
				case 3: height = Mathf.FloorToInt(texBar.height * Mathf.Sin(actJumpProgress)); break;
				default: height = Mathf.FloorToInt(texBar.height * 0.25f * Mathf.Sin(actJumpProgress)); break;
			}			
			
			// Offsetting y by the unfilled part makes the bar grow upward from its bottom.
			GUI.DrawTexture(new Rect(rectBgBars[0].GetRect().x + offsetBar.x, rectBgBars[0].GetRect().y + offsetBar.y + (texBar.height - height),
										texBar.width, height), texBar);
			GUI.DrawTexture(new Rect(rectBgBars[1].GetRect().x + offsetBar.x, rectBgBars[1].GetRect().y + offsetBar.y + (texBar.height - height),
										texBar.width, height), texBar);
			
			// The bottom symbols light up only during down2up, the moment a tap is accepted.
			GUI.DrawTexture(barIcon[1], (state == FlightState.down2up ? texSymbol : texSymbolOff));
			GUI.DrawTexture(barIcon[3], (state == FlightState.down2up ? texSymbol : texSymbolOff));
			
			// Draw hint
			if (showHelp && state == FlightState.down2up)
			{
				GUI.DrawTexture(rectHelp, texHelp);
			}
			
			// Draw Trick symbols
			if (trickActive)
			{
				for (int i = 0; i < gesturesPerTrick; i++)
				{
					if (gestureStates[i] == GestureState.wrong)
					{
						GUI.DrawTexture(rectSymbols[i], texGesturesWrong[trickGestures[i]]);
					}
					else if (gestureStates[i] == GestureState.complete)
					{
						GUI.DrawTexture(rectSymbols[i], texGesturesComplete[trickGestures[i]]);
					}
					else
					{
						GUI.DrawTexture(rectSymbols[i], texGestures[trickGestures[i]]);
					}
				}
			}	
			
			GuiScaling.SetScaling(false);
		}
	}
	
	public override void OnIdleAnimation()
	{
		// don't play idle anims
	}
	
	public override void DeInit()
	{
		Destroy(gameObject);
	}
	
	public override void OnItemDrag(InteractionItem _item)
	{
		// don't accept items
	}
	
	public override void OnItemDrop(InteractionItem _item, Vector2 _position)
	{
		// don't accept items
	}
	
	public override void OnItemCancel(InteractionItem _item)
	{
		// don't accept items
	}
	
	public override void OnActionComplete()
	{
		// nothing to do
	}
	
	public void OnGetFocus()
	{
		// A tap during down2up reaches this branch with inGame priority.
		if ( FocusManager.GetFocusPriority() == FocusPriority.inGame )
		{
			wasClicked = true;
			if (sndJumpGood != null)
			{
				GetComponent<AudioSource>().PlayOneShot(sndJumpGood);
			}
			// Focus is released at once so later taps can request it again.
			FocusManager.ReleaseFocus();	
		}
		else if (FocusManager.GetFocusPriority() == FocusPriority.gameButton)
		{
			if (selectedButton == Buttons.btnMap)
			{
				Game.PlayButtonSound();
				Game.ShowMap(true);
			}
			FocusManager.ReleaseFocus();	
		}
	}

	public override bool StandardButtonsVisible()
	{
		if (Game.GetDog() == null)
		{
			return false;
		}
		
		if (Map.IsVisible())
		{
			return false;
		}
		
		if (Help.IsVisible())
		{
			return false;
		}
		
		return true;
	}

	public void OnFingerDown(FingerDownEvent _event)
	{
		// Only the first finger is handled.
		if (_event.Finger.Index != 0)
		{
			return;
		}
		
		// do not interact when map is visible
		if (Map.IsVisible() || Help.IsVisible())
		{
			return;
		}
				
		// Outside the down2up window, or outside rectClick, a tap has no effect.
		if (state == FlightState.down2up && GuiScaling.IsFingerInScaledRect(_event.Position, rectClick))
		{
			FocusManager.RequestFocus(gameObject, FocusPriority.inGame);
		}
	}

	public override void OnEscape()
	{
		// can't return to InGameMenu
	}
	
	public override void OnAnimationComplete(string _id)
	{
		// Runs at each landing and chooses the next jump height.
		if (_id.CompareTo("edit_trampolin_idle_DownToUp") == 0)
		{
			// Success raises the level by one, a miss drops it to the ground. Example: 2 + 1 = 3;
			// without a tap or trick, 2 - 10 = -8 is clamped to 0.
			actJumpHeight = Mathf.Clamp(actJumpHeight + ((wasClicked || trickCompleted) ? 1 : -10), 0, 3);
			// The camera target follows the new height.
			CameraControl.SetTargetGameObject(cams[actJumpHeight]);
			wasClicked = false;
			if (actJumpHeight == 3)
			{
				showHelp = false;
				// A trick is rewarded only if the sequence was fully matched with no wrong swipe;
				// a failed or unfinished one gets a fresh sequence at the next top-height landing.
				if (trickActive && trickCompleted && !trickFailed)
				{
					Game.GetDog().PlayAnimation("trampolin_" + Random.Range(1, numAvailableTricks + 1).ToString(), false);
					Game.GetProgress().AddXP(xp, XPType.fun);
					trickActive = false;
					trickCompleted = false;
					skipUpToDown = true;
				}
				else
				{
					Game.GetDog().PlayAnimation("trampolin_up", true);
					CreateTrick();
				}
			}
			else if (hideGUI && CameraControl.IsTargetReached())
			{
				Game.GetDog().PlayAnimation("trampolin_up", true);
				hideGUI = false;
			}
			else
			{
				// Any other landing below the top height ends an active trick.
				Game.GetDog().PlayAnimation("trampolin_up", true);
				trickActive = false;
			}
			state = FlightState.up;
		}
		else if (_id.CompareTo("edit_trampolin_idle_UpToDown") == 0)
		{
			// After the up-to-down transition the looping fall animation takes over.
			Game.GetDog().PlayAnimation("trampolin_down", true);
			state = FlightState.down;
		}
	}
	
	private void CreateTrick()
	{

		// Resets all trick flags so results from the last sequence do not carry over.
		trickActive = true;
		trickCompleted = false;
		trickFailed = false;
		trickGestures = new List<int>();
		gestureStates = new List<GestureState>();
		for (int i = 0; i < gesturesPerTrick; i++)
		{
			// The int overload of Random.Range excludes the upper bound, so codes are 0 to 3.
			trickGestures.Add(Random.Range(0,4));
			gestureStates.Add(GestureState.empty);
		}
	}
	
	public override bool IsInIdleState()
	{
		// Idle only on the ground with the camera settled.
		return (actJumpHeight == 0) && CameraControl.IsTargetReached();
	}
	
	public override void OnDecoMode(bool _decoActive)
	{
		// Entering deco mode puts the dog back on the ground at the start of a rise.
		if (_decoActive)
		{
			actJumpHeight = 0;
			actJumpProgress = 0.0f;
			state = FlightState.up;
			Game.GetDog().PlayAnimation("trampolin_up", true);
		}
		else
		{
			Game.GetDog().StopAnimation();
		}
	}
}
