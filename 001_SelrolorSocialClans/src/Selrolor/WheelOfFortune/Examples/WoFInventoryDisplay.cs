/*
 * Builds a one-line summary of the player's stored spin tokens and three currencies from
 * PlayerPrefs and writes it into a Text element; a key that was never saved is shown as 0 rather
 * than read, so a fresh install displays all zeros.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.WheelOfFortune.Examples
{
    public class WoFInventoryDisplay : MonoBehaviour
    {
        public Text DisplayedText;

        /// <summary>
        /// Reads PlayerPrefs afresh on every call, so callers must invoke it after each change to
        /// see current values.
        /// </summary>
        public void RefreshInventory()
        {
            DisplayedText.text = ShowStateOfInventory();
        }

        private string ShowStateOfInventory()
        {
            StringBuilder messageBuilder = new StringBuilder();
            messageBuilder.Append("tokens: ");
            // HasKey is checked first so the display shows an explicit 0 for a missing key instead
            // of relying on GetInt's default.
            messageBuilder.Append(PlayerPrefs.HasKey("spinTokens") ? PlayerPrefs.GetInt("spinTokens").ToString() : "0");

            messageBuilder.Append(", softC: ");
            messageBuilder.Append(PlayerPrefs.HasKey("C_SOFT") ? PlayerPrefs.GetInt("C_SOFT").ToString() : "0");

            messageBuilder.Append(", hardC: ");
            messageBuilder.Append(PlayerPrefs.HasKey("C_HARD") ? PlayerPrefs.GetInt("C_HARD").ToString() : "0");

            messageBuilder.Append(", stamina: ");
            messageBuilder.Append(PlayerPrefs.HasKey("C_STAMINA") ? PlayerPrefs.GetInt("C_STAMINA").ToString() : "0");

            return messageBuilder.ToString();
        }
    }
}
