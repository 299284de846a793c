    /*
     * Runs a rhythm minigame where the player taps falling symbols in time with a song. Dropping a
     * disco item picks a song and hides the inventory. Update then steps a state machine:
     * inventory out, four click zones and two progress bars slide in, the dance plays, the zones
     * slide out, and the inventory comes back to idle. During the dance Update spawns waves of
     * symbols down four lanes and animates falling and bursting symbols, and OnGUI draws them.
     * OnFingerDown grades taps against the lane click rects and fills progress for the current
     * move. Once progress passes 100 it awards XP and plays that move's dog animation, and
     * StartInputSequence resets the per-move fields these methods share.
     */
    using UnityEngine;
    using System.Collections.Generic;


    public class MinigameDisco : IMinigame
    {

    //enums so the code will be beautiful
    private enum Buttons { btnNone, btnMap };
    /// <summary>
    /// The states run in a cycle: waitingForInventoryFadeout, waitingForClickzonesFadein, dance,
    /// waitingForClickzonesFadeout, waitingForInventoryFadein, and then idle.
    /// </summary>
    private enum State { idle, waitingForInventoryFadeout, waitingForInventoryFadein, waitingForClickzonesFadeout, waitingForClickzonesFadein, dance};
    private Buttons selectedButton = Buttons.btnNone; //needed for focus stuff

    //all the things the game will use
    public Texture2D bgProgressBar; //its a bird its a plane its a perfect rectangle
    /// <summary>
    /// Offset of the coloured fill texture inside each background bar, in unscaled GUI pixels.
    /// </summary>
    public Vector2 offsetProgressBar;
    /// <summary>
    /// Only the x of the top offset places the icons horizontally on both bars; the bottom offset
    /// supplies just the y of the lower icons.
    /// </summary>
    public Vector2 offsetProgressSymbolTop;
    public Vector2 offsetProgressSymbolBottom;

    public Texture2D texClickzone; //same
    /// <summary>
    /// Vertical distance in unscaled pixels that a symbol's centre falls from its spawn point to
    /// its lane's hit area; StartSong divides it by symbolMoveTime to get the fall speed.
    /// </summary>
    public float offsetSymbolTarget;

    /// <summary>
    /// Side of the square hit area per lane; Start multiplies it by the GUI scaling factor.
    /// </summary>
    public float sizeClickRect;
    /// <summary>
    /// Rate per second at which moveFadeCounter moves between 0 and 1; a value of 2 gives a
    /// half-second fade.
    /// </summary>
    public float fadeSpeedOnMove;

    /// <summary>
    /// Seconds a hit symbol keeps growing and fading before Update removes it.
    /// </summary>
    public float burstTime;
    /// <summary>
    /// Extra size added by the end of a burst; a factor of 1 makes the icon grow to double its size
    /// as it fades out.
    /// </summary>
    public float burstFactorPerfect;
    public float burstFactorGood;
    public float burstFactorBad;

    /// <summary>
    /// XP granted for a completed move: perfect when no gap was too long and no hit was bad, good
    /// when only bad hits occurred, and the plain value otherwise.
    /// </summary>
    public int xpPerfectMove;
    public int xpGoodMove;
    public int xpMove;

    /// <summary>
    /// Name of the scene object the camera targets while a completed move's animation plays.
    /// </summary>
    public string danceCam;

    /// <summary>
    /// Indexed by symbol type, as taken from the song's symbol list; layout code uses the sizes of
    /// symbols[0] for every lane.
    /// </summary>
    public DiscoSymbol[] symbols;
    /// <summary>
    /// Searched by id against the dropped item's songName in OnItemDrop.
    /// </summary>
    public DiscoSong[] songs;

    public float maxSizeFactor;

    /// <summary>
    /// Set only by OnItemDrop; StartSong, the dance state, OnFingerDown and the symbol drawing in
    /// OnGUI all read it.
    /// </summary>
    private DiscoSong actSong;
    /// <summary>
    /// Starts at waitingForInventoryFadein so that the inventory shown in Start leads to idle once
    /// it arrives.
    /// </summary>
    private State state = State.waitingForInventoryFadein;
    /// <summary>
    /// Symbols still falling; each leaves the list when it is hit or when it passes the bottom of
    /// the screen.
    /// </summary>
    private List<MovingDanceSymbol> movingSymbols = new List<MovingDanceSymbol>();
    private List<BurstingDanceSymbol> burstingSymbols = new List<BurstingDanceSymbol>();
    /// <summary>
    /// Tap areas per lane in unscaled pixels, compared with the rescaled touch position in
    /// OnFingerDown.
    /// </summary>
    private Rect[] clickRect = new Rect[4];
    private Rect[] barIcon = new Rect[4];

    /// <summary>
    /// Running count of spawned waves, stamped on each symbol as its wave number.
    /// </summary>
    private int numWaves;
    /// <summary>
    /// Seconds until the next wave; it is decremented in Update and refilled by beatTime.
    /// </summary>
    private float waveCounter;

    /// <summary>
    /// Remaining music time in seconds. StartSong sets it only when music plays; otherwise it keeps
    /// its earlier value (0 at first), so the dance ends on its first frame.
    /// </summary>
    private float songCounter;

    private float symbolDistancePerSecond;

    private UIpos[] rectClickzones = new UIpos[4]; //target for symbol drop
    private UIpos[] rectBgBars = new UIpos[2]; //background progress bars

    /// <summary>
    /// Fill percentage of both bars for the current move. It decays over time and is clamped at 0
    /// but not at 100, because passing 100 is what completes a move.
    /// </summary>
    private float progress;
    /// <summary>
    /// True from a completed move until OnDanceFinished; it drives moveFadeCounter toward 1.
    /// </summary>
    private bool moveActive;
    /// <summary>
    /// Ranges from 0 to 1; OnGUI draws the bars, zones and falling symbols with alpha 1 minus this
    /// value.
    /// </summary>
    private float moveFadeCounter;

    private Vector2[] symbolStartPositions = new Vector2[4]; //new symbols are spawning there

    private int actMove = -1; //-1 currently no move
    private int numMoves; //number of moves the player got correctly in the current dance

    private int numSymbols; //number of guessed symbols in the current sequence
    private float timeLastSymbol; //to see if the player played quickly enough
    /// <summary>
    /// Seconds since the song started, used to stop spawning waves near the end of the song.
    /// </summary>
    private float playTime;

    /// <summary>
    /// Set when the gap between two hits in a sequence exceeds beatTime plus twice
    /// precessionNormal; it lowers the XP tier.
    /// </summary>
    private bool actInputSequenceMissedSymbol;
    /// <summary>
    /// Cleared by any bad hit; together with the missed flag it selects the XP tier.
    /// </summary>
    private bool actInputSequenceOnlyGoodHits;

    /// <summary>
    /// Cached GUI scaling factor; screen sizes are divided by it so that layout is in unscaled GUI
    /// pixels.
    /// </summary>
    private float factor;


    //how to call a bool from another script
    public static bool decoButtonActive
    {
        get;
        // Only this class writes it: true in Awake and once the inventory returns, false while
        // waiting for the inventory to fade out.
        private set;
    }


    //when the game starts
    void Awake()
    {
        // Init runs before the scaling factor is cached; Start's layout depends on the factor
        // being set here.
        Init();
        factor = GuiScaling.factor;
        decoButtonActive = true;
    }

    void Start()
    {
        // Because the initial state is waitingForInventoryFadein, Update switches to idle once the
        // inventory reaches its position.
        Inventory.Show(true, Inventory.Mode.standard);

        //click zones for the target
        float posY = GuiScaling.realHeight / factor - texClickzone.height;
        // Lane centres sit at 1/5, 2/5, 3/5 and 4/5 of the unscaled width; for a width of 1000
        // they are at 200, 400, 600 and 800.
        for (int i = 0; i < 4; i++)
        {
            float posX = GuiScaling.realWidth / factor * ((i + 1) / 5.0f);

            // Each zone pairs an on-screen rect along the bottom edge with a rect just below the
            // screen; SetOnOff and Update slide it between the two.
            rectClickzones[i] = new UIpos
            (
                new Rect(posX - texClickzone.width * 0.5f, posY, texClickzone.width, texClickzone.height), //display rect
                new Rect(posX - texClickzone.width * 0.5f, (GuiScaling.realHeight / factor), texClickzone.width, texClickzone.height), //off screen rect
                3,
                false
            );

            // The top-left corner that centres an icon on the lane x at the top edge of the click
            // zone.
            symbolStartPositions[i] = new Vector2(posX - 0.5f * symbols[0].texIcon.width, posY - 0.5f * symbols[0].texIcon.height);

            // The tap square is centred offsetSymbolTarget below posY, which is where a falling
            // icon's centre is after symbolMoveTime seconds.
            clickRect[i] = new Rect(posX - 0.5f * sizeClickRect * factor, posY + offsetSymbolTarget - 0.5f * sizeClickRect * factor, sizeClickRect * factor, sizeClickRect * factor);
        }

        //background bars
        posY = GuiScaling.realHeight / factor - bgProgressBar.height;
        // The left bar sits flush left and the right bar flush right, both resting on the bottom
        // edge.
        rectBgBars[0] = new UIpos
        (
            new Rect(0, posY, bgProgressBar.width, bgProgressBar.height), //display rect
            new Rect(0, (GuiScaling.realHeight / factor), bgProgressBar.width, bgProgressBar.height), //off screen rect
            3,
            false
        );
        rectBgBars[1] = new UIpos
        (
            new Rect((GuiScaling.realWidth / factor) - bgProgressBar.width, posY, bgProgressBar.width, bgProgressBar.height), //display rect
            new Rect((GuiScaling.realWidth / factor) - bgProgressBar.width, (GuiScaling.realHeight / factor), bgProgressBar.width, bgProgressBar.height), //off screen rect
            3,
            false
        );

        // Icon rects use the bars' on-screen x, so they stay fixed; OnGUI draws them only while
        // dancing, when the bars are in place.
        barIcon[0] = new Rect(rectBgBars[0].GetRectTarget().x + offsetProgressSymbolTop.x, posY + offsetProgressSymbolTop.y, symbols[0].texBarIcon.width, symbols[0].texBarIcon.height);
        barIcon[1] = new Rect(rectBgBars[0].GetRectTarget().x + offsetProgressSymbolTop.x, posY + offsetProgressSymbolBottom.y, symbols[0].texBarIcon.width, symbols[0].texBarIcon.height);
        barIcon[2] = new Rect(rectBgBars[1].GetRectTarget().x + offsetProgressSymbolTop.x, posY + offsetProgressSymbolTop.y, symbols[0].texBarIcon.width, symbols[0].texBarIcon.height);
        barIcon[3] = new Rect(rectBgBars[1].GetRectTarget().x + offsetProgressSymbolTop.x, posY + offsetProgressSymbolBottom.y, symbols[0].texBarIcon.width, symbols[0].texBarIcon.height);
    }

    void OnDestroy()
    {
        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("actions", this.numActions.ToString());
        args.Add("xp", Game.GetProgress().GetAndResetTrackXP().ToString());
        // Stops the music so that it does not keep playing after the minigame is destroyed.
        GetComponent<AudioSource>().Stop();
    }

    void OnEnable()
    {
        // Routes touches to OnFingerDown.
        GetComponent<FingerDownDetector>().OnFingerDown += OnFingerDown;
    }

    void OnDisable()
    {
    }

    //wise words on the update function: Do not use update for initialization.
    void Update()
    {
        //move all the new symbols from the spawn position to the catch zone
        for (int i = movingSymbols.Count - 1; i >= 0; i--)
        {
            movingSymbols[i].counter += Time.deltaTime;
            // y equals the start y plus counter times speed. With offsetSymbolTarget 300 and
            // symbolMoveTime 1.5, the icon falls 200 px/s and is centred on the hit area at 1.5 s.
            movingSymbols[i].rect = new Rect(symbolStartPositions[movingSymbols[i].lane].x, symbolStartPositions[movingSymbols[i].lane].y + movingSymbols[i].counter * symbolDistancePerSecond, movingSymbols[i].texture.width, movingSymbols[i].texture.height);

            // The loops run backwards so that RemoveAt does not skip the next element.
            if (movingSymbols[i].rect.y > (GuiScaling.realHeight / factor))
            {
                movingSymbols.RemoveAt(i);
            }
        }

        //fade out the symbols when they are hit
        for (int i = burstingSymbols.Count - 1; i >= 0; i--)
        {
            burstingSymbols[i].counter += Time.deltaTime;
            if (burstingSymbols[i].counter > burstTime)
            {
                burstingSymbols.RemoveAt(i);
            }
            else
            {
                if (burstingSymbols[i].type == HitType.perfect)
                {
                    // x runs from 0 to 1 over burstTime. Alpha falls as 1 minus x while the size
                    // grows around the fixed centre; with factor 1 and x at 0.5, the icon is 1.5
                    // times its size at half alpha.
                    float x = burstingSymbols[i].counter / burstTime;
                    burstingSymbols[i].color = new Color(1, 1, 1, 1 - x);
                    Vector2 size = new Vector2((1 + burstFactorPerfect * x) * burstingSymbols[i].texture.width, (1 + burstFactorPerfect * x) * burstingSymbols[i].texture.height);
                    burstingSymbols[i].rect = new Rect(burstingSymbols[i].position.x - 0.5f * size.x, burstingSymbols[i].position.y - 0.5f * size.y, size.x, size.y);
                }
                else if (burstingSymbols[i].type == HitType.good)
                {
                    float x = burstingSymbols[i].counter / burstTime;
                    burstingSymbols[i].color = new Color(1, 1, 1, 1 - x);
                    Vector2 size = new Vector2((1 + burstFactorGood * x) * burstingSymbols[i].texture.width, (1 + burstFactorGood * x) * burstingSymbols[i].texture.height);
                    burstingSymbols[i].rect = new Rect(burstingSymbols[i].position.x - 0.5f * size.x, burstingSymbols[i].position.y - 0.5f * size.y, size.x, size.y);
                }
                else
                {
                    float x = burstingSymbols[i].counter / burstTime;
                    burstingSymbols[i].color = new Color(1, 1, 1, 1 - x);
                    Vector2 size = new Vector2((1 + burstFactorBad * x) * burstingSymbols[i].texture.width, (1 + burstFactorBad * x) * burstingSymbols[i].texture.height);
                    burstingSymbols[i].rect = new Rect(burstingSymbols[i].position.x - 0.5f * size.x, burstingSymbols[i].position.y - 0.5f * size.y, size.x, size.y);
                }
            }
        }

        //doing the actual dance stuff
        switch (state)
        {
            case State.waitingForInventoryFadeout:
                // Blocks the deco button until the inventory has returned after the dance.
                decoButtonActive = false;
                if (!Inventory.IsVisible())
                {
                    // Once the inventory has gone, zones and bars start sliding on screen
                    // together.
                    for (int i = 0; i < 4; i++)
                    {
                        rectClickzones[i].SetOnOff(true);
                    }
                    rectBgBars[0].SetOnOff(true);
                    rectBgBars[1].SetOnOff(true);
                    state = State.waitingForClickzonesFadein;
                }
            break;

            case State.waitingForInventoryFadein:
                if (Inventory.IsAtPosition())
                {
                    state = State.idle;
                    decoButtonActive = true;
                }
            break;

            // Zones and bars keep updating their slide; zone 0 stands for all of them because they
            // were switched together.
            case State.waitingForClickzonesFadeout:
                for (int i = 0; i < 4; i++)
                {
                    rectClickzones[i].Update();
                }
                rectBgBars[0].Update();
                rectBgBars[1].Update();
                if (!rectClickzones[0].IsVisible())
                {
                    Inventory.Show(true, Inventory.Mode.standard);
                    state = State.waitingForInventoryFadein;
                }
            break;

            case State.waitingForClickzonesFadein:
                for (int i = 0; i < 4; i++)
                {
                    rectClickzones[i].Update();
                }
                rectBgBars[0].Update();
                rectBgBars[1].Update();
                // StartSong switches the state to dance, so it runs only once per song.
                if (rectClickzones[0].IsReady())
                {
                    StartSong();
                }
            break;

            case State.dance:
                songCounter -= Time.deltaTime;
                playTime += Time.deltaTime;
                // When the music runs out, everything slides off and the dog returns to its idle
                // animation.
                if (songCounter < 0)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        rectClickzones[i].SetOnOff(false);
                    }
                    rectBgBars[0].SetOnOff(false);
                    rectBgBars[1].SetOnOff(false);
                    state = State.waitingForClickzonesFadeout;
                    Game.GetDog().PlayAnimation(idleAnimation, true);
                }
                else
                {
                    waveCounter -= Time.deltaTime;
                    // Waves stop once playTime reaches lastSymbol minus symbolMoveTime. With 60
                    // and 2, the last wave spawns before 58 s, so it lands by 60 s.
                    if (waveCounter < 0  && playTime < actSong.lastSymbol - actSong.symbolMoveTime)
                    {
                        StartWave();
                        // Adding the beat rather than assigning it carries the frame overshoot
                        // forward, so waves stay on the beat grid.
                        waveCounter += actSong.beatTime;
                    }
                    // Progress leaks away at progressLossPerSecond, so a move must be finished
                    // with steady hits.
                    progress -= Time.deltaTime * actSong.progressLossPerSecond;
                    if (progress < 0)
                    {
                        progress = 0;
                    }
                }
                // While a move animation plays, the counter rises toward 1 and fades the GUI out;
                // afterward it falls back to 0.
                if (moveActive && moveFadeCounter < 1)
                {
                    moveFadeCounter += Time.deltaTime * fadeSpeedOnMove;
                    if(moveFadeCounter > 1)
                    {
                        moveFadeCounter = 1;
                    }
                }
                else if(!moveActive && moveFadeCounter > 0)
                {
                    moveFadeCounter -= Time.deltaTime * fadeSpeedOnMove;
                    if (moveFadeCounter < 0)
                    {
                        moveFadeCounter = 0;
                    }
                }
            break;
        }
    }

    //da draw
    void OnGUI()
    {
        // Nothing is drawn while deco mode is on.
        if (UserDecoManager.decoMode) { return; }
        // The GUI colour is saved here and restored at the end, since alpha is changed per
        // element.
        Color guiColor = GUI.color;
        float bgAlpha = 1.0f - moveFadeCounter;

        GuiScaling.SetScaling(true);

        if(bgAlpha > 0)
        {
            GUI.color = new Color(1, 1, 1, bgAlpha);

            GUI.DrawTexture(rectBgBars[0].GetRect(), bgProgressBar);
            GUI.DrawTexture(rectBgBars[1].GetRect(), bgProgressBar);
        }
        // The fill grows from the bottom: with texBar height 200 and progress 25, it is drawn 150
        // px down and 50 px tall.
        if (state == State.dance && actMove >= 0 && bgAlpha > 0)
        {
            GUI.DrawTexture(new Rect(rectBgBars[0].GetRect().x + offsetProgressBar.x, rectBgBars[0].GetRect().y + offsetProgressBar.y + symbols[actMove].texBar.height * ((100 - progress) / 100), symbols[actMove].texBar.width, symbols[actMove].texBar.height * (progress / 100)), symbols[actMove].texBar);
            GUI.DrawTexture(new Rect(rectBgBars[1].GetRect().x + offsetProgressBar.x, rectBgBars[1].GetRect().y + offsetProgressBar.y + symbols[actMove].texBar.height * ((100 - progress) / 100), symbols[actMove].texBar.width, symbols[actMove].texBar.height * (progress / 100)), symbols[actMove].texBar);

            for (int i = 0; i < 4; i++)
            {
                GUI.DrawTexture(barIcon[i], symbols[actMove].texBarIcon);
            }
        }

        if (bgAlpha > 0)
        {
            GUI.color = new Color(1, 1, 1, bgAlpha);
            for (int i = 0; i < 4; i++)
            {
                GUI.DrawTexture(rectClickzones[i].GetRect(), texClickzone);
            }
        }

        // Bursts use their own colour, so they keep fading out even while the rest of the GUI is
        // hidden.
        for (int i = burstingSymbols.Count - 1; i >= 0; i--)
        {
            GUI.color = burstingSymbols[i].color;
            GUI.DrawTexture(burstingSymbols[i].rect, burstingSymbols[i].texture);
        }

        if (bgAlpha > 0)
        {
            for (int i = movingSymbols.Count - 1; i >= 0; i--)
            {
                // Alpha ramps in until the symbol enters the hit window. With symbolMoveTime 2 and
                // precessionNormal 0.25, the ramp lasts 1.75 s, and at 0.875 s the alpha is half
                // of bgAlpha.
                if (movingSymbols[i].counter < actSong.symbolMoveTime - actSong.precessionNormal)
                {
                    GUI.color = new Color(1, 1, 1, bgAlpha * movingSymbols[i].counter / (actSong.symbolMoveTime - actSong.precessionNormal));
                    GUI.DrawTexture(movingSymbols[i].rect, movingSymbols[i].texture);
                }
                else
                {
                    GUI.color = new Color(1, 1, 1, bgAlpha);
                    GUI.DrawTexture(movingSymbols[i].rect, movingSymbols[i].texture);
                }
            }
        }

        GUI.color = guiColor;
        GuiScaling.SetScaling(false);
    }

    public override void OnIdleAnimation()
    {
        // no idle anim for this level, appearently
    }

    /* ------------------------------------------------------------------ */

    public override void DeInit()
    {
        // Destroying the game object also ends the MonoBehaviour callbacks.
        Object.Destroy(gameObject);
    }

    public override void OnItemDrag(InteractionItem _item)
    {
        // The dog barks at any dragged item that is not a disco item.
        if (!(_item is ItemDisco))
        {
            Game.GetDog().PlayAnimation("bark", false);
        }
    }

    public override void OnItemDrop(InteractionItem _item, Vector2 _position)
    {
        if (!(_item is ItemDisco))
        {
            GetComponent<AudioSource>().PlayOneShot(wrongItemSound);
        }
        else
        {
            // The first song whose id equals the item's songName is chosen, and the inventory
            // fades out to start the sequence. When no song matches, the item is passed to
            // UseInventoryItem instead.
            for (int i = 0; i < songs.Length; i++)
            {
                if (songs[i].id.CompareTo(((ItemDisco)_item).songName) == 0)
                {
                    actSong = songs[i];
                    Inventory.Show(false, Inventory.Mode.standard);
                    state = State.waitingForInventoryFadeout;
                    return;
                }
            }
            Game.GetItems().UseInventoryItem(_item);

        }
    }

    public override void OnItemCancel(InteractionItem _item)
    {
        // not used by this minigame
    }

    public override void OnActionComplete()
    {
        // is this really important?
    }


    public void OnGetFocus()
    {
        // Acts only when the focus priority is minigameArea, and always releases the focus
        // afterward.
        if (FocusManager.GetFocusPriority() == FocusPriority.minigameArea)
        {
            if (selectedButton == Buttons.btnMap)
            {
                Game.PlayButtonSound();
                Game.ShowMap(true);
            }
            FocusManager.ReleaseFocus(null);
        }
    }

    /// <summary>
    /// Points the camera back at cameraPosition, lets the GUI fade back in and counts the completed
    /// move.
    /// </summary>
    public void OnDanceFinished()
    {
        GameObject go = GameObject.Find(cameraPosition);
        if (go != null)
        {
            CameraControl.SetTargetGameObject(go);
        }

        moveActive = false;

        numMoves++;
    }

    public override bool StandardButtonsVisible()
    {
        // Returns false while any of these checks blocks the standard buttons.
        if (Game.GetDog() == null)
            return false;

        if (!CameraControl.IsTargetReached())
            return false;

        if (Map.IsVisible())
            return false;

        if (Help.IsVisible())
            return false;

        if(Game.GetDog().GetState() == DogState.busy)
            return false;

        return true;
    }

    private void StartSong()
    {
        numActions++;
        // The first wave comes after one beat plus the song's beat offset.
        waveCounter = actSong.beatTime + actSong.beatOffset;
        state = State.dance;
        if (Game.GetAudio() != null && actSong.music != null)
        {
            GetComponent<AudioSource>().PlayOneShot(actSong.music);
            songCounter = actSong.music.length;
        }
        Game.GetDog().PlayAnimation("dance_idle", true);
        // Passing -1 means there is no current move, so the first hit of any type only selects
        // that move.
        StartInputSequence(-1);
        numMoves = 0;
        symbolDistancePerSecond = offsetSymbolTarget / actSong.symbolMoveTime; //px per second the symbols fall
        playTime = 0.0f;
    }

    /// <summary>
    /// Each wave places the first four entries of the song's symbol list in random order, one per
    /// lane; because each lane removes the entry it picked, every entry appears exactly once.
    /// </summary>
    private void StartWave()
    {
        //build array of symbols that will spawn in this wave
        List<int> positions = new List<int>(4);
        for (int i = 0; i < 4; i++)
        {
            positions.Add(actSong.symbols[i]);
        }

        //spawn the symbols
        for (int i = 0; i < 4; i++)
        {
            MovingDanceSymbol symbol = new MovingDanceSymbol();
            symbol.wave = numWaves;
            // The upper bound of the integer Range is exclusive, so idx always indexes a remaining
            // entry.
            int idx = UnityEngine.Random.Range(0, positions.Count);
            symbol.type = positions[idx];
            symbol.texture = symbols[symbol.type].texIcon;
            symbol.lane = i;
            symbol.counter = 0.0f;
            positions.RemoveAt(idx);
            movingSymbols.Add(symbol);
        }

        numWaves++;
    }

    //when player clicks: Chech if a symbol is at one of the targets. If yes: burst it. If no: do nothing.
    public void OnFingerDown(FingerDownEvent _event)
    {
        if (UserDecoManager.decoMode) { return; }

        // Only the first finger counts, and only during the dance with no map or help open.
        if (_event.Finger.Index != 0)
            return;

        if (state != State.dance)
            return;

        if (Map.IsVisible() || Help.IsVisible())
            return;

        //rescale the click position to game pixels
        Vector2 clickPos = new Vector2(_event.Position.x / GuiScaling.factor, (GuiScaling.realHeight - _event.Position.y) / GuiScaling.factor);

        //check if there is a symbol to burst
        for(int i = 0; i < 4; i++)
        {
            // The touch y is flipped because touch input starts at the bottom, while GUI rects
            // start at the top.
            if (clickRect[i].Contains(clickPos))
            {
                // Scans this lane from the newest symbol and hits the first one inside the timing
                // window; a tap with none in range does nothing.
                for(int j = movingSymbols.Count - 1; j >= 0; j--)
                {
                    if (movingSymbols[j].lane == i)
                    {
                        // Seconds from the ideal arrival; a counter of 1.9 with symbolMoveTime 2
                        // gives 0.1.
                        float diff = Mathf.Abs(movingSymbols[j].counter - actSong.symbolMoveTime);
                        if (diff <= actSong.precessionNormal)
                        {
                            HitType hit = HitType.miss;
                            //check if the player was too fast for the actual song
                            if (numSymbols > 0 && Time.time - timeLastSymbol - actSong.beatTime - 2 * actSong.precessionNormal > 0)
                            {
                                actInputSequenceMissedSymbol = true;
                            }
                            timeLastSymbol = Time.time;
                            numSymbols++;

                            //check acuracy and which symbol is should be
                            if (diff <= actSong.precessionPerfect)
                            {
                                progress += actSong.progressPerPerfectHit;
                                hit = HitType.perfect;
                            }
                            else if (diff <= actSong.precessionGood)
                            {
                                progress += actSong.progressPerGoodHit;
                                hit = HitType.good;
                            }
                            else if (diff <= actSong.precessionNormal)
                            {
                                progress += actSong.progressPerHit;
                                actInputSequenceOnlyGoodHits = false;
                                hit = HitType.bad;
                            }
                            // A hit of a different type starts a new sequence and zeroes progress,
                            // so that hit only selects the move.
                            if (actMove != movingSymbols[j].type)
                            {
                                StartInputSequence(movingSymbols[j].type);
                            }
                            else if (progress > 100)
                            {
                                GameObject go = GameObject.Find(danceCam);
                                if (go != null)
                                {
                                    CameraControl.SetTargetGameObject(go);
                                }

                                //reward xp 
                                int xp = 0;
                                // The perfect tier needs no missed gap and no bad hit; the good
                                // tier needs only no missed gap.
                                if (!actInputSequenceMissedSymbol && actInputSequenceOnlyGoodHits)
                                {
                                    xp = xpPerfectMove;
                                }
                                else if (!actInputSequenceMissedSymbol)
                                {
                                    xp = xpGoodMove;
                                }
                                else
                                {
                                    xp = xpMove;
                                }
                                Game.GetProgress().AddXP(xp, XPType.fun);

                                Game.GetDog().PlayAnimation(symbols[actMove].animation, false);
                                Game.GetDog().PlayAnimation("dance_idle", true);
                                // Resetting to -1 means the next hit selects the next move.
                                StartInputSequence(-1);

                                moveActive = true;
                                moveFadeCounter = 0;
                            }

                            //spawn new bursting symbol
                            BurstingDanceSymbol burst = new BurstingDanceSymbol();
                            // The burst is centred on where the hit icon is at this moment.
                            burst.position = new Vector2(movingSymbols[j].rect.x + movingSymbols[j].rect.width * 0.5f, movingSymbols[j].rect.y + movingSymbols[j].rect.height * 0.5f);
                            burst.texture = movingSymbols[j].texture;
                            burst.counter = 0;
                            burst.type = hit;
                            burstingSymbols.Add(burst);

                            movingSymbols.RemoveAt(j);

                            // Returning means one tap consumes at most one symbol.
                            return;
                        }
                    }
                }
            }
        }
    }

    public void StartInputSequence(int _type)
    {
        actMove = _type;
        progress = 0;
        actInputSequenceMissedSymbol = false;
        actInputSequenceOnlyGoodHits = true;
        numSymbols = 0;
        timeLastSymbol = 0;
    }

    public override void OnEscape()
    {
    }

    public override bool IsInIdleState()
    {


        // Idle means the inventory has reached its position and the camera has reached its target.
        return (Inventory.IsAtPosition() && CameraControl.IsTargetReached());

    }
}
