/*
 * A single particle that, after Setup, moves toward a target point each frame and fades out,
 * deactivating itself once it is within 10 units of the target on both x and y.
 */
using System;
using UnityEngine;
using TMPro;

namespace Selrolor.TdF
{
    public class GenericParticleObject : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI label;
        [SerializeField]
        private CanvasGroup canvasGroup; 

        private float speed;
        private Vector3 target;
        private float fadeTimer = 0;

        public void Setup(float _speed, Vector3 _target, int value)
        {
            speed = _speed;
            target = _target;
            // The fade starts at speed and falls by speed per unscaled second, so it reaches zero
            // after one second whatever the speed; at speed 2 it stays at 1 or above for the first
            // half second.
            fadeTimer = 1 * speed;
            gameObject.SetActive(true);
            canvasGroup.alpha = 1f;

            if (label != null)
            {
                label.text = value > 0 ? value.ToString() : String.Empty;
            }
        }

        void Update ()
        {
            var dir = (transform.position - target);
            // Moves a fraction speed*dt of the remaining gap each frame, so the motion slows near
            // the target instead of arriving at a set time.
            transform.position = transform.position - dir * speed * Time.unscaledDeltaTime;
            fadeTimer -= speed * Time.unscaledDeltaTime;

            if (canvasGroup != null)
            {
                canvasGroup.alpha = fadeTimer;
            }

            if (Mathf.Abs(dir.x) < 10 && Mathf.Abs(dir.y) < 10)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
