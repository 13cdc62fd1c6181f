using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Asks whether to buy a jersey: the jersey's card and its price in hard currency.</summary>
public class BuyJerseyModal : AbstractModalController
{
	public Action closeCallback;

	[SerializeField] private JerseyCardView jerseyCard;
	[SerializeField] private TextMeshProUGUI priceLabel;

	void Awake()
	{
		confirmButton.onClick.AddListener(onConfirm);
		buttonClose.onClick.AddListener(delegate {
			Close();
			if (closeCallback != null)
			{
				closeCallback();
			}
		});
	}

	public void setData(JerseyStaticData jersey)
	{
		jerseyCard.BuildCard(jersey, Singleton<GameDataManager>.Instance.PlayerStateData.PlayerDefinedTeamJersey, null, false, true);
		priceLabel.text = jersey.Cost.ToString();
	}

	/// <summary>The buying closes the modal when it is done.</summary>
	public override void onConfirm()
	{
		if (confirmCallback != null)
		{
			confirmCallback();
		}
	}
}
