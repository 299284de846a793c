/*
 * Runs the default play screen with the dog: taps and swipes on the dog, toys and food dragged
 * from the inventory, and pending gifts become dog animations, XP and per-action counters. Input
 * handlers only record what was asked (lastAction together with lastSwipeAction or lastGivenItem)
 * and request focus. OnGetFocus then plays the animation or switches to the stroke minigame, and
 * OnActionComplete awards XP and clears lastAction. Update checks the dog's state each frame to
 * spawn gifts, pass drags to OnItemDrag, time a held drag over the dog toward stroking, and bark
 * after a quiet spell. A toy given to the dog lives in lastToy until the next action, idle
 * animation or teardown destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinigameStd : IMinigame
{
    /// <summary>
    /// Instantiated for an outstanding gift in Update; the instance is held in objectGift until
    /// OnGiftCollected clears it.
    /// </summary>
    public GameObject prefabGift;

    public string stdDragAni;
    public string stdDragLoopAni;
    public string stdCancelAni;
    /// <summary>
    /// Seconds a drag that began on the dog must last before Update asks for focus to switch to
    /// stroking; taps and swipes are ignored once wantsStrokeCounter reaches it.
    /// </summary>
    public float dragToStrokeTime;
    /// <summary>
    /// Seconds without a drag over the dog before Update plays the bark animation; the timer
    /// restarts after each bark, gift collection, completed item action and handled focus request.
    /// </summary>
    public float barkOnIdleTime;

    public string idFirstDeco;
    public Sprite spriteFirstDeco;

    /// <summary>
    /// Each SwipeAction supplies the animation played in OnGetFocus and the love XP given in
    /// OnActionComplete, which tells them apart by reference to count them.
    /// </summary>
    public SwipeAction swipeUp;
    public SwipeAction swipeDown;
    public SwipeAction swipeLeft;
    public SwipeAction swipeRight;
    public SwipeAction swipeTap;

    public AudioClip soundGifts;

    /// <summary>
    /// Indices into trackActions; numTrackActions comes last, so its value equals the number of
    /// real entries and sizes the array.
    /// </summary>
    private enum TrackActions
    {
        food = 0,
        toy,
        swipeLeft,
        swipeUp,
        swipeRight,
        swipeDown,
        tap,
        numTrackActions
    }

    private int[] trackActions = new int[(int)TrackActions.numTrackActions];

    /// <summary>
    /// Set only by a successful drop; OnActionStart and OnActionComplete read it to choose between
    /// toy and food handling.
    /// </summary>
    private IItemData lastGivenItem;
    private SwipeAction lastSwipeAction;
    /// <summary>
    /// Kind of action waiting for completion; undef means none, and OnActionComplete resets it to
    /// undef so XP is given once per action.
    /// </summary>
    private ActionType lastAction;

    /// <summary>
    /// Scene copy of the most recently given toy; every new drop, idle animation, swipe animation,
    /// toy completion and teardown destroys the old one first, so at most one exists.
    /// </summary>
    private GameObject lastToy;

    /// <summary>
    /// Seconds since a drag that began on the dog started; it keeps its value after the drag ends
    /// until the next drag start resets it.
    /// </summary>
    private float wantsStrokeCounter;
    private bool dragOverDog;

    private enum Buttons
    {
        btnNone,
        btnSleep,
        btnMap,
    };

    private Buttons selectedButton;

    private float barkTimer;

    private GameObject objectGift;

    public void Awake()
    {
        Init();
    }

    private void Start()
    {
        Inventory.Show(true, Inventory.Mode.standard);

        barkTimer = 0;

        // The first decoration is dropped at most once: the flag is set right after, and a player
        // who already owns it gets none.
        if (Items.startUpItemsPlaced == false && !Items.IsInInventory(idFirstDeco))
        {
            FlyingItemManager.DropItem(idFirstDeco, spriteFirstDeco, new Vector3(0, 1.1f, 0), Minigames.MinigameStd);
            Items.startUpItemsPlaced = true;
        }

        Game.UpdateDate();        
    }

    private void OnDestroy()
    {
        if (lastToy != null)
        {
            Destroy(lastToy);
            lastToy = null;
        }

        if (objectGift != null)
        {
            Destroy(objectGift);
        }

        // Collects the session counters as strings keyed by name: the action count, the XP value
        // and one entry per TrackActions slot.
        var trackingData = new Dictionary<string, string>();

        trackingData.Add("actions", numActions.ToString());
        trackingData.Add("xp", Game.GetProgress().GetAndResetTrackXP().ToString());

        trackingData.Add("food", trackActions[(int)TrackActions.food].ToString());
        trackingData.Add("toy", trackActions[(int)TrackActions.toy].ToString());
        trackingData.Add("swipeDown", trackActions[(int)TrackActions.swipeDown].ToString());
        trackingData.Add("swipeUp", trackActions[(int)TrackActions.swipeUp].ToString());
        trackingData.Add("swipeLeft", trackActions[(int)TrackActions.swipeLeft].ToString());
        trackingData.Add("swipeRight", trackActions[(int)TrackActions.swipeRight].ToString());
        trackingData.Add("tap", trackActions[(int)TrackActions.tap].ToString());
    }

    private void Update()
    {
        if (Game.GetDog().GetState() == DogState.idle)
        {
            // A gift takes priority over a drag and spawns only while the dog idles, the camera
            // has settled and no gift object exists, so one gift is on screen at a time; the
            // inventory stays hidden until an action or idle animation shows it again.
            if (Game.GetProgress().IsGiftOutstanding() && CameraControl.IsTargetReached() && objectGift == null)
            {
                Game.GetDog().PlayAnimation("get_gift", false);

                objectGift = Instantiate(prefabGift);

                Inventory.Show(false, Inventory.Mode.standard);
            }
            else if (Inventory.GetDragItem() != null)
            {
                // Only toys and food trigger the drag animations here; OnItemDrag repeats the same
                // check.
                if (Inventory.GetDragItem() as ItemToy || Inventory.GetDragItem() as ItemFood)
                {
                    OnItemDrag(Inventory.GetDragItem());
                }
            }
        }
        else if (Game.GetDog().GetState() == DogState.waitingForItem && Inventory.GetDragItem() == null)
        {
            // The dog was waiting for an item but no drag is in progress any more, so it goes back
            // to its idle animation.
            Game.GetDog().PlayAnimation(idleAnimation, false);
        }

        if (dragOverDog)
        {
            wantsStrokeCounter += Time.deltaTime;

            // Focus is requested in every frame the condition holds; OnGetFocus checks the same
            // counter and dragOverDog to switch to stroking. Example: with dragToStrokeTime 1.5, a
            // finger held on the idle dog for just over 1.5 s starts the stroke minigame.
            if (wantsStrokeCounter > dragToStrokeTime &&
                Game.GetDog().GetState() == DogState.idle && Inventory.IsAtPosition())
            {
                FocusManager.RequestFocus(gameObject, FocusPriority.high);
            }
            else if (Game.GetDog().GetState() != DogState.idle ||
                     Inventory.IsAtPosition() == false)
            {
                // If the dog leaves idle or the inventory moves, the held drag stops counting
                // toward stroking until a new drag starts.
                dragOverDog = false;
            }
        }
        else
        {
            // The bark timer runs only while no drag is held on the dog; with barkOnIdleTime 10
            // the dog barks about every 10 s of such time unless something resets it.
            barkTimer += Time.deltaTime;

            if (barkTimer > barkOnIdleTime)
            {
                Game.GetDog().PlayAnimation("bark", false);
                barkTimer = 0;
            }
        }
    }

    private void OnEnable()
    {
        GetComponent<TapRecognizer>().OnGesture += OnTap;
        GetComponent<DragRecognizer>().OnGesture += OnDrag;
        GetComponent<SwipeRecognizer>().OnGesture += OnSwipe;
    }

    public void OnDrag(DragGesture _gesture)
    {
        if (_gesture.Phase == ContinuousGesturePhase.Started)
        {
            // Only drags that start on the dog can lead to stroking; moving onto the dog later
            // does not count.
            dragOverDog = Game.IsOverDog(_gesture.Position);
            wantsStrokeCounter = 0;
        }
        else if (_gesture.Phase == ContinuousGesturePhase.Ended)
        {
            dragOverDog = false;
        }
    }

    public override void DeInit()
    {
        Destroy(gameObject);
    }

    public override void OnItemDrag(InteractionItem _item)
    {
        // Anything other than a toy or food makes the dog bark instead of reacting.
        if (!(_item as ItemToy) && !(_item as ItemFood))
        {
            Game.GetDog().PlayAnimation("bark", false);
            return;
        }

        if (Game.GetDog().GetState() == DogState.idle)
        {
            // The item's own drag animations are used when their names are non-empty; otherwise
            // the standard ones play.
            Game.GetDog().PlayAnimation((_item.dragAni.Length > 0) ? _item.dragAni : stdDragAni, false);
            Game.GetDog().PlayAnimation((_item.dragLoopAni.Length > 0) ? _item.dragLoopAni : stdDragLoopAni, true);
        }
    }

    public override void OnItemDrop(InteractionItem _item, Vector2 _position)
    {
        if (!(_item as ItemToy) && !(_item as ItemFood))
        {
            GetComponent<AudioSource>().PlayOneShot(wrongItemSound);
            return;
        }

        // A drop away from the dog is handled as a cancel.
        if (Game.IsOverDog(_position) == false)
        {
            OnItemCancel(_item);
            return;
        }

        // A drop counts only while the dog waits for an item; in any other state nothing happens
        // and the item is not used up.
        if (Game.GetDog().GetState() == DogState.waitingForItem)
        {
            if (lastToy != null)
            {
                Destroy(lastToy);
                lastToy = null;
            }

            if (_item as ItemToy)
            {
                lastToy = Instantiate(((ItemToy)_item).toyObject);
                // A toy with a parent bone is snapped to that bone's position and rotation and
                // parented to it so it moves with the dog; with visibilityDelay it stays hidden
                // until OnActionStart.
                if (((ItemToy)_item).parentBone != DogBone.undef)
                {
                    var goBone = Game.GetDog().GetBone(((ItemToy)_item).parentBone);

                    lastToy.transform.position = goBone.transform.position;
                    lastToy.transform.rotation = goBone.transform.rotation;
                    lastToy.transform.parent = goBone.transform;

                    if (((ItemToy)_item).visibilityDelay == true)
                    {
                        lastToy.gameObject.SetActive(false);
                    }
                }
            }

            Game.GetDog().PlayAnimation(_item.dropAni, false);

            // The item is recorded before it is used up so OnActionComplete can award its XP
            // later; the inventory is reloaded on defaultItemTab and hidden while the dog reacts.
            lastGivenItem = _item;
            lastAction = ActionType.item;

            Game.GetItems().UseInventoryItem(_item);
            Inventory.Reload(defaultItemTab);
            Inventory.Show(false, Inventory.Mode.standard);
        }
    }

    public override void OnItemCancel(InteractionItem _item)
    {
        if (Game.GetDog().GetState() == DogState.waitingForItem)
        {
            Game.GetDog().PlayAnimation((_item.cancelAni.Length > 0) ? _item.cancelAni : stdCancelAni, false);
        }
    }

    public override void OnIdleAnimation()
    {
        // Returning to idle ends any toy play: the toy is removed and the inventory shown again if
        // it is hidden.
        if (lastToy != null)
        {
            Destroy(lastToy);
            lastToy = null;
        }

        if (Inventory.IsVisible() == false)
        {
            Inventory.Show(true, Inventory.Mode.standard);
        }
    }

    public void OnSwipe(SwipeGesture _gesture)
    {
        // Swipes are ignored in deco mode, during an inventory drag, when they start off the dog,
        // while the dog is not idle, and when the current drag has already lasted long enough to
        // mean stroking.
        if (UserDecoManager.decoMode == true)
        {
            return;
        }

        if (Inventory.GetDragItem() != null)
        {
            return;
        }
        if (Game.IsOverDog(_gesture.StartPosition) == false)
        {
            return;
        }
        if (Game.GetDog().GetState() != DogState.idle)
        {
            return;
        }
        if (wantsStrokeCounter >= dragToStrokeTime)
        {
            return;
        }

        // A direction outside these four cases keeps the previous lastSwipeAction but still marks
        // a swipe as pending.
        switch (_gesture.Direction)
        {
            case FingerGestures.SwipeDirection.Down:
                lastSwipeAction = swipeDown;
                break;
            case FingerGestures.SwipeDirection.Up:
                lastSwipeAction = swipeUp;
                break;
            case FingerGestures.SwipeDirection.Left:
                lastSwipeAction = swipeLeft;
                break;
            case FingerGestures.SwipeDirection.Right:
                lastSwipeAction = swipeRight;
                break;
        }
        lastAction = ActionType.swipe;

        // The animation is not played here; OnGetFocus plays it once focus is granted.
        FocusManager.RequestFocus(gameObject, FocusPriority.high);
    }

    public void OnTap(TapGesture _gesture)
    {
        // Taps use the same guards as swipes except the drag check, and are recorded as a swipe
        // with swipeTap.
        if (UserDecoManager.decoMode == true)
        {
            return;
        }

        if (Game.IsOverDog(_gesture.Position) == false)
        {
            return;
        }
        if (Game.GetDog().GetState() != DogState.idle)
        {
            return;
        }
        if (wantsStrokeCounter >= dragToStrokeTime)
        {
            return;
        }

        lastSwipeAction = swipeTap;
        lastAction = ActionType.swipe;

        FocusManager.RequestFocus(gameObject, FocusPriority.high);
    }

    public void OnGiftCollected()
    {
        Gift gift = Game.GetProgress().OnGiftCollected();

        // Clearing objectGift lets Update spawn the next gift if another is outstanding.
        objectGift = null;

        GetComponent<AudioSource>().PlayOneShot(soundGifts);

        // Items fly out from the scene object named box_jointbox, one drop per unit: a gift entry
        // with count 3 drops three copies of that item.
        var objDispenser = GameObject.Find("box_jointbox");

        foreach (var invItem in gift.items)
        {
            for (int i = 0; i < invItem.count; ++i)
            {
                FlyingItemManager.DropItem(invItem.item.id, invItem.item.sprite, objDispenser.transform.position, Minigames.MinigameStd);
            }
        }

        Inventory.Reload(defaultItemTab);

        // Restarting the bark timer keeps the dog from barking right after the gift.
        barkTimer = 0;

        // Tracking
        var trackingData = new Dictionary<string, string>();

        trackingData.Add("Level", Game.GetProgress().GetGiftsCollected().ToString());

        trackingData.Add("Food (Inventory)", Game.GetItems().CountFoodInInventory().ToString());
        trackingData.Add("Toys (Inventory)", Game.GetItems().CountToysInInventory().ToString());
        trackingData.Add("Wash (Inventory)", Game.GetItems().CountWashInInventory().ToString());
        trackingData.Add("Costumes (Inventory)", Game.GetItems().CountCostumesInInventory().ToString());
        trackingData.Add("Disco (Inventory)", Game.GetItems().CountDiscoInInventory().ToString());
        trackingData.Add("Deco (Inventory)", Game.GetItems().CountDecoInInventory().ToString());
    }

    public void OnGetFocus()
    {
        // High priority is what this class requests for swipes, taps and held drags; superHigh is
        // handled as a press of selectedButton.
        if (FocusManager.GetFocusPriority() == FocusPriority.high)
        {
            // The request is carried out only while the dog idles, no gift waits and the inventory
            // is in place; otherwise focus is just released.
            if (Game.GetDog().GetState() == DogState.idle && !Game.GetProgress().IsGiftOutstanding() && Inventory.IsAtPosition())
            {
                // A drag held on the dog past dragToStrokeTime switches to the stroke minigame;
                // any other high request plays the pending swipe or tap animation and releases
                // focus.
                if (dragOverDog && wantsStrokeCounter > dragToStrokeTime)
                {
                    Game.SetMinigame(Minigames.MinigameStroke);
                }
                else
                {
                    if (lastToy != null)
                    {
                        Destroy(lastToy);
                        lastToy = null;
                    }

                    Inventory.Show(false, Inventory.Mode.standard);
                    Game.GetDog().PlayAnimation(lastSwipeAction.animName, false);
                    FocusManager.ReleaseFocus(null);
                }

                barkTimer = 0;
            }
            else
            {
                FocusManager.ReleaseFocus(null);
            }
        }
        else if (FocusManager.GetFocusPriority() == FocusPriority.superHigh)
        {
            if (selectedButton == Buttons.btnSleep)
            {
                Game.SetMinigame(Minigames.MinigameSleep);
            }
            else if (selectedButton == Buttons.btnMap)
            {
                Game.ShowMap(true);
            }

            Game.PlayButtonSound();

            FocusManager.ReleaseFocus(null);
        }

        // A pending action completes here only once the dog is idle again and the inventory is in
        // place.
        if (lastAction != ActionType.undef &&
            Game.GetDog().GetState() == DogState.idle &&
            Inventory.IsAtPosition())
        {
            OnActionComplete();
        }
    }

    public override void OnActionStart()
    {
        // Shows a toy hidden by visibilityDelay when its action starts.
        if (lastGivenItem as ItemToy && lastToy != null)
        {
            lastToy.gameObject.SetActive(true);
        }
    }

    public override void OnActionComplete()
    {
        switch (lastAction)
        {
            case ActionType.item:
                if (lastGivenItem as ItemFood)
                {
                    GameObject goParticle = Game.InstantiateParticleEffect(((ItemFood)lastGivenItem).particle);
                    // The particle is moved to the food's bone only when one is set; otherwise it
                    // stays where InstantiateParticleEffect placed it.
                    if (goParticle != null && ((ItemFood)lastGivenItem).particleParent != DogBone.undef)
                    {
                        goParticle.transform.position = Game.GetDog().GetBone(((ItemFood)lastGivenItem).particleParent).transform.position;
                    }

                    Game.GetProgress().AddXP(((ItemFood)lastGivenItem).xpBonus, XPType.food);
                    ++numActions;

                    ++trackActions[(int)TrackActions.food];
                }
                else if (lastGivenItem as ItemToy)
                {
                    if (lastToy != null)
                    {
                        Destroy(lastToy);
                        lastToy = null;
                    }

                    Game.GetProgress().AddXP(((ItemToy)lastGivenItem).xpBonus, XPType.fun);
                    ++numActions;

                    ++trackActions[(int)TrackActions.toy];
                }

                Inventory.Show(true, Inventory.Mode.standard);
                barkTimer = 0;
                break;

            case ActionType.swipe:
                Inventory.Show(true, Inventory.Mode.standard);
                Game.GetProgress().AddXP(lastSwipeAction.xpBonus, XPType.love);
                ++numActions;

                // Counters are matched by reference in this order, so if two directions share one
                // SwipeAction object, their swipes count under the first match.
                if (lastSwipeAction == swipeUp)
                {
                    ++trackActions[(int)TrackActions.swipeUp];
                }
                else if (lastSwipeAction == swipeDown)
                {
                    ++trackActions[(int)TrackActions.swipeDown];
                }
                else if (lastSwipeAction == swipeRight)
                {
                    ++trackActions[(int)TrackActions.swipeRight];
                }
                else if (lastSwipeAction == swipeLeft)
                {
                    ++trackActions[(int)TrackActions.swipeLeft];
                }
                else if (lastSwipeAction == swipeTap)
                {
                    ++trackActions[(int)TrackActions.tap];
                }
                break;
        }

        // Cleared after every completion, so a later focus event cannot complete the same action
        // twice.
        lastAction = ActionType.undef;
    }

    public void OnSleepIn()
    {
        Game.GetDog().StopAnimation();
        Game.GetDog().PlayAnimation("idle", true);
    }

    public override bool StandardButtonsVisible()
    {
        // The buttons show only when every check passes: a dog exists, the camera has settled, no
        // map or help is open, the inventory is in place and the dog is not busy; the null check
        // comes first because the last check uses the dog.
        if (Game.GetDog() == null)
        {
            return false;
        }

        if (CameraControl.IsTargetReached() == false)
        {
            return false;
        }

        if (Map.IsVisible() == true)
        {
            return false;
        }

        if (Help.IsVisible() == true)
        {
            return false;
        }

        if (Inventory.IsAtPosition() == false)
        {
            return false;
        }

        if (Game.GetDog().GetState() == DogState.busy)
        {
            return false;
        }

        return true;
    }

    public override void OnEscape()
    {
    }

    public override bool IsInIdleState()
    {
        // Idle here means only that the inventory is in place and the camera has reached its
        // target; the dog's state is not checked.
        return (Inventory.IsAtPosition() && CameraControl.IsTargetReached());
    }
}
