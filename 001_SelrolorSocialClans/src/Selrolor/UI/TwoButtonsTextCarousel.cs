using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.UI
{
    // Cycles through elements with the previous/next buttons and shows the current one as text.
    public class TwoButtonsTextCarousel<T> : MonoBehaviour
    {
        [SerializeField]
        Button previousButton = null;
        [SerializeField]
        Button nextButton = null;
        [SerializeField]
        TextMeshProUGUI elementText = null;

        T[] elements = new T[0];
        int currentIndex;

        public T CurrentElement
        {
            get { return elements.Length > 0 ? elements[currentIndex] : default(T); }
        }

        public void SetElements(T[] _elements)
        {
            elements = _elements;
            SetCurrentElement(0);
        }

        public void SetCurrentElement(int _index)
        {
            currentIndex = elements.Length > 0 ? Mathf.Clamp(_index, 0, elements.Length - 1) : 0;
            elementText.text = elements.Length > 0 ? elements[currentIndex].ToString() : string.Empty;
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
            if (elements.Length > 0)
            {
                SetCurrentElement((currentIndex + elements.Length - 1) % elements.Length);
            }
        }

        void OnNextClick()
        {
            if (elements.Length > 0)
            {
                SetCurrentElement((currentIndex + 1) % elements.Length);
            }
        }
    }
}
