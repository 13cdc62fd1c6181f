using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.UI
{
    // A number between two limits, stepped by an increment with the previous/next buttons.
    public class TwoButtonsRangeCarousel : MonoBehaviour
    {
        [SerializeField]
        Button previousButton = null;
        [SerializeField]
        Button nextButton = null;
        [SerializeField]
        TextMeshProUGUI valueText = null;

        int min;
        int max;
        int increment;
        int currentElement;

        public Action<int> onElementChange;

        public int CurrentElement
        {
            get { return currentElement; }
            set { Show(value); }
        }

        public void SetLimits(int _min, int _max, int _increment)
        {
            min = _min;
            max = _max;
            increment = _increment;
            Show(Mathf.Clamp(CurrentElement, min, max));
        }

        void OnEnable()
        {
            previousButton.onClick.AddListener(OnPreviousClick);
            nextButton.onClick.AddListener(OnNextClick);
        }

        void OnDisable()
        {
            previousButton.onClick.RemoveListener(OnPreviousClick);
            nextButton.onClick.RemoveListener(OnNextClick);
        }

        void OnPreviousClick()
        {
            Change(Mathf.Max(min, CurrentElement - increment));
        }

        void OnNextClick()
        {
            Change(Mathf.Min(max, CurrentElement + increment));
        }

        void Change(int _value)
        {
            Show(_value);
            if (onElementChange != null)
            {
                onElementChange(_value);
            }
        }

        void Show(int _value)
        {
            currentElement = _value;
            valueText.text = _value.ToString();
        }
    }
}
