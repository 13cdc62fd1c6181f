/*
 * Wobbles a RectTransform's Z rotation back and forth each frame by a randomized step, reversing
 * direction once the angle passes ShakeStrength on either side of zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
    public class GenericAnimationShake : MonoBehaviour
    {
        public RectTransform RectTransformReference;
        public bool UseUnscaledDeltaTime = true;
        public float Speed = 0.2f;

        public float ShakeStrength = 20;
        public float ShakeMod = 2;

        private bool goBack = false;

        private float timeFromStartupLastFrame;

        void Update()
        {
            if (RectTransformReference != null)
            {
                float deltaTime = UseUnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime;
                // The step is Speed*deltaTime scaled by a random factor between 1 and 1+ShakeMod,
                // so with the defaults it is 0.2*dt times 1 to 3.
                float toAdd = (Speed * deltaTime) * (1 + UnityEngine.Random.Range(0, ShakeMod));

                // Euler angles come back in 0 to 360, so a small negative tilt shows up near 360;
                // the 180 split tells the two sides apart.
                float zValue = RectTransformReference.localEulerAngles.z;

                if (goBack == false)
                {
                    // With ShakeStrength 20, moving forward past 20 degrees reverses, and moving
                    // back below 340 degrees (that is, -20) turns forward again; the turning frame
                    // adds nothing.
                    if (zValue < 180 && zValue > ShakeStrength)
                    {
                        goBack = true;
                        toAdd = 0;
                    }
                }
                else
                {
                    if (zValue > 180 && zValue < 360 - ShakeStrength)
                    {
                        goBack = false;
                        toAdd = 0;
                    }
                }

                RectTransformReference.localEulerAngles = new Vector3(0, 0, RectTransformReference.localEulerAngles.z + (goBack ? -toAdd : toAdd));
            }
        }
    }
}
