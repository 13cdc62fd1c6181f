/*
 * Animates an image color, a canvas group alpha and a transform's scale between an A state and a B
 * state. Restart snaps everything to A and arms a countdown, and Update turns that countdown's
 * fraction of AnimationTime into the blend. When looping, the direction flips at each zero;
 * otherwise the animation ends at B. When syncing and looping together, the blend comes from the
 * current clock's millisecond instead of the countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class GenericAnimationColorChange : MonoBehaviour
{
    public Image ImageReference;
    public CanvasGroup CanvasGroupReference;
    public Transform TransformForScale;
    public float AnimationTime = 1.0f;
    public bool Reverse;
    public bool PlayOnEnable;
    public bool Loop = true;
    public bool unscaledTime;
    public float delay = 0;
    public Color ColorA;
    public Color ColorB;
    public bool WaitForStart;

    // scale changes
    public float scaleA = 1f;
    public float scaleB = 1f;

    public bool SynchronizeWithServerTime = false;

    /// <summary>
    /// Counts down from AnimationTime, plus delay after Restart; its fraction of AnimationTime is
    /// the blend percent, where 1 means the A state and 0 the B state.
    /// </summary>
    private float timer;
    private bool goingBack;
    /// <summary>
    /// Runtime copy of WaitForStart, set on each enable; while it is true Update does nothing, and
    /// only Restart clears it.
    /// </summary>
    private bool waitForStart;

    void OnEnable()
    {
        waitForStart = WaitForStart;

        if (PlayOnEnable)
        {
            Restart();
        }
    }

    void Update()
    {
        if (waitForStart)
            return;

        // The countdown path runs unless syncing and looping are both on.
        if (!SynchronizeWithServerTime || !Loop)
        {
            timer -= unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (timer <= 0.0f)
            {
                // When the countdown ends, a looping animation rearms without delay and flips
                // direction, while a one-shot animation holds the B values on every later frame.
                if (Loop)
                {
                    ResetTimer(false);
                    goingBack = !goingBack;
                }
                else
                {
                    SetColor(ColorB, ColorB.a);
                    SetScale(scaleB);
                }
            }

            if (timer > 0.0f)
            {
                float percent = timer / AnimationTime;

                // Inverting the percent makes this half run from B toward A.
                if (goingBack || Reverse)
                {
                    percent = 1.0f - percent;
                }

                SetNeededColor(percent);
                SetNeededScale(percent);
            }
        }
        else
        {
            // Clock path: a triangle wave over the current millisecond with a period of
            // 2*AnimationTime ms. With AnimationTime 0.5, time is 500; millisecond 750 gives 1.5,
            // folded to 0.5, while millisecond 500 gives 1, the A state.
            int time = Mathf.FloorToInt(AnimationTime * 1000f);
            float timeReminder = DateTime.Now.Millisecond % (time * 2);
            float signalPeriod = timeReminder / time;
            float percentageValue = signalPeriod > 1.0f ? 2.0f - signalPeriod : signalPeriod;

            SetNeededColor(percentageValue);
            SetNeededScale(percentageValue);
        }
    }

    /// <summary>
    /// Snaps every assigned target to its A value and arms the timer including delay; with no
    /// target assigned nothing changes and a waiting animation keeps waiting.
    /// </summary>
    public void Restart()
    {
        if (ImageReference != null)
        {
            ImageReference.color = ColorA;
            ResetTimer(true);
            waitForStart = false;
        }

        if (CanvasGroupReference != null)
        {
            CanvasGroupReference.alpha = ColorA.a;
            ResetTimer(true);
            waitForStart = false;
        }

        if (TransformForScale != null)
        {
            TransformForScale.localScale = new Vector3(scaleA, scaleA, scaleA);
            ResetTimer(true);
            waitForStart = false;
        }
    }

    /// <summary>
    /// Linear blend where percent 1 yields ColorA and 0 yields ColorB; for example, alpha A 1,
    /// alpha B 0 and percent 0.25 give 0.25. The blended alpha also drives the canvas group.
    /// </summary>
    private void SetNeededColor(float percent)
    {
        SetColor(new Color(
                ColorA.r - (ColorA.r - ColorB.r) * (1.0f - percent),
                ColorA.g - (ColorA.g - ColorB.g) * (1.0f - percent),
                ColorA.b - (ColorA.b - ColorB.b) * (1.0f - percent),
                ColorA.a - (ColorA.a - ColorB.a) * (1.0f - percent)),
                ColorA.a - (ColorA.a - ColorB.a) * (1.0f - percent));
    }

    /// <summary>
    /// Percent 1 gives scaleA and 0 gives scaleB, matching the color blend.
    /// </summary>
    private void SetNeededScale(float percent)
    {
        SetScale(scaleB - (scaleB - scaleA) * percent);
    }

    private void SetColor(Color colorImage, float alphaCanvas)
    {
        if (ImageReference != null)
        {
            ImageReference.color = colorImage;
        }

        if (CanvasGroupReference != null)
        {
            CanvasGroupReference.alpha = alphaCanvas;
        }
    }

    private void SetScale(float scale)
    {
        if (TransformForScale != null)
        {
            TransformForScale.localScale = new Vector3(scale, scale, scale);
        }
    }

    private void ResetTimer(bool withDelay = true)
    {
        // Restart passes true, so the first run also waits out delay, while rearming from the loop
        // skips it.
        if (withDelay)
        {
            timer = AnimationTime + delay;
        }
        else
        {
            // synchronization wont work if animation time is longer than 1 sec
            if (SynchronizeWithServerTime)
            {
                if (AnimationTime > 1)
                {
                    Debug.LogWarning("GenericAnimationColorChange::ResetTimer - synchronization with server time wont work because animation time is longer than 1 second");
                    timer = AnimationTime;
                }
            }
            else
            {
                timer = AnimationTime;
            }
        }
    }
}
