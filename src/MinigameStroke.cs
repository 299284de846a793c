/*
 * Runs stroking: while a stroke is active and the finger moves, strokeDuration grows through at
 * least three StrokeStage entries, switching the dog's loop animation and camera target and
 * awarding love XP as each threshold is passed. After a pause of noStrokeDelay the bar drains, and
 * a full bar ends the session and returns to the standard minigame once the stroke bar is hidden.
 * OnDrag feeds finger movement and moves the particle emitter, OnGetFocus starts the stroke, and
 * Stop ends it, releasing focus and arming timeToRestroke before a new drag may request focus.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings for one stroke stage: seconds it adds to the bar, the looping dog animation, and XP
/// given when the stroke passes it.
/// </summary>
[System.Serializable]
public class StrokeStage
{
    public float duration;
    public string animationLoop;
    public int xpBonus;
}

public class MinigameStroke : IMinigame
{
    public string cameraPosition2;
    public string cameraPosition3;

    public GameObject strokeParticlePrefab;

    /// <summary>
    /// Indexed 0 to 2 directly in Update and OnGetFocus, so at least three entries are needed; any
    /// further entries only lengthen maxStrokeDuration.
    /// </summary>
    public StrokeStage[] strokeStages;

    public float noStrokeDelay;
    public float noStrokeFactor;

    public float timeToRestroke;

    private Vector3 strokeStartPos;

    private int lastFingerIndex;
    /// <summary>
    /// Ring buffer of the last 20 finger move distances; lastFingerIndex is the next slot to write.
    /// </summary>
    private float[] fingerDeltas = new float[20];
    private bool fingerMoved;

    private GameObject strokeParticleInstance;
    private ParticleSystem strokeParticleSystem;

    private bool strokeActive = false;
    /// <summary>
    /// -1 while no stage animation runs; 0 to 2 name the stage whose loop animation plays.
    /// </summary>
    private int strokeStage = -1;

    private bool wantsToLeave;

    /// <summary>
    /// UpdateFingerSpeedTracking sets animation speed to the average finger delta times sensitivity
    /// plus minAnimSpeed: an average of 35 gives 35 × 0.02 + 0.3 = 1.0.
    /// </summary>
    private float sensitivity = 0.02f;
    private float minAnimSpeed = 0.3f;

    private float strokeDuration;
    private float noStrokeDuration;

    private float maxStrokeDuration;

    /// <summary>
    /// Highest stage reached this session; stage XP and camera moves happen only when it rises, so
    /// a drained and refilled bar gives no second award.
    /// </summary>
    private int stageMax = 0;

    private enum Buttons
    {
        btnNone,
        btnMap,
    };

    private Buttons selectedButton;

    /// <summary>
    /// Counts down each frame; a drag start may request focus only once it is below zero.
    /// </summary>
    private float restrokeCounter;

    private void Awake()
    {
        Init();

        strokeParticleInstance = Instantiate(strokeParticlePrefab);
        strokeParticleSystem = strokeParticleInstance.GetComponent<ParticleSystem>();
        strokeParticleSystem.gameObject.SetActive(true);
        // Emission stays off until a drag moves over the dog.
        strokeParticleSystem.enableEmission = false;

        // Resting local position of the emitter; drag updates offset only its x from here.
        strokeStartPos = strokeParticleSystem.transform.localPosition;

        DontDestroyOnLoad(this);

        Game.GetStrokeBar().Show(true, StrokeMode.stroke);

        // Starting at timeToRestroke means a fresh drag cannot request focus at once; the request
        // made in Start begins the first stroke instead.
        restrokeCounter = timeToRestroke;

        maxStrokeDuration = 0;

        // Example: stage durations 2, 3 and 4 s give maxStrokeDuration 9 s, with stage 1 reached
        // at 2 s and stage 2 at 5 s.
        for (int i = 0; i < strokeStages.Length; ++i)
        {
            maxStrokeDuration += strokeStages[i].duration;
        }
    }

    private void Start()
    {
        FocusManager.RequestFocus(gameObject, FocusPriority.high);

        Inventory.Show(false, Inventory.Mode.standard);

        stageMax = 0;
    }

    private void OnDestroy()
    {
        var trackingData = new Dictionary<string, string>();

        trackingData.Add("actions", numActions.ToString());
        trackingData.Add("xp", Game.GetProgress().GetAndResetTrackXP().ToString());

        Game.GetStrokeBar().Show(false);

        Destroy(strokeParticleInstance);
    }

    private void Update()
    {
        restrokeCounter -= Time.deltaTime;

        // Leaving waits until the stroke bar reports hidden, so the switch happens after the bar
        // has gone.
        if (wantsToLeave == true && Game.GetStrokeBar().IsVisible() == false)
        {
            Game.SetMinigame(Minigames.MinigameStd);
        }

        // Progress grows only in frames that follow a finger move, by that frame's deltaTime;
        // fingerMoved is cleared, so a still finger adds nothing.
        if (strokeActive == true && fingerMoved == true)
        {
            strokeDuration += Time.deltaTime;
            noStrokeDuration = 0;

            fingerMoved = false;

            // A full bar ends the session: stroking stops, the last stage's XP is given, progress
            // is clamped and the bar hidden, and a later frame switches minigame once the bar
            // reports hidden.
            if (strokeDuration >= maxStrokeDuration)
            {
                ++numActions;
                Stop();

                wantsToLeave = true;
                strokeActive = false;

                Game.GetProgress().AddXP(strokeStages[2].xpBonus, XPType.love);

                strokeDuration = maxStrokeDuration;

                Game.GetStrokeBar().Show(false);
                Game.GetDog().PlayAnimation("idle", false);
            }
            else if (strokeStage < 2 && strokeDuration >= strokeStages[0].duration + strokeStages[1].duration)
            {
                // Reaching stage 2 for the first time moves the camera to the object named by
                // cameraPosition3, if found, and awards stage 1's XP; later passes only restore
                // the loop animation.
                if (stageMax < 2)
                {
                    if (cameraPosition3.Length > 0)
                    {
                        GameObject goCampos = GameObject.Find(cameraPosition3);
                        if (goCampos != null)
                        {
                            CameraControl.SetTargetGameObject(goCampos);
                        }
                    }

                    ++numActions;
                    stageMax = 2;

                    Game.GetProgress().AddXP(strokeStages[1].xpBonus, XPType.love);
                }

                strokeStage = 2;

                Game.GetDog().PlayAnimation(strokeStages[2].animationLoop, true);
            }
            else if (strokeStage < 1 && strokeDuration >= strokeStages[0].duration)
            {
                // Reaching stage 1 for the first time does the same with cameraPosition2 and stage
                // 0's XP.
                if (stageMax < 1)
                {
                    if (cameraPosition2.Length > 0)
                    {
                        GameObject goCampos = GameObject.Find(cameraPosition2);
                        if (goCampos != null)
                        {
                            CameraControl.SetTargetGameObject(goCampos);
                        }
                    }

                    ++numActions;
                    stageMax = 1;

                    Game.GetProgress().AddXP(strokeStages[0].xpBonus, XPType.love);
                }

                strokeStage = 1;

                Game.GetDog().PlayAnimation(strokeStages[1].animationLoop, true);
            }
            else if (strokeStage < 0)
            {
                strokeStage = 0;

                strokeActive = true;

                Game.GetDog().PlayAnimation(strokeStages[0].animationLoop, true);
            }
        }
        else if (wantsToLeave == false && strokeDuration > 0)
        {
            // After a pause of noStrokeDelay the bar drains at noStrokeFactor per second and the
            // dog falls back to idle.
            noStrokeDuration += Time.deltaTime;
            if (noStrokeDuration >= noStrokeDelay)
            {
                // With noStrokeFactor 2, each second of pause beyond the delay removes 2 s of
                // progress.
                strokeDuration -= Time.deltaTime * noStrokeFactor;
                if (strokeStage > -1)
                {
                    strokeStage = -1;
                    Game.GetDog().PlayAnimation(idleAnimation, false);
                }
            }

            // Once drained, Stop ends any active stroke and progress is clamped to zero.
            if (strokeDuration <= 0)
            {
                Stop();
                strokeDuration = 0;
            }
        }

        // Bar fill is progress as a fraction of all stage durations together.
        Game.GetStrokeBar().SetProgress(strokeDuration / maxStrokeDuration);
    }

    private void OnEnable()
    {
        GetComponent<DragRecognizer>().OnGesture += OnDrag;
    }

    public void OnDrag(DragGesture _gesture)
    {
        if (_gesture.Phase == ContinuousGesturePhase.Started)
        {
            // A new stroke is requested only when the drag starts on the dog and the restroke wait
            // has passed.
            if (Game.IsOverDog(_gesture.Position) == true &&
                restrokeCounter < 0)
            {
                FocusManager.RequestFocus(gameObject, FocusPriority.high);
            }
        }
        else if (_gesture.Phase == ContinuousGesturePhase.Updated)
        {
            if (strokeActive == true)
            {
                // The finger position is scaled to -0.5 to 0.5 across the screen; only x moves the
                // emitter, so a finger at three quarters of the width shifts it 0.25 right of its
                // resting position.
                Vector3 fingerPos = new Vector3(_gesture.Position.x / GuiScaling.realWidth - 0.5f, _gesture.Position.y / GuiScaling.realHeight - 0.5f, 0);

                Vector3 pos = strokeStartPos;
                pos.x += fingerPos.x;

                strokeParticleSystem.transform.localPosition = pos;

                // Particles are emitted only while the finger is over the dog.
                strokeParticleSystem.enableEmission = Game.IsOverDog(_gesture.Position);

                AddFingerDelta(_gesture.DeltaMove.magnitude);
                fingerMoved = true;
            }
        }
        else if (_gesture.Phase == ContinuousGesturePhase.Ended)
        {
            Stop();
        }
    }

    public void Stop()
    {
        strokeParticleSystem.enableEmission = false;

        // Focus is released only when a stroke was active, so repeated Stop calls don't release it
        // twice; the next stroke waits timeToRestroke.
        if (strokeActive == true)
        {
            FocusManager.ReleaseFocus(null);
            restrokeCounter = timeToRestroke;

            strokeActive = false;
        }
    }

    private float GetFingerSpeed()
    {
        float speed = 0;
        for (int i = 0; i < fingerDeltas.Length; ++i)
        {
            speed += fingerDeltas[i];
        }

        // Mean of all 20 slots, counting zeros recorded for still frames, so the speed falls off
        // over 20 samples after the finger stops.
        return speed / fingerDeltas.Length;
    }

    private void AddFingerDelta(float _delta)
    {
        fingerDeltas[lastFingerIndex] = _delta;

        ++lastFingerIndex;
        if (lastFingerIndex >= fingerDeltas.Length)
        {
            lastFingerIndex = 0;
        }
    }

    public void UpdateFingerSpeedTracking()
    {
        // A call with no movement since the last one records a zero, so the average decays.
        if (fingerMoved == false)
        {
            AddFingerDelta(0.0f);
        }
        fingerMoved = false;

        float animSpeed = 1;
        // While no stage runs, animation speed stays 1.
        if (strokeStage >= 0)
        {
            animSpeed = GetFingerSpeed() * sensitivity + minAnimSpeed;
        }

        // Applies the speed to every state of this object's own Animation component.
        foreach (AnimationState state in GetComponent<Animation>())
        {
            state.speed = animSpeed;
        }
    }

    private void OnGUI()
    {
        Game.GetProgress().Draw(true, true);
    }

    public override void OnIdleAnimation()
    {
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
    }

    public override void OnItemCancel(InteractionItem _item)
    {
    }

    public override void OnActionComplete()
    {
    }

    public void OnGetFocus()
    {
        // High focus starts the stroke at stage 0; superHigh is treated as a press of
        // selectedButton.
        if (FocusManager.GetFocusPriority() == FocusPriority.high)
        {
            strokeStage = 0;
            strokeActive = true;
            Game.GetDog().PlayAnimation(strokeStages[0].animationLoop, true);
        }
        else if (FocusManager.GetFocusPriority() == FocusPriority.superHigh)
        {
            if (selectedButton == Buttons.btnMap)
            {
                Game.ShowMap(true);
            }

            Game.PlayButtonSound();

            FocusManager.ReleaseFocus(null);
        }
    }

    public override bool StandardButtonsVisible()
    {
        if (Game.GetDog() == null)
        {
            return false;
        }

        // A camera still moving hides the buttons only when no stroke is active.
        if (CameraControl.IsTargetReached() == false &&
            strokeActive == false)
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

        return true;
    }

    public override void OnEscape()
    {
    }

    public override bool IsInIdleState()
    {
        // This minigame never reports an idle state.
        return false;
    }
}
