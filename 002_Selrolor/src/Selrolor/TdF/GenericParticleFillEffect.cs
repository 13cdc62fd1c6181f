/*
 * Spawns particle copies that fly to a target during a time window. StartAnimation resets the
 * clock, hides and forgets earlier copies, and can swap the target and the displayed value. Update
 * then counts unscaled time, and within the window Emmit instantiates one copy every frequency
 * seconds under this object. Each copy is jittered around its start and the target, then passed to
 * GenericParticleObject.Setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Selrolor.TdF
{
    public class GenericParticleFillEffect : MonoBehaviour
    {
        [SerializeField]
        private float frequency = 0.1f;
        [SerializeField]
        private float speed = 2f;
        [SerializeField]
        private GenericParticleObject elementToDuplicate;
        [SerializeField]
        private float time = 1.0f;
        [SerializeField]
        private Transform target;
        [SerializeField]
        private float delay;

        private List<GameObject> poolOfObjects = new List<GameObject>();
        /// <summary>
        /// Starts at float.MaxValue so nothing emits before the first StartAnimation; adding frame
        /// time keeps it past the window.
        /// </summary>
        private float timer = float.MaxValue;
        private float emmitTimer = 0;

        private int valueToDisplay;

        void Update ()
        {
            timer += Time.unscaledDeltaTime;

            // The emission window is [delay, delay + time): with delay 0.5 and time 1, copies
            // spawn from 0.5 s until just before 1.5 s of unscaled time.
            if (timer >= delay && !(timer >= delay + time))
            {
                Emmit();
            }
        }

        public void StartAnimation (Transform newTarget = null, int value = -1)
        {
            timer = 0;

            // Zeroed so the first Emmit call in the window spawns a copy at once.
            emmitTimer = 0;
            valueToDisplay = value;
            if (poolOfObjects != null)
            {
                // Earlier copies are deactivated and dropped from the list rather than destroyed.
                for (int i = 0; i < poolOfObjects.Count; i++)
                {
                    poolOfObjects[i].SetActive(false);
                }

                poolOfObjects.Clear();
            }

            if (newTarget != null)
            {
                target = newTarget;
            }
        }

        void Emmit ()
        {
            emmitTimer -= Time.unscaledDeltaTime;

            if (emmitTimer <= 0 && target != null)
            {
                // Rearmed to frequency, so at 0.1 about ten copies spawn per second, never more
                // than one per frame.
                emmitTimer = frequency;

                var element = Instantiate(elementToDuplicate, transform);

                // The same random offset is used on all three axes, so copies scatter along a
                // diagonal; the target point is jittered the same way within ±10.
                float rangeX = UnityEngine.Random.Range(-40f, 40f);
                element.transform.localPosition = element.transform.localPosition + new Vector3(rangeX, rangeX, rangeX);
                element.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

                float rangeXTarget = UnityEngine.Random.Range(-10f, 10f);
                element.Setup(speed, target.position + new Vector3(rangeXTarget, rangeXTarget, rangeXTarget), valueToDisplay);
                poolOfObjects.Add(element.gameObject);
            }
        }

        public float GetDelay ()
        {
            return delay;
        }

        public void OverrideDelay (float val)
        {
            delay = val;
        }
    }
}
