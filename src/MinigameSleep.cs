/*
 * Shows the dog asleep under a sliding logo and title until the player taps. Start spawns a sleep
 * particle effect at the dog and plays the sleep loop, with sleep_in first when another minigame
 * ran before. A tap requests gameplay focus; the first grant hides the logo, moves to
 * waitForWakeup and plays sleep_out then idle. OnWakeUp or OnSleepIn then switches minigame once,
 * guarded by the state.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinigameSleep : IMinigame {

    public GameObject sleepParticlePrefab;

    public Texture2D logo;
    public Vector2 offsetLogo;

    public Vector2 offsetTitle;
    public float sizeTitle;

    public GUIStyle styleBtnShop;
    public Vector2 offsetBtnShop;

    public Minigames leaveTo;

    public AudioClip errorSound;

    enum Buttons
    {
        btnNone,
        btnShop
    };
    
    private enum State
    {
        undef,
        news,
        shop,
        waitForWakeup,
        leave
    };

    /// <summary>
    /// Starts as undef; OnGetFocus moves it to waitForWakeup, and the wake callbacks move it to
    /// leave.
    /// </summary>
    private State state;

    private GameObject sleepParticleInstance;
    private ParticleSystem sleepParticleSystem;

    private UIpos logoPos;
    private Texture2D title;

    private TouchScreenKeyboard keyboard;

    void Awake()
    {
        Init();

        // The logo's shown rect is at offsetLogo and its hidden rect one logo height above, so it
        // slides in from above.
        logoPos = new UIpos(new Rect(offsetLogo.x, offsetLogo.y, logo.width, logo.height), new Rect(offsetLogo.x, offsetLogo.y - logo.height, logo.width, logo.height), 3f, false);
        logoPos.SetOnOff(true);
    }

	void Start () {
        Game.SetInteractionAllowed(true);
        Inventory.Show(false, Inventory.Mode.standard);

        // The particle instance belongs to this minigame and is destroyed in OnDestroy.
        sleepParticleInstance = Object.Instantiate(sleepParticlePrefab, Game.GetDog().transform.position, Game.GetDog().transform.rotation);
        sleepParticleSystem = sleepParticleInstance.GetComponent<ParticleSystem>();
        sleepParticleSystem.gameObject.SetActive(true);
        sleepParticleSystem.enableEmission = true;

        title = Game.GetLocalisedSubTitleTexture();

        // With no previous minigame the dog is already asleep, so only the loop plays.
        if (Game.GetLastMinigame() == null)
        {
            Game.GetDog().PlayAnimation("sleep_loop");
        }
        else
        {
            Game.GetDog().StopAnimation();
            Game.GetDog().PlayAnimation("sleep_in");
            Game.GetDog().PlayAnimation("sleep_loop");
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Gifts", Game.GetProgress().GetGiftsCollected().ToString());

    }

    void OnDestroy()
    {
        Object.Destroy(sleepParticleInstance);
    }

    void OnEnable()
    {
        TapRecognizer recognizer = GetComponent<TapRecognizer>();
        recognizer.OnGesture += OnTap;
    }

    void Update()
    {
        logoPos.Update();

    }

    public override void DeInit()
    {
        Destroy(gameObject);
    }

    void OnGUI()
    {
        GUI.depth = 1;

        if (logoPos.IsVisible())
        {
            GuiScaling.SetScaling(true);

            GUI.DrawTexture(logoPos.GetRect(), logo);

            // The title is optional; it is drawn relative to the logo and scaled by sizeTitle.
            if (title != null)
                GUI.DrawTexture(new Rect(logoPos.GetRect().x + offsetTitle.x, logoPos.GetRect().y + offsetTitle.y, sizeTitle * title.width,sizeTitle*title.height), title);


            GuiScaling.SetScaling(false);
        }
    }

    public override void OnItemDrag(InteractionItem _item)
    {
    }

    public override void OnItemDrop(InteractionItem _item, Vector2 _position)
    {
    }

    public override void OnItemCancel(InteractionItem _item)
    {
    }

    public override void OnIdleAnimation()
    {
    }

    public override void OnActionComplete()
    {
    }

    #region FocusManager callbacks
    public void OnGetFocus()
    {
        switch (state)
        {
            case State.undef:
                {
                    // Only the first gameplay focus acts; later grants find another state and just
                    // release focus.
                    if (FocusManager.GetFocusPriority() == FocusPriority.gamePlay)
                    {
                        state = State.waitForWakeup;

                        logoPos.SetOnOff(false);


                        Game.GetDog().StopAnimation();
                        Game.GetDog().PlayAnimation("sleep_out");
                        Game.GetDog().PlayAnimation("idle", true);
                    }
                }
                break;
            case State.shop:
                {
                }
                break;

            case State.waitForWakeup:
                break;
            case State.leave:
                break;
        }
        FocusManager.ReleaseFocus();
    }

    #endregion

    #region Animations

    public void OnSleepIn()
    {
        // Acts only while waiting to wake, and sets leave so that this method or OnWakeUp switches
        // minigame at most once.
        if (state != State.waitForWakeup)
            return;

        state = State.leave;
        Game.SetMinigame(Minigames.MinigameStd);
        Game.GetDog().PlayAnimation("sleep_loop", true);

        Debug.Log("OnSleepIn");
    }

    public void OnWakeUp()
    {
        if (state != State.waitForWakeup)
            return;

        state = State.leave;

      
        // Leaves to the minigame chosen in leaveTo rather than the standard one.
        Game.SetMinigame(leaveTo);
        Game.GetDog().PlayAnimation("idle", true);
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// Each tap requests focus; the state checked in OnGetFocus decides whether anything happens.
    /// </summary>
    public void OnTap(TapGesture _gesture)
    {
        FocusManager.RequestFocus(gameObject, FocusPriority.gamePlay);
    }

    #endregion

    public override bool StandardButtonsVisible()
    {
        return false;
    }

    public override void OnEscape()
    {
    }

    public override bool IsInIdleState()
    {
        return false;
    }

    public bool IsLogoVisible()
    {
        return logoPos.IsVisible();
    }
}
