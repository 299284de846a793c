/*
 * BoneInfo maps a DogBone id to scene objects that are looked up by name at Start. Dog is the
 * animal object that survives scene loads. It forwards animation requests to the scene's
 * AnimationQueue and stores the DogState the queue reports. It scales every animation's speed by a
 * rolling average of finger deltas. It switches its looping sound either at once or after fading
 * the old clip out over loopFadeDuration. It also exposes bone lookups, a static position and an
 * editor-only state label.
 */
using UnityEngine;

[System.Serializable]
public class BoneInfo
{
    public DogBone id;
    public string[] boneNames = null;

    [HideInInspector]
    public GameObject[] bones = null;
}

public class Dog : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)DogBone. Start expects exactly numBones entries, each with boneNames set.
    /// </summary>
    public BoneInfo[] boneInfos = new BoneInfo[(int)DogBone.numBones];
    public float loopFadeDuration = 0.15f;

    private bool wantsToStart;
    private bool hasFocus;
    private bool gameActive;
    private Vector3 strokeStartPos;

    /// <summary>
    /// Ring buffer of the last 20 finger deltas; lastFingerIndex is the next slot to overwrite.
    /// </summary>
    private float[] fingerDeltas = new float[20];
    private int lastFingerIndex;
    private bool fingerMoved;
    private float sensitivity = 0.02f;
    private float minAnimSpeed = 0.3f;
    private AnimationQueue animQueue;
    private DogState state = DogState.idle;

    private AudioClip loopSoundNext = null;
    private float loopSoundCounter = 0;

    /// <summary>
    /// Static so that GetPosition needs no instance; it holds the transform of the last Dog that
    /// ran Start.
    /// </summary>
    static Transform trans;

    public void Awake()
    {
        DontDestroyOnLoad(this);

        // The queue is looked up once, so it must exist in the scene when Awake runs.
        animQueue = (AnimationQueue)FindObjectOfType(typeof(AnimationQueue));

        GameObject.Find("root").GetComponent<SkinnedMeshRenderer>().quality = SkinQuality.Bone2;
    }

	void Start ()
    {
        trans = transform;

        // GameObject.Find only returns active objects, so every listed bone must be active at
        // Start; misses are logged and left null.
        for(int i = 0; i < (int)DogBone.numBones; i++)
        {
            int size = boneInfos[i].boneNames.Length;
            boneInfos[i].bones = new GameObject[size];

            for (int k = 0; k < size; k++)
            {
                boneInfos[i].bones[k] = GameObject.Find(boneInfos[i].boneNames[k]);
                if (boneInfos[i].bones[k] == null)
                {
                    Debug.LogError("Dog bone " + i + "/" + k + " not found!");
                }
            }
        }
    }

    void Update()
    {
        if (wantsToStart)
        {
            wantsToStart = false;
        }

        // The counter runs down from loopFadeDuration and sets the volume to counter over
        // duration. Example: with 0.15 and 0.05 s elapsed, the counter is 0.1 and the volume is
        // about 0.67.
        if (loopSoundCounter > 0)
        {
            loopSoundCounter -= Time.deltaTime;
            if (loopSoundCounter <= 0)
            {
                // At the end of the fade the pending clip is swapped in, or playback stops for
                // null, and full volume and looping are restored.
                if (GetComponent<AudioSource>().clip != loopSoundNext)
                {
                    GetComponent<AudioSource>().clip = loopSoundNext;

                    if (GetComponent<AudioSource>().clip == null)
                    {
                        GetComponent<AudioSource>().Stop();
                    }
                    else
                    {
                        GetComponent<AudioSource>().Play();
                    }
                }

                loopSoundNext = null;

                GetComponent<AudioSource>().volume = 1;
                GetComponent<AudioSource>().loop = true;
            }
            else
            {
                GetComponent<AudioSource>().volume = loopSoundCounter / loopFadeDuration;
            }
        }
    }

    public void OnGetFocus()
    {
        if (!gameActive)
        {
            wantsToStart = true;
        }
        hasFocus = true;
    }

    public void OnAnimalReady()
    {
        gameActive = true;
    }

    public void Stop()
    {
        gameActive = false;
        if (hasFocus)
        {
            FocusManager.ReleaseFocus(this.gameObject);
            hasFocus = false;
        }
    }

    private bool IsFingerOverDog(Vector2 _fingerPos)
    {
        GameObject go = ClickRayCast.GetObjectUnderPoint((int)_fingerPos.x, (int)_fingerPos.y);
        return go == this.gameObject;
    }

    /// <summary>
    /// Averages all 20 slots, zeros included, so a single delta of 20 among 19 zeros gives 1.
    /// </summary>
    private float GetFingerSpeed()
    {
        float all = 0;

        for (int i = 0; i < fingerDeltas.Length; i++)
        {
            all += fingerDeltas[i];
        }

        return all / fingerDeltas.Length;


    }

    private void AddFingerDelta(float _delta)
    {
        fingerDeltas[lastFingerIndex] = _delta;
        lastFingerIndex++;

        if (lastFingerIndex >= fingerDeltas.Length)
        {
            lastFingerIndex = 0;
        }
    }

    /// <summary>
    /// When the finger has not moved since the last call, a zero is pushed, so the average decays
    /// to zero over 20 calls. While a game is active, the speed factor is average × 0.02 + 0.3; an
    /// average of 35 gives 1.0. Otherwise the factor is 1.
    /// </summary>
    public void UpdateFingerSpeedTracking()
    {
        if (!fingerMoved)
        {
            AddFingerDelta(0);
        }
        fingerMoved = false;

        float factor = 1;
        if (gameActive)
        {
            factor = GetFingerSpeed() * sensitivity + minAnimSpeed;
        }


        foreach(AnimationState ani in GetComponent<Animation>())
        {
            ani.speed = factor;
        }
    }

    public void PlayAnimation(string _ani, bool _looped = false)
    {
        animQueue.AddAnimation(_ani, _looped);
    }

    public void StopAnimation()
    {
        animQueue.StopAnimation();
    }

    /// <summary>
    /// AnimationQueue calls this on every Play, so the minigame is told about idle each time an
    /// idle set starts, repeats included.
    /// </summary>
    public void SetState(DogState _state)
    {
        state = _state;
        if (state == DogState.idle && Game.GetMinigame() != null)
        {
            Game.GetMinigame().OnIdleAnimation();
        }
    }

    public DogState GetState()
    {
        return state;
    }

    public void OnGUI()
    {
        if (Application.isEditor)
        {
            string text;

            switch (state)
            {
                case DogState.idle:
                    text = "Dog: idle";
                    break;
                case DogState.waitingForItem:
                    text = "Dog: waitingForItem";
                    break;
                case DogState.busy:
                    text = "Dog: busy";
                    break;
                default:
                    text = "Dog: ---";
                    break;
            }

            GUI.Label(new Rect(5, GuiScaling.realHeight - 40, 200, 20), text);
        }
    }

    /// <summary>
    /// DogBone.undef means the dog object itself; otherwise the first resolved bone is returned.
    /// </summary>
    public GameObject GetBone(DogBone _id)
    {
        if (_id == DogBone.undef)
        {
            return gameObject;
        }

        return boneInfos[(int)_id].bones[0];
    }

    public GameObject GetBone(DogBone _id, int _index)
    {
        if (_id == DogBone.undef)
        {
            return gameObject;
        }

        return boneInfos[(int)_id].bones[_index];
    }

    /// <summary>
    /// undef counts as one, to match GetBone returning the dog itself.
    /// </summary>
    public int GetBoneCount(DogBone _id)
    {
        if (_id == DogBone.undef)
        {
            return 1;
        }

        return boneInfos[(int)_id].bones.Length;
    }

    /// <summary>
    /// The switch is immediate when nothing is assigned or no fade is asked for, and the same clip
    /// is not restarted. A faded request only schedules the clip for Update. A second faded request
    /// during a fade replaces the pending clip and restarts the countdown at full volume.
    /// </summary>
    public void SetLoopSound(AudioClip _clip, bool _fade = false)
    {
        if (GetComponent<AudioSource>().clip == null || !_fade)
        {
            GetComponent<AudioSource>().volume = 1;
            GetComponent<AudioSource>().loop = true;

            if (GetComponent<AudioSource>().clip != _clip)
            {
                GetComponent<AudioSource>().clip = _clip;

                if (GetComponent<AudioSource>().clip == null)
                {
                    GetComponent<AudioSource>().Stop();
                }
                else
                {
                    GetComponent<AudioSource>().Play();
                }
            }
        }
        else
        {
            loopSoundNext = _clip;
            loopSoundCounter = loopFadeDuration;
        }
    }

    public void Show(bool _show)
    {
        gameObject.SetActive(_show);
    }

    public static Vector3 GetPosition()
    {
        return trans.position;
    }
}
