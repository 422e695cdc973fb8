/*
 * Drives the chosen character's legacy Animation component by AnimationType. Each type indexes the
 * static name table, and most calls check that the clip exists, so a character that lacks a clip
 * simply skips it. Play cross-fades to a clip and, for one-shot clips that are not locked, starts
 * PlayDefaultAnimation. That coroutine returns to the run clip, or to railride on alternate
 * surfaces, at 80% of the clip and then fires the stored callback. ChangeEnabled gates most
 * changes and IsLocked stops the return to run. Init, called from Start, must run first because it
 * fetches the Animation component and applies the speed settings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterAnimations : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)AnimationType, so its order must match that enum; being static, the Run slot
    /// rewritten in Init is shared by every instance.
    /// </summary>
    private static string[] AnimationNames = new string[]{"run",
                                                          "jump_left",
                                                          "jump_right",
                                                          "jump",
                                                          "roll",
                                                          "front_collision",
                                                          "left_collision",
                                                          "half_collision",
                                                          "fly",
                                                          "dive_once",
                                                          "jet_pack",
                                                          "salto",
                                                          "boost",
                                                          "startrail",
                                                          "railride",
                                                          "stoprail"};

    public Animation Animations;
    public AnimationState[] allanim;

    public AnimationTimers Timers;

    private MovmentMode levelMode;
    public string CurrentAnimation;
    private float _animationTimer;

    public bool IsAlternateSurface = false;

    public delegate void OnAnimationEnd();
    private OnAnimationEnd AnimationCallback;

    public bool IsLocked = false;
    public float AnimationTimer = 0.0f;

    public bool ChangeEnabled = true;

    void Awake()
    {
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        Animations = CharacterManager.Instance.chosenCharacter.GetComponent<Animation>();

        foreach (AnimationState anim in Animations)
        {
        }

        // With animations disabled, the Run slot points at a fly or dive clip, so every Run
        // request and every return to run use that clip.
        if (WorldManager.Instance.DisableAnimations)
        {
            if (WorldManager.Instance.IsJetpackEnabled)
                AnimationNames[(int)AnimationType.Run] = "fly";
            else
                AnimationNames[(int)AnimationType.Run] = "dive";
        }
        else
        {
            AnimationNames[(int)AnimationType.Run] = "run";
        }
        
        Timers.Info_SideJumpTime = Animations.animation["jump_left"].length;

        Animations["roll"].normalizedSpeed = Timers.RollSpeed;
        Animations["jump"].normalizedSpeed = Timers.JumpSpeed;
        Animations["salto"].normalizedSpeed = Timers.SaltoSpeed;
        Animations["jump_left"].normalizedSpeed = Timers.SideJumpSpeed;
        Animations["jump_right"].normalizedSpeed = Timers.SideJumpSpeed;
        Animations["front_collision"].speed = Timers.FrontCollisionSpeed;
        Animations["half_collision"].normalizedSpeed = Timers.HalfCollisionSpeed;
        Animations["run"].normalizedSpeed = Timers.RunSpeed;
        Animations["fly"].normalizedSpeed = Timers.FlySpeed;

        Play(AnimationType.Run);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Progress is time over length: a 1.2 s clip at 0.6 s gives 0.5; a missing or stopped clip
    /// gives 0.
    /// </summary>
    public float GetAnimationStep(AnimationType type)
    {
        string name = AnimationNames[(int)type];
        if (IsClipsAvailable(name) && IsPlaying(type))
        {
            return Animations[name].time / Animations[name].length;
        }
        return 0.0f;
    }

    public void SetAnimationSpeed(AnimationType type, float speed)
    {
        string name = AnimationNames[(int)type];
        if (IsClipsAvailable(name))
            Animations[name].speed = speed;
    }

    public void Blend(AnimationType type)
    {
        if (ChangeEnabled)
        {
            string name = AnimationNames[(int)type];
            if (IsClipsAvailable(name))
                Animations.Blend(name, 1);
        }
    }

    public void Rewind(AnimationType type)
    {
        if (ChangeEnabled)
        {
            string name = AnimationNames[(int)type];
            if (IsClipsAvailable(name))
            {
                Animations.Rewind(name);
            }
        }
    }

    public void PlayStatic(AnimationType type)
    {
        if (ChangeEnabled)
        {
            string name = AnimationNames[(int)type];
            if (IsClipsAvailable(name))
            {
                Animations.Play(name);
            }
        }
    }

    public void PlayQueue(AnimationType type, bool queue)
    {
        if (ChangeEnabled)
        {
            // The interrupted clip's callback fires here; it is taken and cleared first, so a
            // callback that itself calls Play or PlayQueue does not find itself again.
            OnAnimationEnd ended = AnimationCallback;
            AnimationCallback = null;
            if (ended != null)
                ended();

            // Cancels any pending return to run, and this path starts no new one.
            StopCoroutine("PlayDefaultAnimation");

            string name = AnimationNames[(int)type];
            if (IsClipsAvailable(name))
            {
                CurrentAnimation = name;
                if (queue)
                    Animations.CrossFadeQueued(name, 0.3f);
                else
                    Animations.CrossFade(name, 0.3f);
            }
        }
    }

    public void Play(AnimationType type, bool locked = false, OnAnimationEnd callback = null, float step = 0.0f)
    {
        // IsLocked is set even when the clip is missing or changes are disabled, and a return to
        // run already waiting in PlayDefaultAnimation also reads it.
        IsLocked = locked;
        string name = AnimationNames[(int)type];
        if (IsClipsAvailable(name) && ChangeEnabled)
        {
            OnAnimationEnd ended = AnimationCallback;
            AnimationCallback = null;
            if (ended != null)
                ended();

            StopCoroutine("PlayDefaultAnimation");

            CurrentAnimation = name;
            // Looping clips only cross-fade: no rewind, no return to run, and the callback
            // argument is not stored.
            if (Animations[name].wrapMode == WrapMode.Loop)
            {
                Animations.CrossFade(name, 0.3f);
            }
            else
            {
                // Rewinding a one-shot clip that is already playing restarts it instead of fading
                // into its current time.
                if (Animations.IsPlaying(name))
                    Animations.Rewind(name);

                Animations.CrossFade(name, 0.3f);

                if (!locked)
                {
                    AnimationCallback = callback;
                    StartCoroutine("PlayDefaultAnimation", name);
                }
            }

            // step is a fraction of the clip length: step 0.5 on a 2 s clip starts it at 1 s.
            Animations[name].time = Animations[name].length * step;
        }
    }

    bool IsClipsAvailable(string name)
    {
        AnimationClip clip = Animations.GetClip(name);
        if (clip != null)
            return true;

        return false;
    }

    public bool IsPlaying(AnimationType type)
    {
        string name = AnimationNames[(int)type];
        return Animations.IsPlaying(name);
    }

    /// <summary>
    /// True once time has reached length, e.g. at 1.0 s into a 1.0 s clip.
    /// </summary>
    public bool IsLastFrame(AnimationType type)
    {
        string name = AnimationNames[(int)type];
        if (IsClipsAvailable(name))
        {
            AnimationState state = Animations[name];
            if (state.length <= state.time)
                return true;
            else
                return false;
        }
        return false;
    }

    /// <summary>
    /// True only while the clip is playing and has not yet reached its end.
    /// </summary>
    public bool IsPlayingClamped(AnimationType animation)
    {
        if (IsLastFrame(animation) || !IsPlaying(animation))
            return false;
        else
            return true;
    }

    public bool IsPlayingNotClamped(AnimationType animation)
    {
        string name = AnimationNames[(int)animation];

        if(Animations.IsPlaying(name))
        {
            AnimationState state = Animations[name];
            if (state.length <= state.time)
                return false;
            else
                return true;
        }

        return false;
    }

    IEnumerator PlayDefaultAnimation(string animation)
    {
        // Polls every frame until 80% of the clip has played, so the 0.3 s fade back starts before
        // the clip ends.
        while (Animations[animation].normalizedTime < 0.8f)
            yield return 0;

        if (!IsLocked)
        {
            if (IsAlternateSurface)
                CurrentAnimation = "railride";
            else
                CurrentAnimation = AnimationNames[(int)AnimationType.Run];
            Animations.CrossFade(CurrentAnimation, 0.3f);
        }

        // Re-allows changes near the end of the clip, even if ChangeEnabled was turned off while
        // it played.
        if (!ChangeEnabled)
            ChangeEnabled = true;

        // The callback fires after the return to run, and also fires when IsLocked skipped that
        // return.
        OnAnimationEnd ended = AnimationCallback;
        AnimationCallback = null;
        if (ended != null)
            ended();
    }

    int boostCounter = 0;
    private float speed = 1.3f;

    /// <summary>
    /// Reschedules itself with Invoke: even counts wait a random 0 to 4 s and odd counts wait 0.5
    /// s, e.g. count 0 might wait 2.7 s and count 1 waits 0.5 s. Boost plays only while the run
    /// clip is current.
    /// </summary>
    void BoostAnimation()
    {
        float rand = (float)WorldManager.Random.NextDouble() * 4.0f;

        if (CurrentAnimation == AnimationNames[(int)AnimationType.Run])
        {
            Play(AnimationType.Boost);
        }

        if (boostCounter % 2 == 0)
            Invoke("BoostAnimation", rand);
        else
            Invoke("BoostAnimation", 0.5f);

        boostCounter++;
    }
}
