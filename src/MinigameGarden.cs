/*
 * Runs a garden sniffing minigame. The player holds and drags a finger, the dog turns and walks
 * toward the ground point under it, and a side bar fills as the dog nears the current target.
 * Areas and targets are handed in through AddArea and AddTarget. These fill the walkable bounds,
 * the obstacle lists and the per-kind target lists that Update and SetTarget read. Touch passes
 * through focus: OnFingerDown requests it, OnGetFocus starts movement, OnDrag steers and
 * OnFingerUp stops. Reaching a target starts a dig, poop, dirt or easter action that sets busy;
 * completion callbacks and item drops clear it, and SetTarget picks the next target.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Circular obstacle in the ground plane, built from an area's position and x scale; only x and z
/// take part in the test.
/// </summary>
public class ColCircle
{
    public Vector3 pos;
    public float powRadius;

    public ColCircle(GardenArea _area)
    {
        // Stores the squared radius so IsIn needs no square root. Example: x scale 4 gives radius
        // 2 and powRadius 4.
        powRadius = _area.transform.localScale.x * 0.5f * (_area.transform.localScale.x * 0.5f);
        pos = _area.transform.position;
    }

    public bool IsIn(Vector3 _pos)
    {
        // Squared XZ distance, boundary inclusive. Example: a point offset by (1, 1) from the
        // centre gives 2, which is inside for powRadius 4.
        return ((pos.x - _pos.x) * (pos.x - _pos.x) + (pos.z - _pos.z) * (pos.z - _pos.z)) <= powRadius;
    }
}

/// <summary>
/// Axis-aligned rectangle in the ground plane, used both for rectangular obstacles and for the
/// walkable bounds.
/// </summary>
public class ColRect
{
    public Vector3 pos;
    public Rect rect;

    public ColRect(GardenArea _area)
    {
        // Rect.y holds the world z, and the rectangle is centred on the area. Example: position
        // (10, 0, 5) with scale (4, 1, 2) covers x 8 to 12 and z 4 to 6.
        rect = new Rect(_area.transform.position.x - 0.5f * _area.transform.localScale.x, _area.transform.position.z - 0.5f * _area.transform.localScale.z, _area.transform.localScale.x, _area.transform.localScale.z);
    }

    public bool IsIn(Vector3 _pos)
    {
        // Both bounds are inclusive, so a point on an edge counts as inside.
        if(_pos.x < rect.x || _pos.x > rect.xMax)
            return false;
        if(_pos.z < rect.y || _pos.z > rect.yMax)
            return false;
        return true;
    }
}

/// <summary>
/// One gait tier. SetMoveMode picks the first entry whose range exceeds the distance to the target
/// and uses its speed, animation and loop sound.
/// </summary>
[System.Serializable]
public class MoveRange
{
    public float range;
    public float speed;
    public string animation;
    public AudioClip sound;
}

public class MinigameGarden : IMinigame
{
    public float fadeSpeed = 2f;
    public float targetRange = 0.2f;
    public float dogSpeed = 1f;
    public Texture2D texBar;
    public Texture2D texBarBg;
    public Texture2D texSymbol;
    public Texture2D texHint;
    public MoveRange[] moveRanges;
    public Vector2 offsetBar;
    public Vector2 offsetIcon;
    public Vector2 offsetHint;

    public float dogTurnSpeed = 20f;
    public float dogAcceleration = 1f;
    public AudioClip soundTarget;
    public AudioClip soundItem;
    public AudioClip idleSound;

    public float minTargetDistance = 5f;
    public float maxTargetDistance = 7.5f;

    public float maxDistanceToShow = 10f;

    public int xpDirt = 2;
    public int xpShit = 3;

    public GameObject prefabEasterGift;
    public GameObject prefabShit;

    public GameObject prefabDig;
    public GameObject prefabDigWinter;
    public string nameWinterScene = "mydog_garden_winter";

    public string aniDig = "garden_dig";
    public string aniShit = "garden_shit";
    public string aniDirt = "garden_getdirty";
    public string aniEaster = "dance_02";

    public GameObject camPosition;

    /// <summary>
    /// Distance from the dog to the current target, refreshed each Update and read by OnGUI for the
    /// bar.
    /// </summary>
    private float distance;
    private float dogDirection;
    private bool moveDog;

    private Vector3 targetPosition;
    private SniffTargetType targetType;

    private Vector2 fingerPosition;
    private Vector3 hitPosition;
    private Vector2 moveVector;

    private GameObject activeEasterGift;

    /// <summary>
    /// lastFingerIndex is the finger that requested focus. fingerIndex only takes that value once
    /// OnGetFocus starts movement, and -1 means no finger steers.
    /// </summary>
    private int lastFingerIndex = -1;
    private int fingerIndex = -1;

    private List<ColCircle> colCircles = new List<ColCircle>();
    private List<ColRect> colRects = new List<ColRect>();

    /// <summary>
    /// Walkable bounds; CheckPosition rejects any position outside it.
    /// </summary>
    private ColRect moveRect;

    private bool collided;
    /// <summary>
    /// Set while a target action runs; it blocks a new action and skips the idle reset on finger
    /// up.
    /// </summary>
    private bool busy;

    private Rect rectHint;

    /// <summary>
    /// Candidate position from the last movement step, also the origin SetTarget measures from.
    /// </summary>
    private Vector3 actPosition;
    private bool showHint;

    private List<GardenTarget> targetsDig = new List<GardenTarget>();
    private List<GardenTarget> targetsDirt = new List<GardenTarget>();
    private List<GardenTarget> targetsShit = new List<GardenTarget>();
    private List<GardenTarget> targetsEaster = new List<GardenTarget>();

    private Vector3 lastDigPosition;

    /// <summary>
    /// Two camera anchors under the dog; StartTargetAction aims at whichever has the smaller z.
    /// </summary>
    GameObject[] camTargets = new GameObject[2];

    private float actSpeed;
    private float targetSpeed;
    private int actMoveMode;

    UIpos rectBgBar;

    Transform camRoot;

    void Awake()
    {
        Init();

        // The camera root is moved out from under its parent and placed on the dog; Update keeps
        // it on the dog's position every frame.
        GameObject camR = GameObject.Find("cam_root");

        if (camR != null)
        {
            camRoot = camR.transform;
            camRoot.transform.parent = Game.instance.transform.parent;
            camRoot.position = Game.GetDog().gameObject.transform.position;
        }
        

        // This object then rides under the dog.
        transform.parent = Game.GetDog().transform;

        // The atmosphere loop starts silent; OnFade later sets its volume to the fade alpha.
        GetComponent<AudioSource>().clip = atmoSound;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().volume = 0f;
        GetComponent<AudioSource>().Play();
    }

    void Start()
    {
        Inventory.Show(false, Inventory.Mode.standard);

        showHint = true;
        // The bar background sits flush at the bottom-right corner; its second rect is the same
        // size just below the screen, used when SetOnOff hides it.
        float offsetY = GuiScaling.scaledHeight - texBarBg.height;
        rectBgBar = new UIpos(new Rect(GuiScaling.scaledWidth - texBarBg.width, offsetY, texBarBg.width, texBarBg.height),new Rect(GuiScaling.scaledWidth - texBarBg.width, GuiScaling.scaledHeight, texBarBg.width, texBarBg.height), 3f);
        rectHint = new Rect((GuiScaling.scaledHeight - texHint.height) * 0.25f + offsetHint.x, (GuiScaling.scaledHeight - texHint.height) * 0.5f + offsetHint.y, texHint.width, texHint.height);

        GameObject camPos = GameObject.Find(cameraPosition);
        CameraControl.SkipFade();
        CameraControl.SetTargetGameObject(camPos);
        CameraControl.SkipFade();

        // The first target always comes from the object named first_target. During the easter
        // season it is an easter target with a gift placed at it; otherwise it is a dig.
        Transform target = GameObject.Find("first_target").transform;
        targetPosition = target.position;
        targetType = Game.instance.season!=Season.easter?SniffTargetType.dig:SniffTargetType.easter;
        if(Game.instance.season == Season.easter)
            SetupEasterTarget(targetPosition, target.rotation);

        camTargets[0] = Game.GetDog().transform.FindChild("dog_cam1").gameObject;
        camTargets[1] = Game.GetDog().transform.FindChild("dog_cam2").gameObject;
    }

    void OnEnable()
    {
        GetComponent<FingerDownDetector>().OnFingerDown += OnFingerDown;
        GetComponent<FingerUpDetector>().OnFingerUp += OnFingerUp;
        GetComponent<DragRecognizer>().OnGesture += OnDrag;
    }

	void Update()
    {
        camRoot.position = Game.GetDog().gameObject.transform.position;

        rectBgBar.Update();

        // An undefined target type makes Update pick a new target before measuring.
        if (targetType == SniffTargetType.undef)
            SetTarget();

        distance = Vector3.Distance(targetPosition, Game.GetDog().transform.position);

        if (moveDog)
        {
            // Eases actSpeed toward targetSpeed at dogAcceleration per second, clamped so it never
            // passes the target. Example: 1 toward 3 with acceleration 1 and a 0.5 s frame gives
            // 1.5.
            if (actSpeed > targetSpeed)
                actSpeed = Mathf.Clamp(actSpeed - dogAcceleration * Time.deltaTime, targetSpeed, actSpeed);
            else if (actSpeed < targetSpeed)
                actSpeed = Mathf.Clamp(actSpeed + dogAcceleration * Time.deltaTime, actSpeed, targetSpeed);

            float actDirection = Game.GetDog().transform.eulerAngles.y;
            // Turns the screen-plane move vector into a yaw angle in degrees. Example: moveVector
            // (0, 1) gives 0 degrees, and (1, 0) gives 90.
            dogDirection = 90f + -Mathf.Atan2(moveVector.y, moveVector.x) * Mathf.Rad2Deg;

            // Unwraps the current yaw so the turn takes the short way. Example: current 350 and
            // wanted 10 differ by 340, so current becomes -10 and the dog turns up by 20 degrees
            // instead of down by 340.
            if (Mathf.Abs(actDirection - dogDirection) > 180)
                actDirection += actDirection > 0 ? -360 : 360;

            // Turns at most dogTurnSpeed degrees per second, clamped so it stops exactly on the
            // wanted heading.
            if (dogDirection > actDirection)
                Game.GetDog().transform.eulerAngles = new Vector3(0, Mathf.Clamp(actDirection + dogTurnSpeed * Time.deltaTime, actDirection, dogDirection), 0);
            else
                Game.GetDog().transform.eulerAngles = new Vector3(0, Mathf.Clamp(actDirection - dogTurnSpeed * Time.deltaTime, dogDirection, actDirection), 0);

            // Picks the gait from the distance to the target before the step is taken.
            SetMoveMode(distance);

            actPosition = Game.GetDog().transform.position;
            // moveVector is the normalised XZ direction, so its y component moves the dog along
            // world z.
            actPosition.x += moveVector.x * actSpeed * Time.deltaTime;
            actPosition.z += moveVector.y * actSpeed * Time.deltaTime;

            // The step is only applied when the candidate is inside the walkable bounds and
            // outside every obstacle; otherwise the dog stays put but keeps turning.
            SetCollide(!CheckPosition(actPosition));

            if (!collided)
                Game.GetDog().transform.position = actPosition;
        }

        // Coming within targetRange starts the action once; busy stops it from repeating until the
        // action ends.
        if (distance <= targetRange && !busy)
            StartTargetAction();   
	}

    void OnGUI()
    {
        Game.GetProgress().Draw(true, true); 

        GuiScaling.SetScaling(true);


        GUI.DrawTexture(rectBgBar.GetRect(), texBarBg);

        if (distance < maxDistanceToShow)
        {
           
            // The bar fills as the dog nears the target. Example: bar height 200,
            // maxDistanceToShow 10 and distance 4 give a 120 pixel fill.
            int mask = Mathf.FloorToInt(texBar.height * (1f - distance / maxDistanceToShow));
            // Shifting down by the unfilled part keeps the fill anchored at the bar's bottom; the
            // symbol rides on the fill's top edge.
            float offY = rectBgBar.GetRect().y + offsetBar.y + (texBar.height - mask);
            GUI.DrawTexture(new Rect(rectBgBar.GetRect().x + offsetBar.x, offY, texBar.width, mask), texBar);
            GUI.DrawTexture(new Rect(rectBgBar.GetRect().x + offsetIcon.x, offY + offsetIcon.y, texSymbol.width, texSymbol.height), texSymbol);
        }
        else
            GUI.DrawTexture(new Rect(rectBgBar.GetRect().x + offsetIcon.x, rectBgBar.GetRect().y + offsetBar.y + offsetIcon.y + texBar.height, texSymbol.width, texSymbol.height), texSymbol);
        if(showHint)
            GUI.DrawTexture(rectHint, texHint);

        GuiScaling.SetScaling(false);
    }

    public void OnFingerDown(FingerDownEvent _event)
    {
        // Only one finger steers at a time; later fingers are ignored while one is active.
        if (fingerIndex >= 0)
            return;

        if (Map.IsVisible())
            return;

        if (Help.IsVisible())
            return;

        // Touches on the inventory, the map button or the help button are left to those controls.
        if (Inventory.IsOver(_event.Position))
            return;

        if (GuiScaling.IsFingerInScaledRect(_event.Position, HUD.GetRectMapButton()))
            return;
        if (GuiScaling.IsFingerInScaledRect(_event.Position, Help.GetButtonRect()))
            return;

        // Movement does not start here. The finger is remembered and focus is requested, and
        // OnGetFocus starts the dog if it gets gameplay focus.
        lastFingerIndex = _event.Finger.Index;
        fingerPosition = _event.Position;

        showHint = false;
        FocusManager.RequestFocus(gameObject, FocusPriority.gamePlay);
    }

    public void OnDrag(DragGesture _gesture)
    {
        // Only mid-drag updates from the steering finger change the direction.
        if (fingerIndex != _gesture.Fingers[0].Index || _gesture.Phase != ContinuousGesturePhase.Updated)
            return;

        if (Map.IsVisible())
            return;

        if (Help.IsVisible())
            return;

        // A dragged inventory item takes precedence over steering.
        if (Inventory.GetDragItem() != null)
            return;

        fingerPosition = _gesture.Position;
        ComputeDogDirection();
    }

    public void OnFingerUp(FingerUpEvent _event)
    {
        // Releasing the steering finger stops movement; the idle animation is skipped while an
        // action runs so it is not cut off.
        if (fingerIndex == _event.Finger.Index && moveDog)
        {
            fingerIndex = -1;
            moveDog = false;
            if(!busy)
            {
                Game.GetDog().PlayAnimation("garden_idle", true);
                Game.GetDog().SetLoopSound(idleSound);
            }
        }
    }

    void ComputeDogDirection()
    {
        Ray ray = Camera.main.ScreenPointToRay(fingerPosition);
        // Intersects the touch ray with the ground plane y = 0: the factor -origin.y / direction.y
        // scales the direction until it reaches zero height.
        hitPosition = ray.origin + (-ray.origin.y / ray.direction.y) * ray.direction;
        // Direction from the dog to that ground point in XZ, normalised to unit length so speed
        // alone sets the step size.
        moveVector =  new Vector2(hitPosition.x - Game.GetDog().transform.position.x, hitPosition.z - Game.GetDog().transform.position.z);
        moveVector.Normalize(); 
    }

    public override void DeInit()
    {
        Destroy(gameObject);
    }

    public override void OnItemDrag(InteractionItem _item)
    {
    }

    public override void OnItemDrop(InteractionItem _item, Vector2 _position)
    {
        // Only a dropped shitbag counts; other items are ignored.
        if (_item is ItemGarden)
        {
            if (((ItemGarden)_item).type != GardenItemType.shitbag)
                return;

            // The drop must land on a GardenObject that is not part of the dog's hierarchy; that
            // object is removed and XP is awarded.
            GameObject hitObject = ClickRayCast.GetObjectUnderPoint((int)_position.x, (int)_position.y);

            if (hitObject == null || hitObject.GetComponent<GardenObject>() == null)
                return;

            if(hitObject.transform.root.gameObject.name == "dog")
                return;

            Destroy(hitObject);
            Game.GetProgress().AddXP(xpShit);

            // Ends the poop action the same way OnItemCollected does.
            busy = false;
            Inventory.Show(false, Inventory.Mode.standard);
            rectBgBar.SetOnOff(true);
            CameraControl.SetTargetGameObject(GameObject.Find(cameraPosition));
        }
    }

    /// <summary>
    /// Ends the current action: clears busy, hides the inventory, brings the bar back and returns
    /// the camera to its garden position.
    /// </summary>
    public void OnItemCollected()
    {
        busy = false;
        Inventory.Show(false, Inventory.Mode.standard);
        rectBgBar.SetOnOff(true);
        CameraControl.SetTargetGameObject(GameObject.Find(cameraPosition));
    }

    public override void OnItemCancel(InteractionItem _item)
    {
    }

    public override void OnIdleAnimation()
    {
    }

    public override void OnActionComplete()
    {
        // Ignored unless an action is running; after its kind is handled, a new target is chosen.
        if (busy)
        {
            switch (targetType)
            {
                case SniffTargetType.dig:
                    IItemData digItem = Game.GetItems().GetDigItem();
                    // with nothing left to dig up, the dig ends as a collected item does
                    if (digItem == null)
                    {
                        OnItemCollected();
                        break;
                    }
                    // Drops the dug-up item at the hole; busy stays set until OnItemCollected ends
                    // the action.
                    FlyingItemManager.DropItemGarden(digItem.id, digItem.sprite, lastDigPosition);
                    GetComponent<AudioSource>().PlayOneShot(soundItem);
                    Inventory.Show(true, Inventory.Mode.standard);
                    Inventory.Reload(Inventory.ItemTab.main);
                    break;
                case SniffTargetType.dirt:
                    // Dirt needs no item, so it ends at once with fun XP.
                    busy = false;
                    rectBgBar.SetOnOff(true);
                    CameraControl.SetTargetGameObject(GameObject.Find(cameraPosition));
                    Game.GetProgress().AddXP(xpDirt, XPType.fun);
                    break;
                case SniffTargetType.shit:
                    // Opens the garden tab so a shitbag can be dragged onto the poop; OnItemDrop
                    // then ends the action.
                    Inventory.Show(true, Inventory.Mode.standard);
                    Inventory.Reload(Inventory.ItemTab.garden);
                    break;
                case SniffTargetType.easter:
                    // The gift placed by SetupEasterTarget is replaced by a dropped item at its
                    // position and destroyed.
                    if (activeEasterGift != null)
                    {
                        IItemData easterGiftItem = Game.GetItems().GetGardenEasterGiftItem();
                        if (easterGiftItem != null)
                            FlyingItemManager.DropItemGarden(easterGiftItem.id, easterGiftItem.sprite, activeEasterGift.transform.position);
                        Destroy(activeEasterGift);
                        activeEasterGift = null;
                        if (easterGiftItem == null)
                        {
                            // every easter gift is owned: the egg ends as a collected item does
                            OnItemCollected();
                            break;
                        }
                    }
                    GetComponent<AudioSource>().PlayOneShot(soundItem);
                    Inventory.Show(true, Inventory.Mode.standard);
                    Inventory.Reload(Inventory.ItemTab.main);
                    break;
                default:
                    break;
            }

            // Runs for every kind, including those still waiting for an item, so the next target
            // is ready once busy clears.
            SetTarget();
        }
    }

    #region Target functions
    public void StartTargetAction()
    {
        // Stops the dog and its loop sound, plays the kind's animation and spawns its prop, then
        // hides the inventory and bar and drops the steering finger.
        Game.GetDog().Stop();

        if (soundTarget != null)
            GetComponent<AudioSource>().PlayOneShot(soundTarget);

        switch (targetType)
        {
            case SniffTargetType.dig:
                Game.GetDog().PlayAnimation(aniDig);
                // The winter dig prefab is used only when the active scene's name equals
                // nameWinterScene.
                GameObject digInstance = Instantiate((SceneManager.GetActiveScene().name.CompareTo(nameWinterScene) == 0) ? prefabDigWinter : prefabDig);
                digInstance.transform.position = Game.GetDog().transform.position;
                digInstance.transform.rotation = Game.GetDog().transform.rotation;
                // The dropped dig item later appears at this excavation child of the prefab.
                lastDigPosition = digInstance.transform.FindChild("excavation_01").transform.position;
                break;
            case SniffTargetType.shit:
                Game.GetDog().PlayAnimation(aniShit);
                GameObject shitInstance = Instantiate(prefabShit);
                shitInstance.transform.position = Game.GetDog().transform.position;
                shitInstance.transform.rotation = Game.GetDog().transform.rotation;
                break;
            case SniffTargetType.dirt:
                Game.GetDog().PlayAnimation(aniDirt);
                break;
            case SniffTargetType.easter:
                Game.GetDog().PlayAnimation(aniEaster);
                break;
            default:
                break;
        }

        Game.GetDog().SetLoopSound(null);

        busy = true;

        Inventory.Show(false, Inventory.Mode.standard);
        rectBgBar.SetOnOff(false);

        // Clearing fingerIndex means a finger still held no longer steers after the action.
        fingerIndex = -1;
        moveDog = false;

        // Aims the camera at whichever of the two dog anchors has the smaller world z.
        CameraControl.SetTargetGameObject(camTargets[0].transform.position.z < camTargets[1].transform.position.z ? camTargets[0] : camTargets[1]);
    }
    #endregion

    #region FocusManager callbacks
    public void OnGetFocus()
    {
        // Gameplay focus starts movement unless an action runs, and map focus opens the map; focus
        // is released at once in both cases.
        if (FocusManager.GetFocusPriority() == FocusPriority.gamePlay)
        {
            if (!busy)
            {
                // Sets the gait from the current distance before the animation and loop sound are
                // chosen.
                SetMoveMode(Vector3.Magnitude(actPosition - targetPosition));
                Game.GetDog().PlayAnimation(moveRanges[actMoveMode].animation, true);
                Game.GetDog().SetLoopSound(moveRanges[actMoveMode].sound);
                ComputeDogDirection();
                moveDog = true;
                // The finger that requested focus now becomes the steering finger.
                fingerIndex = lastFingerIndex;
            }
            FocusManager.ReleaseFocus();
        }
        else if (FocusManager.GetFocusPriority() == FocusPriority.map)
        {
            Game.ShowMap(true);
            Game.PlayButtonSound();
            FocusManager.ReleaseFocus();
        }
    }

    public override bool StandardButtonsVisible()
    {
        return true;
    }

    public override void OnEscape()
    {
    }

    #endregion

    public void AddArea(GardenArea _area)
    {
        // Collision areas add a circle or rectangle obstacle. Any other area type replaces the
        // walkable bounds, so the last one added wins.
        if (_area.type == GardenAreaType.collision)
        {
            if (_area.isCircle)
                colCircles.Add(new ColCircle(_area));
            else
                colRects.Add(new ColRect(_area));
        }
        else
        {
            moveRect = new ColRect(_area);
        }

    }

    public void SetTarget()
    {
        Transform newTargetTransform = null;
        SniffTargetType newTargetType = SniffTargetType.undef;
        // Compared squared, like sqrDist below, to avoid a square root.
        float minDist = minTargetDistance * minTargetDistance;

        Vector3 diff;
        float sqrDist;

        // Up to 250 random picks. The first at least minTargetDistance from actPosition is taken,
        // and after 250 misses the last pick is kept anyway.
        for (int i = 0; i < 250; i++)
        {
            // Chooses the kind uniformly, then a target of that kind, so a kind with few targets
            // is picked as often as one with many; easter joins only while the easter season is
            // active.
            int rand = Random.Range(0, Game.IsSeasonActive(Season.easter) ? 4 : 3);

            switch (rand)
            {
                case 0:
                    newTargetTransform = targetsDig[Random.Range(0, targetsDig.Count)].transform;
                    newTargetType = SniffTargetType.dig;
                    break;
                case 1:
                    newTargetTransform = targetsShit[Random.Range(0, targetsShit.Count)].transform;
                    newTargetType = SniffTargetType.shit;
                    break;
                case 2:
                    newTargetTransform = targetsDirt[Random.Range(0, targetsDirt.Count)].transform;
                    newTargetType = SniffTargetType.dirt;
                    break;
                default:
                    newTargetTransform = targetsEaster[Random.Range(0, targetsEaster.Count)].transform;
                    newTargetType = SniffTargetType.easter;
                    break;
            }

            diff = actPosition - newTargetTransform.position;
            sqrDist = Vector3.SqrMagnitude(diff);

            if (sqrDist >= minDist)
                break;
        }

        if (newTargetTransform != null)
        {
            targetPosition = newTargetTransform.position;

            targetType = newTargetType;

            // An easter target also gets a gift object placed at it.
            if (targetType == SniffTargetType.easter)
                SetupEasterTarget(targetPosition, newTargetTransform.rotation);
        }
    }

    public void AddTarget(GardenTarget _target)
    {
        // The flags are independent, so one target can join several kind lists.
        if (_target.dig)
            targetsDig.Add(_target);
        if (_target.shit)
            targetsShit.Add(_target);
        if (_target.dirt)
            targetsDirt.Add(_target);
        if (_target.easter)
            targetsEaster.Add(_target);
    }

    /// <summary>
    /// True only inside the walkable bounds and outside every rectangle and circle obstacle.
    /// </summary>
    public bool CheckPosition(Vector3 _pos)
    {
        if (!moveRect.IsIn(_pos))
            return false;

        foreach (ColRect col in colRects)
        {
            if (col.IsIn(_pos))
                return false;
        }

        foreach (ColCircle col in colCircles)
        {
            if (col.IsIn(_pos))
                return false;
        }

        return true;
    }

    void SetCollide(bool _collided)
    {
        // A free step refreshes the gait, animation and loop sound every frame while the dog
        // moves.
        if (!_collided)
        {
            // Collision ended
            if (moveDog)
            {
                SetMoveMode(Vector3.Magnitude(actPosition - targetPosition));
                Game.GetDog().PlayAnimation(moveRanges[actMoveMode].animation, true);
                Game.GetDog().SetLoopSound(moveRanges[actMoveMode].sound);
            }
           
        }
        else if (_collided && !collided)
        {
            // Only the first blocked frame switches to the sniffing idle and zeroes both speeds;
            // Update then raises targetSpeed again and the dog ramps back up from zero.
            Game.GetDog().PlayAnimation("garden_idle_smell", true);
            Game.GetDog().SetLoopSound(idleSound);
            
            targetSpeed = actSpeed = 0.0f;
        }

        collided = _collided;
    }

    void SetMoveMode(float _dist)
    {
        // Takes the first entry whose range is greater than the distance, or the last entry if
        // none is. Example: ranges 2, 5 and 10 with distance 3 give index 1, and distance 12 gives
        // index 2.
        for (int i = 0; i < moveRanges.Length; i++)
        {
            if (_dist < moveRanges[i].range)
            {
                actMoveMode = i;
                targetSpeed = moveRanges[i].speed;

                return;
            }
        }

        actMoveMode = moveRanges.Length - 1;
        targetSpeed = moveRanges[actMoveMode].speed;
    }

    public override void OnFade(float _alpha)
    {
        // Ties the atmosphere loop's volume to the fade alpha.
        GetComponent<AudioSource>().volume = _alpha;
    }

    public override bool IsInIdleState()
    {
        return Inventory.IsAtPosition();
    }

    void SetupEasterTarget(Vector3 _pos, Quaternion _rot)
    {
        activeEasterGift = Instantiate(prefabEasterGift);
        activeEasterGift.transform.position = _pos;
        activeEasterGift.transform.rotation = _rot;
    }

    public override GameObject GetCamPosition()
    {
        return camPosition;
    }
}
