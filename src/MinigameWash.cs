/*
 * Drives the washing minigame: an inventory item dragged onto the dog starts a timed wash step,
 * and wiping over the screen fills it. OnItemDrag checks the item type against the current state,
 * sets washActive and maxWashDuration, spawns particles and loops the item's sound. OnDrag marks
 * movement and moves the particles; Update adds time only in frames with movement, drains it after
 * a pause, and advances the state once the step's duration is reached. Shampoo is handled only by
 * OnItemDrop and changes the scrub particles.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The dog goes dirty → wet (shower), wet → scrub (sponge, optionally after shampoo), scrub → dirty
/// (towel). Each step needs its own amount of drag time.
/// </summary>
public class MinigameWash : IMinigame
{
	// Public members
	
	public string cameraPosition2 = null;
	public string cameraPosition3 = null;
	public GameObject wetParticlePrefab = null;
	public GameObject scrubParticlePrefab = null;
	public GameObject dryParticlePrefab = null;
	public float wetDuration;
	public float scrubDuration;
	public float dryDuration;
	public string wetAnimation = null;
	public string scrubAnimation = null;
	public string dryAnimation = null;
	public float noWashDelay;
	public float noWashFactor;
	
	// Private members
	
	private enum Buttons {btnNone, btnMap};
	private Buttons selectedButton = Buttons.btnNone;
	
	/// <summary>
	/// Ring buffer of the last 20 drag distances; lastFingerIndex is the next slot to write.
	/// </summary>
	private float[] fingerDeltas = new float[20];
	private int lastFingerIndex;
	private bool fingerMoved;
	private GameObject actParticleInstance;
	private ParticleSystem actParticleSystem;
	private Vector3 actParticleStartPos;
	
	/// <summary>
	/// True from a successful OnItemDrag until the step finishes or the drag item disappears.
	/// </summary>
	private bool washActive;
	/// <summary>
	/// Time spent wiping in the current step; maxWashDuration is the target it is measured against.
	/// </summary>
	private float washDuration;
	private float maxWashDuration;
	private float noWashDuration;
	/// <summary>
	/// Set by dropping shampoo in the wet state and cleared when the towel step ends, so each cycle
	/// takes at most one shampoo.
	/// </summary>
	private ItemWash usedShampoo;

	private WashState state;
	
	void Awake()
	{
		Init();
	}
	
	void Start()
	{
		Game.GetStrokeBar().Show(false);
		Inventory.Show(true, Inventory.Mode.standard);		
	}
	
	void OnDestroy()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		// The action count and XP are read into a dictionary when the minigame is destroyed.
		dict.Add("actions", numActions.ToString());
		dict.Add("xp", Game.GetProgress().GetAndResetTrackXP().ToString());

		Game.GetStrokeBar().Show(false);
		if (actParticleInstance != null)
		{
			// A running particle effect would outlive the minigame otherwise.
			Destroy(actParticleInstance);
		}
	}
	
	void Update()
	{
		// is drag canceled?
		if (washActive && (Inventory.GetDragItem() == null))
		{
			Game.GetStrokeBar().Show(false);
			Inventory.Show(true, Inventory.Mode.standard);
			Game.GetDog().PlayAnimation("idle", false);
			washActive = false;
			GetComponent<AudioSource>().Stop();
			
			if (actParticleSystem != null)
			{
				actParticleSystem.enableEmission = false;
			}
			
			return;
		}
		
		if (washActive && fingerMoved)
		{
			// One frame's time is added per frame with movement, however many drag events came in.
			washDuration += Time.deltaTime;
			noWashDuration = 0.0f;
			fingerMoved = false;
		
			// next step?
			bool changeState = false;
			// The cast holds because washActive is only set in OnItemDrag for ItemWash items.
			ItemWash usedItem = (ItemWash)Inventory.GetDragItem();
			
			switch (state)
			{
				case WashState.dirty:
					if (washDuration >= wetDuration)
					{
						numActions++;
						changeState = true;
						state = WashState.wet;
					}
					break;
				case WashState.wet:
					// Each state is compared with the duration of the step that leaves it,
					// matching maxWashDuration set in OnItemDrag.
					if (washDuration >= scrubDuration)
					{
						numActions++;
						changeState = true;
						state = WashState.scrub;
					}
					break;
				case WashState.scrub:
					if (washDuration >= dryDuration)
					{
						numActions++;
						changeState = true;
						usedShampoo = null;
						state = WashState.dirty;
					}
					break;
				case WashState.dry:
					// do nothing...
					break;
			}
			
			if (changeState)
			{
				// XP comes from the dragged item's xpBonus.
				Game.GetProgress().AddXP(usedItem.xpBonus, XPType.clean);
				GetComponent<AudioSource>().Stop();
				washActive = false;
				
				// next stage finished...
				Game.GetStrokeBar().Show(false);
				Game.GetDog().PlayAnimation("idle", true);
				Game.InstantiateParticleEffect("particle_hearts");
				Inventory.Show(true, Inventory.Mode.standard);

				if (actParticleSystem != null)
				{
					actParticleSystem.enableEmission = false;
				}
			}
		}
		// no significant movement since some time
		else if (washDuration > 0.0f) 
		{
			noWashDuration += Time.deltaTime;
			if (noWashDuration >= noWashDelay)
			{
				// after a pause of noWashDelay the step drains at noWashFactor per second
				washDuration -= Time.deltaTime * noWashFactor;
			}
			
			if (washDuration <= 0.0f)
			{
				washDuration = 0.0f;
			}
		}
		
		if (washActive)
		{
			// Progress is capped at 1. Example: 1.5 s of 3 s shows 0.5.
			Game.GetStrokeBar().SetProgress(((washDuration <= maxWashDuration) ? (washDuration / maxWashDuration) : 1.0f));
		}
	}
	
	void OnEnable()
	{
		GetComponent<DragRecognizer>().OnGesture += OnDrag;
	}
	
	public void OnDrag(DragGesture _gesture)
	{
		if (_gesture.Phase == ContinuousGesturePhase.Updated && washActive)
		{
			// Maps the finger to -0.5..0.5 of the screen. Example: three quarters across adds 0.25
			// to the particle start x; only x is used.
			Vector3 currentPositionRelative = new Vector3(_gesture.Position.x / GuiScaling.realWidth - 0.5f, _gesture.Position.y / GuiScaling.realHeight - 0.5f, 0.0f);
			
			if (actParticleSystem != null)
			{
				Vector3 newPos = actParticleStartPos;
				newPos.x += currentPositionRelative.x;
				actParticleSystem.transform.localPosition = newPos;

				// Particles are emitted only while the finger is over the dog.
				actParticleSystem.enableEmission = Game.IsOverDog(_gesture.Position);
			}
			
			AddFingerDelta(_gesture.DeltaMove.magnitude);
			
			fingerMoved = true;
		}
	}
	
	private void AddFingerDelta(float _delta)
	{
		// Writes first, then wraps the index to 0 once it reaches 20.
		fingerDeltas[lastFingerIndex] = _delta;
		
		// overflow?
		lastFingerIndex++;
		if (lastFingerIndex >= fingerDeltas.Length)
		{
			lastFingerIndex = 0;
		}
	}
	
	public void UpdateFingerSpeedTracking()
	{
		// Records a zero when the finger stayed still. It also clears fingerMoved, which Update
		// reads, so calling this before Update in a frame keeps that frame from counting.
		if (!fingerMoved)
		{
			AddFingerDelta(0.0f);
		}
		fingerMoved = false;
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
		// Non-wash items and shampoo are ignored here with no reaction; shampoo is applied in
		// OnItemDrop.
		if (!(_item is ItemWash) || ((ItemWash)_item).type == WashItemType.shampoo)
		{
			// must be a wash item
			return;
		}

		// Any previous effect is removed before a new one may be spawned.
		if (actParticleInstance != null)
		{
			Destroy(actParticleInstance);
			actParticleInstance = null;
		}
		
		switch (state)
		{
			case WashState.dirty:
				if (((ItemWash)_item).type == WashItemType.shower)
				{
					Game.GetStrokeBar().Show(true, StrokeMode.wet);
					Inventory.Show(false, Inventory.Mode.standard);
					washActive = true;
					maxWashDuration = wetDuration;
					if (wetParticlePrefab != null)
					{
						actParticleInstance = Instantiate(wetParticlePrefab);
					}
					Game.GetDog().PlayAnimation(wetAnimation, true);
				}
				break;
			case WashState.wet:
				if (((ItemWash)_item).type == WashItemType.sponge)
				{
					Game.GetStrokeBar().Show(true, StrokeMode.scrub);
					Inventory.Show(false, Inventory.Mode.standard);
					washActive = true;
					maxWashDuration = scrubDuration;
					// A shampoo used in this cycle replaces the standard scrub effect with its own
					// prefab.
					if (usedShampoo != null && usedShampoo.particlePrefab != null)
					{
						actParticleInstance = Instantiate(usedShampoo.particlePrefab);
					}
					else if (scrubParticlePrefab != null)
					{
						actParticleInstance = Instantiate(scrubParticlePrefab);
					}
					Game.GetDog().PlayAnimation(scrubAnimation, true);
				}
				break;
			case WashState.scrub:
				if (((ItemWash)_item).type == WashItemType.towel)
				{
					Game.GetStrokeBar().Show(true, StrokeMode.dry);
					Inventory.Show(false, Inventory.Mode.standard);
					washActive = true;
					maxWashDuration = dryDuration;
					if (dryParticlePrefab != null)
					{
						actParticleInstance = Instantiate(dryParticlePrefab);
					}
					Game.GetDog().PlayAnimation(dryAnimation, true);
				}
				break;
			case WashState.dry:
				// do nothing
				break;
		}
		
		// washDuration is reset only when the item fits the state; a wrong item leaves progress
		// untouched.
		if (washActive)
		{
			if (((ItemWash)_item).sound != null)
			{
				GetComponent<AudioSource>().loop = true;
				GetComponent<AudioSource>().clip = ((ItemWash)_item).sound;
				GetComponent<AudioSource>().Play();
			}
			Game.GetStrokeBar().SetProgress(0.0f);
			washDuration = 0.0f;

			if (actParticleInstance != null)
			{
				// The prefab must carry a ParticleSystem; its start position is kept for OnDrag.
				actParticleSystem = (ParticleSystem)actParticleInstance.GetComponent(typeof(ParticleSystem));
				actParticleSystem.gameObject.SetActive(true);
				actParticleSystem.enableEmission = true;
				actParticleStartPos = actParticleSystem.transform.localPosition;
			}
		}
		else
		{
			// The item is a wash tool but not the one the current state needs.
			Game.GetDog().PlayAnimation("bark", false);
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().clip = wrongItemSound;
			GetComponent<AudioSource>().Play();
		}
	}
	
	public override void OnItemDrop(InteractionItem _item, Vector2 _position)
	{
		// fly item back if target is not the dog
		if (!Game.IsOverDog(_position))
		{
			OnItemCancel(_item);
			return;
		}

		// use shampoo if dirty
		if (state == WashState.wet && usedShampoo == null && _item is ItemWash && ((ItemWash)_item).type == WashItemType.shampoo)
		{
			usedShampoo = (ItemWash)_item;
			if (usedShampoo.sound != null)
			{
				GetComponent<AudioSource>().PlayOneShot(usedShampoo.sound);
			}
			numActions++;
			Game.GetProgress().AddXP(usedShampoo.xpBonus, XPType.undef);
			Game.GetItems().UseInventoryItem(_item);
			Inventory.Reload(defaultItemTab);
			Game.InstantiateParticleEffect("particle_hearts");
		}
		else if (!(_item is ItemWash) || ((ItemWash)_item).type == WashItemType.shampoo)
		{
			Game.GetDog().PlayAnimation("bark", false);
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().clip = wrongItemSound;
			GetComponent<AudioSource>().Play();
		}
	}
	
	public override void OnItemCancel(InteractionItem _item)
	{
		// don't handle it
	}
	
	public override void OnActionComplete()
	{
		// don't do anything when a sound has finished
	}
	
	public void OnGetFocus()
	{
		// Only game-button focus is handled here.
		if ( FocusManager.GetFocusPriority() == FocusPriority.gameButton )
		{
			if (selectedButton == Buttons.btnMap)
			{
				Game.ShowMap(true);
			}
			FocusManager.ReleaseFocus();
			Game.PlayButtonSound();
		}
	}

	/// <summary>
	/// Buttons are shown only with a dog, a settled camera, no map or help, and a dog that is not
	/// busy.
	/// </summary>
	public override bool StandardButtonsVisible()
	{
		// not in intro
		if (Game.GetDog() == null)
		{
			return false;
		}

		// no button if camera pans
		if (!CameraControl.IsTargetReached())
		{
			return false;
		}
		
		// do not show buttons when map or help is visible
		if (Map.IsVisible())
		{
			return false;
		}
		
		if (Help.IsVisible())
		{
			return false;
		}
		
		// do not interact with the dog if it does real animations!
		if (Game.GetDog().GetState() == DogState.busy)
		{
			return false;
		}
		
		return true;
	}
	
	public override void OnEscape()
	{
		// can't return to InGameMenu
	}
	
	public override bool IsInIdleState()
	{
		// Idle once the inventory is in place and the camera has reached its target.
		return Inventory.IsAtPosition() && CameraControl.IsTargetReached();
	}
}
