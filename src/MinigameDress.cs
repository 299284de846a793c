    /*
     * Runs a dressing and photo minigame for the dog. Dropping a costume item clears that bone
     * kind and attaches one prefab instance to each matching bone. The GUI buttons only record a
     * choice and request focus, and OnGetFocus carries it out. Taking a photo hides the inventory,
     * moves the camera, and waits in Update until the inventory is gone before starting the pose.
     * OnPosing then takes the screenshot, awards XP and opens the share popup, whose close
     * callback restores the inventory and idle.
     */
    using UnityEngine;
    using System.Collections.Generic;


    public class MinigameDress : IMinigame
    {
    //enums so the code will be beautiful
    private enum Buttons { btnNone, btnBack, btnMap, btnPhoto, btnNaked };
    private enum State { idle, waitingForGuiFadeout, waitingForPosing, readyToResetState, sharePopUp };

    //all the things the game will use
    public GUIStyle styleBtnPhoto;
    public Vector2 offsetBtnPhoto;

    public GUIStyle styleBtnNaked;
    public Vector2 offsetBtnNaked;
    public Texture2D btnNakedInactive;

    public string photoCam;

    /// <summary>
    /// XP per photo; the dressed value applies when any costume is attached.
    /// </summary>
    public int xpPerPhoto;
    public int xpPerPhotoDressed;

    //the actual logic:

    private Buttons selectedButton = Buttons.btnNone;
    private State state = State.idle;

    /// <summary>
    /// Set by a costume drop and cleared by the naked button; it picks the XP amount and enables
    /// the naked button.
    /// </summary>
    private bool dressed = false;
    /// <summary>
    /// Attached costume instances, indexed by bone kind and by that bone's instance number.
    /// </summary>
    private GameObject[,] items = new GameObject[(int)DogBone.numBones, 4];

    void Awake()
    {
        Init();
    }

    void Start()
    {
        Inventory.Show(true, Inventory.Mode.standard);
    }

    void OnDestroy()
    {
        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("actions", this.numActions.ToString());
        args.Add("xp", Game.GetProgress().GetAndResetTrackXP().ToString());
    }

    void Update()
    {
        // Waits until the inventory has gone so that the pose starts with a clear screen.
        if (state == State.waitingForGuiFadeout)
        {
            if (!Inventory.IsVisible())
            {
                Game.GetDog().PlayAnimation("pose", false);
                state = State.waitingForPosing;
            }
        }
    }

    public void OnPosing()
    {
        // The screenshot must come first, because the picture frame and the popup both use the
        // texture it produces.
        TakeScreenshot();
        Game.SetPictureframeToScreenshot();
        GiveXP();

        SharePicturePopUp sharePopUp = (SharePicturePopUp)FindObjectOfType(typeof(SharePicturePopUp));
        sharePopUp.OpenPopUp(ScreenshotTaker.currentScreenshotTexture, OnSharePicturePopUpClosed);

        Game.GetDog().PlayAnimation(idleAnimation, true);
        GameObject go = GameObject.Find(cameraPosition);
        if (go != null)
        {
            CameraControl.SetTargetGameObject(go);
        }
    }

    /// <summary>
    /// Passed to the popup as its close callback; it brings the inventory back and returns to idle.
    /// </summary>
    public void OnSharePicturePopUpClosed()
    {
        Inventory.Show(true, Inventory.Mode.standard);
        state = State.idle;
    }




    void GiveXP()
    {
        if (dressed)
        {
            Game.GetProgress().AddXP(xpPerPhotoDressed, XPType.undef);
        }
        else
        {
            Game.GetProgress().AddXP(xpPerPhoto, XPType.undef);
        }
    }

    void TakeScreenshot()
    {
        // Adds the UI layer to the camera and shows the screenshot canvas only for the capture,
        // then removes both. Masking with 31 keeps the shift within Unity's 32 layers.
        Camera.main.cullingMask |= 1 << (LayerMask.NameToLayer("UI") & 31);
        Game.instance.screenshotCanvas.SetActive(true);
        ScreenshotTaker.SaveScreenshot();

        Camera.main.cullingMask &= ~(1 << (LayerMask.NameToLayer("UI") & 31));
        Game.instance.screenshotCanvas.SetActive(false);

        Flashlight flashlight = (Flashlight)GetComponent(typeof(Flashlight));
        flashlight.Show();
    }

    void OnGUI()
    {
        if (UserDecoManager.decoMode) { return; }
        // Buttons appear only when the inventory is in place and the camera has arrived.
        if (Inventory.IsAtPosition() && CameraControl.IsTargetReached())
        {
            GuiScaling.SetScaling(true);

            // photo btn
            if (GUI.Button(new Rect(GuiScaling.scaledWidth - styleBtnPhoto.fixedWidth - offsetBtnPhoto.x, 0.5f * (GuiScaling.scaledHeight - styleBtnPhoto.fixedHeight), styleBtnPhoto.fixedWidth, styleBtnPhoto.fixedHeight), string.Empty, styleBtnPhoto))
            {
                // Right-edge, vertically centred button; it records the choice and OnGetFocus
                // performs it.
                selectedButton = Buttons.btnPhoto;
                FocusManager.RequestFocus(base.gameObject, FocusPriority.minigameArea);
            }

            // naked
            if (dressed)
            {
                if (GUI.Button(new Rect(offsetBtnNaked.x, 0.5f * (GuiScaling.scaledHeight - styleBtnPhoto.fixedHeight), styleBtnNaked.fixedWidth, styleBtnNaked.fixedHeight), string.Empty, styleBtnNaked))
                {
                    selectedButton = Buttons.btnNaked;
                    FocusManager.RequestFocus(base.gameObject, FocusPriority.minigameArea);
                }
            }
            else
            {
                // An inactive texture is drawn instead of a button while nothing is worn.
                GUI.DrawTexture(new Rect(offsetBtnNaked.x, 0.5f * (GuiScaling.scaledHeight - styleBtnPhoto.fixedHeight), styleBtnNaked.fixedWidth, styleBtnNaked.fixedHeight), btnNakedInactive);
            }

            GuiScaling.SetScaling(false);
        }
    }


    /* ------------------------------------------------------------------ */

    public void OnGetFocus()
    {
        if (FocusManager.GetFocusPriority() == FocusPriority.minigameArea)
        {
            if (selectedButton == Buttons.btnMap)
            {
                Game.PlayButtonSound();
                Game.ShowMap(true);
            }
            else if (selectedButton == Buttons.btnPhoto)
            {
                // Starts the photo: the inventory hides, the camera moves, and Update waits for
                // the fade.
                Inventory.Show(false, Inventory.Mode.standard);
                state = State.waitingForGuiFadeout;
                GameObject go = GameObject.Find(photoCam);
                if (go != null)
                {
                    CameraControl.SetTargetGameObject(go);
                }
                numActions++;
            }
            else if (selectedButton == Buttons.btnNaked)
            {
                // Removes costumes from every bone kind from root up to numBones.
                for(DogBone i = DogBone.root; i < DogBone.numBones; i++)
                {
                    ClearItems(i);
                }
                dressed = false;
                Game.PlayButtonSound();
            }
            FocusManager.ReleaseFocus(null);
        }
    }

    /// <summary>
    /// Destroys and nulls each slot so a later drop or DeInit finds it empty.
    /// </summary>
    void ClearItems(DogBone _bone)
    {
        for (int j = 0; j < 4; j++)
        {
            if (items[(int)_bone, j] != null)
            {
                Object.Destroy(items[(int)_bone, j]);
                items[(int)_bone, j] = null;
            }
        }
    }

    /* ------------------------------------------------------------------ */

    // called from Game
    public override bool StandardButtonsVisible()
    {
        // Besides the usual checks, the buttons stay hidden while the inventory is moving and
        // while the current minigame is MinigameStroke.
        if (Game.GetDog() == null)
            return false;

        if (!CameraControl.IsTargetReached())
            return false;

        if (Map.IsVisible())
            return false;

        if (Help.IsVisible())
            return false;

        if (!Inventory.IsAtPosition())
            return false;

        if (Game.GetDog().GetState() == DogState.busy)
            return false;

        if (Game.GetMinigame() is MinigameStroke)
            return false;

        return true;
    }

    public override void OnItemDrag(InteractionItem _item)
    {
        if (!(_item is ItemCostume))
        {
            Game.GetDog().PlayAnimation("bark", false);
        }
    }

    public override void OnItemDrop(InteractionItem _item, Vector2 _position)
    {
        if (_item is ItemCostume)
        {
            DogBone bone = ((ItemCostume)_item).bone;

            // Clearing first means a new costume replaces the old one on this bone kind.
            ClearItems(bone);

            // attach one instance per costume-required bone
            for (int i = 0, c = Game.GetDog().GetBoneCount(bone); i < c; i++)
            {
                // instantiate the prefab
                items[(int)bone, i] = Instantiate(((ItemCostume)_item).prefab);

                // get the bone we will attach the accesoire to
                Transform boneTransform = Game.GetDog().GetBone(bone, i).transform;

                // set pos/rot of new GO to match the bone
                items[(int)bone, i].transform.position = boneTransform.position;
                // Position and rotation are copied before parenting, so the prefab starts at the
                // bone's pose and then follows it.
                items[(int)bone, i].transform.rotation = boneTransform.rotation;

                // attach it birdly to the bone!
                items[(int)bone, i].transform.parent = boneTransform.transform;
            }

            // Each successful costume drop counts as one action.
            numActions++;
            dressed = true;
        }
        else
        {
            GetComponent<AudioSource>().PlayOneShot(wrongItemSound);
        }
    }

    /// <summary>
    /// Destroys all attached costumes, then the minigame object.
    /// </summary>
    public override void DeInit()
    {
        //destroy the costumes
        for (int i = 0; i < (int)DogBone.numBones; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (items[i, j] != null)
                {
                    Object.Destroy(items[i, j]);
                }
            }
        }
        Object.Destroy(gameObject);
    }

    public override bool IsInIdleState()
    {
        return (Inventory.IsAtPosition() && CameraControl.IsTargetReached());
    }

    public override void OnItemCancel(InteractionItem _item)
    {
        // not used by this minigame
    }

    public override void OnIdleAnimation()
    {
        // no idle anim for this level, appearently
    }

    public override void OnActionComplete()
    {
        // is this really important?
    }

    public override void OnEscape()
    {
    }
}
