using TdF.Localization;
using TMPro;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The rider a rank of the competition event wins: his name, speciality and league.</summary>
	public class SpecialEventCyclistRewardInfoModal : AbstractModalController
	{
		[SerializeField]
		private TextMeshProUGUI nameLabel;
		[SerializeField]
		private TextMeshProUGUI infoLabel;

		void Awake()
		{
			buttonClose.onClick.AddListener(delegate { Close(); });
		}

		public void Setup(CyclistStaticData cyclist, bool won)
		{
			LocalizationManager localization = LocalizationManager.Instance;
			nameLabel.text = cyclist.Name;
			infoLabel.text = localization.GetLocalizedString("ID_CYCLIST_TYPE_" + cyclist.Type) + ", " + localization.GetLocalizedString("ID_RIDER_" + cyclist.LeagueLevel)
				+ (won ? "\n" + localization.GetLocalizedString("ID_REWARD_WON") : string.Empty);
			ScreenManager.Instance.OpenInteractiveElement(this);
		}
	}
}
