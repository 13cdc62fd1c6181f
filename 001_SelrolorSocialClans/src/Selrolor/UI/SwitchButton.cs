using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.UI
{
    // A button that switches between on and off, showing the label of its state.
    public class SwitchButton : MonoBehaviour
    {
        [SerializeField]
        Button button = null;
        [SerializeField]
        TextMeshProUGUI label = null;

        string onLabel = string.Empty;
        string offLabel = string.Empty;

        public Action<bool> onSwitch;

        public bool IsOn { get; private set; }

        public void SetLabels(string _onLabel, string _offLabel)
        {
            onLabel = _onLabel;
            offLabel = _offLabel;
            label.text = IsOn ? onLabel : offLabel;
        }

        public void Switch()
        {
            IsOn = !IsOn;
            label.text = IsOn ? onLabel : offLabel;
            if (onSwitch != null)
            {
                onSwitch(IsOn);
            }
        }

        void OnEnable()
        {
            button.onClick.AddListener(Switch);
        }

        void OnDisable()
        {
            button.onClick.RemoveListener(Switch);
        }
    }
}
