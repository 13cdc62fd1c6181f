/*
 * Pulses a transform's uniform scale between scaleA and scaleB. OnEnable resets the scale to
 * scaleA and stops playback. Restart arms a countdown of animationTime that Update turns into a
 * fraction, first moving from A to B. It then returns to A if loop or finishAsStarted is set; with
 * neither set, it stops at B after one pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericAnimationScaleChange : MonoBehaviour
{
    [SerializeField]
    private Transform transformReference;
    [SerializeField]
    private float animationTime = 0.5f;
    [SerializeField]
    private bool loop;
    [SerializeField]
    private bool finishAsStarted = true;
    [SerializeField]
    private bool playOnEnable;

    // scale changes
    [SerializeField]
    private float scaleA = 1f;
    [SerializeField]
    private float scaleB = 1f;

    private float timer;
    private bool goingBack;
    private bool playing;

    void OnEnable()
    {
        // The transform must be assigned here, because it is used without a null check.
        transformReference.localScale = new Vector3(scaleA, scaleA, scaleA);
        playing = false;

        if (playOnEnable)
        {
            Restart();
        }
    }

    void Update()
    {
        if (!playing || transformReference == null)
            return;

        timer -= Time.deltaTime;

        if (timer <= 0.0f)
        {
            // At each zero the half is rearmed and flipped while looping, or once more to return
            // to A when finishAsStarted is set; otherwise scaleB is applied.
            if (loop || (finishAsStarted && !goingBack))
            {
                timer = animationTime;
                goingBack = !goingBack;
            }
            else
            {
                transformReference.localScale = new Vector3(scaleB, scaleB, scaleB);
            }
        }

        if (timer > 0.0f)
        {
            // For example, timer 0.125 of 0.5 gives 0.25, which the forward half inverts to 0.75,
            // so with A 1 and B 2 the scale is 1.75.
            float percent = timer / animationTime;

            if (!goingBack)
            {
                percent = 1.0f - percent;
            }

            
            float scale = scaleA - (scaleA - scaleB) * percent;

            transformReference.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
            // Once the timer stays at or below zero after the last half, this holds the final
            // scale every frame: A when finishAsStarted is set, otherwise B.
            if (finishAsStarted)
                transformReference.localScale = new Vector3(scaleA, scaleA, scaleA);
            else
                transformReference.localScale = new Vector3(scaleB, scaleB, scaleB);
        }
    }

    public void Restart()
    {
        if (transformReference != null)
        {
            transformReference.localScale = new Vector3(scaleA, scaleA, scaleA);

            timer = animationTime;
            goingBack = false;
            playing = true;
        }
    }
}
