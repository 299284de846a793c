/*
 * Plays animation sets on the Animation component through a one-slot queue. AddAnimation either
 * starts a set at once, when the current set is skippable, or parks it as the pending next set.
 * Each frame, Update checks whether the current clip has stopped. If so, it reports that clip to
 * the current minigame, and PlayNextAni then starts the pending set, repeats a looped set, or
 * falls back to the minigame's idle set. Play picks a weighted random clip from the set, hands the
 * set's dog state to the dog, and crossfades or hard-plays the clip. The methods that take an
 * AnimationEvent forward it to the minigame, a particle effect or the AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof (Animation))]
public class AnimationQueue : MonoBehaviour
{
    /// <summary>
    /// Single pending slot. AddAnimation replaces it only while it is empty or holds a skippable
    /// set, so a pending non-skippable set cannot be displaced.
    /// </summary>
    private AnimationSet nextSet = null;
    private AnimationSet currentSet = null;
    private AnimationInstance currentAni = null;
    /// <summary>
    /// Recomputed from the set on every Play. SetSkippable and StopAnimation force it true, which
    /// lets the next AddAnimation interrupt the running set.
    /// </summary>
    private bool currentSetSkipable = false;
    private bool currentLooped = false;
    private bool nextLooped = false;

    public List<AnimationSet> anims = new List<AnimationSet>();

    /// <summary>
    /// Example: the current set is not skippable and "sit" (not skippable) is pending;
    /// AddAnimation("jump") changes nothing and the request is dropped.
    /// </summary>
    public void AddAnimation(string _id, bool _looped)
    {
        if (currentSetSkipable)
        {
            if (nextSet == null || nextSet.skipable)
            {
                nextSet = null;
                Play(_id, _looped);
                return;
            }
        }

        if (nextSet == null || nextSet.skipable)
        {
            // An unknown identifier yields null, so PlayNextAni falls through to loop or idle.
            nextSet = GetSetByIdentifier(_id);
            nextLooped = _looped;
        }
    }

    public void Update()
    {
        // The idle fallback in PlayNextAni reads the minigame, so the queue does not advance
        // without one.
        if (Game.GetMinigame() == null)
        {
            return;
        }

        // currentAni is null on the first frame, so playback starts here. Stopping the component
        // also lands here and reports the stopped clip as complete.
        if (currentAni == null || !GetComponent<Animation>().IsPlaying(currentAni.animName))
        {
            // notify minigame, that animation ended
            if (Game.GetMinigame() != null && currentAni != null)
            {
                Game.GetMinigame().OnAnimationComplete(currentAni.animName);
            }

            PlayNextAni();
        }
    }

    /// <summary>
    /// Priority order is the pending set first, then a repeat of a looped current set, then the
    /// minigame's idle set.
    /// </summary>
    private void PlayNextAni()
    {
        if (nextSet != null)
        {
            Play(nextSet, nextLooped);
            // Cleared after playing so the pending set is consumed once; the loop flag resets with
            // it.
            nextSet = null;
            nextLooped = false;
        }
        else if (currentLooped)
        {
            // repeat current set
            Play(currentSet, true);
        }
        else
        {
            // play idle animation
            Play(Game.GetMinigame().idleAnimation, false);
        }
    }

    private void Play(string _id, bool _looped)
    {
        Play(GetSetByIdentifier(_id), _looped);
    }

    private void Play(AnimationSet _set, bool _looped)
    {
        // Captured before currentAni is replaced, so only a switch from an earlier clip may
        // crossfade.
        bool wasPlaying = currentAni != null;

        currentLooped = _looped;
        currentSet = _set;
        currentSetSkipable = currentSet.skipable;
        currentAni = currentSet.GetRandomAni();

        // Every Play pushes the set's state, and an idle state makes the dog notify the minigame.
        Game.GetDog().SetState(currentSet.dogState);

        AnimationClip clip = GetComponent<Animation>().GetClip(currentAni.animName);

        // When the name has no clip, the "edit_" variant is used instead. The prefixed name is
        // written into the shared AnimationInstance, so later picks of it look up the prefixed
        // name directly.
        if (clip == null)
        {
            currentAni.animName = "edit_" + currentAni.animName;
            clip = GetComponent<Animation>().GetClip(currentAni.animName);
        }

        // crossFadeSpeed is passed as the fade length. A value of zero or below, or nothing
        // currently playing, gives a hard Play.
        if (wasPlaying && GetComponent<Animation>().isPlaying && currentAni.crossFadeSpeed > 0)
        {
            GetComponent<Animation>().CrossFade(clip.name, currentAni.crossFadeSpeed);
        }
        else
        {
            GetComponent<Animation>().Play(clip.name);
        }
    }

    /// <summary>
    /// Linear search where the first match wins on duplicate identifiers; a miss logs a warning and
    /// returns null.
    /// </summary>
    private AnimationSet GetSetByIdentifier(string _identifier)
    {
        for(int i = 0; i < anims.Count; i++)
        {
            if (anims[i].identifier == _identifier)
            {
                return anims[i];
            }
        }

        Debug.LogWarning("animation identifier not found: " + _identifier);
        return null;
    }

    public void SkipAnimation()
    {
        // Starts the next set immediately; the interrupted clip is never reported to
        // OnAnimationComplete, since only Update does that.
        PlayNextAni();
    }

    /// <summary>
    /// Marks the queue as skippable, so the next AddAnimation plays at once; without one, the idle
    /// set follows.
    /// </summary>
    public void StopAnimation()
    {
        // currentAni is kept, so the next Update reports the stopped clip's name as complete
        // before choosing what follows.
        GetComponent<Animation>().Stop();
        currentSet = null;
        nextSet = null;
        currentLooped = false;
        currentSetSkipable = true;
    }

    public AnimationSet GetCurrentSet()
    {
        return currentSet;
    }

    public AnimationInstance GetCurrentAnim()
    {
        return currentAni;
    }

    public void StartParticleEffect(AnimationEvent _event)
    {
        // An empty string parameter means no effect is spawned.
        if (_event.stringParameter.Length > 0)
        {
            Game.InstantiateParticleEffect(_event.stringParameter);
        }
    }

    public void SetSkippable(AnimationEvent _event)
    {
        currentSetSkipable = true;
    }

    public void OnActionStart(AnimationEvent _event)
    {
        Game.GetMinigame().OnActionStart();
    }

    public void OnActionComplete(AnimationEvent _event)
    {
        Game.GetMinigame().OnActionComplete();
    }

    /// <summary>
    /// Each handler checks the minigame's runtime type; minigames of other types ignore the call.
    /// </summary>
    public void OnGetGift()
    {
        if (Game.GetMinigame() is MinigameStd)
        {
            ((MinigameStd)Game.GetMinigame()).OnGiftCollected();
        }
    }

    public void OnWakeUp(AnimationEvent _event)
    {
        if (Game.GetMinigame() is MinigameSleep)
        {
            ((MinigameSleep)Game.GetMinigame()).OnWakeUp();
        }
    }

    public void OnSleepIn()
    {
        if (Game.GetMinigame() is MinigameSleep)
        {
            ((MinigameSleep)Game.GetMinigame()).OnSleepIn();
        }
        else if (Game.GetMinigame() is MinigameStd)
        {
            ((MinigameStd)Game.GetMinigame()).OnSleepIn();
        }
    }

    public void OnPosing(AnimationEvent _event)
    {
        // A garden minigame treats this event as an action completing.
        if (Game.GetMinigame() is MinigameDress)
        {
            ((MinigameDress)Game.GetMinigame()).OnPosing();
        }
        else if (Game.GetMinigame() is MinigameGarden)
        {
            ((MinigameGarden)Game.GetMinigame()).OnActionComplete();
        }
    }

    public void OnDanceFinished(AnimationEvent _event)
    {
        if (Game.GetMinigame() is MinigameDisco)
        {
            ((MinigameDisco)Game.GetMinigame()).OnDanceFinished();
        }
        else if (Game.GetMinigame() is MinigameGarden)
        {
            ((MinigameGarden)Game.GetMinigame()).OnActionComplete();
        }
    }

    public void OnPlaySound(AnimationEvent _event)
    {
        if (_event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip)
        {
            // floatParameter is used as the volume scale for the one-shot.
            GetComponent<AudioSource>().PlayOneShot((AudioClip)_event.objectReferenceParameter, _event.floatParameter);
        }
    }
}
