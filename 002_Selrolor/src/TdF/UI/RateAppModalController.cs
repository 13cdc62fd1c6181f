/*
 * Two-stage rate-the-app modal. Open resets it to the rating question with yes and no buttons and
 * no feedback button. Rating opens the rating link, closes the modal and records the rating in
 * both the helper and the player profile. The first No swaps the yes button for a feedback button,
 * changes the texts and resets a session counter; a second No closes the modal. Feedback opens a
 * mail draft with a fixed subject and closes.
 */
using Selrolor.TdF;
using TdF.Localization;
using TdF.Player;
using TMPro;
using UIManager;
using UnityEngine;

namespace TdF.UI
{
    public class RateAppModalController : AbstractModalController
    {
        [SerializeField]
        private GameObject YesButtonContainer;
        [SerializeField]
        private GameObject FeedbackButtonContainer;
        [SerializeField]
        private GameObject NoButtonContainer;
        [SerializeField]
        private TextMeshProUGUI Title;
        [SerializeField]
        private TextMeshProUGUI Message;

        public override void Open(Object param = null)
        {
            base.Open(param);
            Title.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_RATE");
            Message.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_RATE_QUESTION");
            YesButtonContainer.SetActive(true);
            NoButtonContainer.SetActive(true);
            FeedbackButtonContainer.SetActive(false);
        }

        public void RateApp()
        {
            Application.OpenURL(Globals.RATE_APP_LINK);
            Close();
            Singleton<RateAppHelper>.Instance.AppRatedDontShowAnymore = true;
            Singleton<PlayerProfile>.Instance.SaveRateAppData(true);
        }

        public void GiveFeedback()
        {
            string email = "support@studio.example";
            string subject = "TDF2018 - My improvement feedbacks";
            // EscapeURL encodes spaces as +, which a mailto subject does not read as a space, so
            // they are changed to %20.
            string avoidPlus = WWW.EscapeURL(subject).Replace("+", "%20");
            Application.OpenURL("mailto:" + email + "?subject=" + avoidPlus);
            Close();
        }

        public void NotRate()
        {
            // Whether the yes button is showing tells which stage the modal is in.
            if (YesButtonContainer.activeInHierarchy)
            {
                YesButtonContainer.SetActive(false);
                FeedbackButtonContainer.SetActive(true);
                Title.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_THANKS_FOR_SUPPORT");
                Message.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_GIVE_US_YOUR_FEEDBACK");
                // Resets the counter of sessions since the player chose not to rate.
                Singleton<GameDataManager>.Instance.PlayerStateData.SessionNumberFromNotLiked = 0;

            }
            else
            {
                Close();
            }
        }
    }
}
