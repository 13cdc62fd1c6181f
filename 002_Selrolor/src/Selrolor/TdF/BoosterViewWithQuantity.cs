using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
    /// <summary>
    /// Object show small count of how many booster user have. Show ony if count>0. Has own background image.
    /// </summary>
    public class BoosterViewWithQuantity : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI quantityLabel;
        [SerializeField]
        private TextMeshProUGUI quantityLabelShadow;
        [SerializeField]
        private Image icon;
        

        public void Setup(int quantity, BoosterType boosterType)
        {
            // Zero or less hides the whole object. The labels and icon keep their old values until
            // the next positive Setup.
            if (quantity > 0)
            {
                gameObject.SetActive(true);
                quantityLabel.text = quantity.ToString();
                quantityLabelShadow.text = quantity.ToString();
                BoosterStaticData.LoadCorrectIcon(icon, boosterType);
                
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
