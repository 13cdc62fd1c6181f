using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card of the shop's featured carousel: the offer's title, description and store price; its button buys it.
/// </summary>
public class FeaturedContentView : MonoBehaviour
{
	public PurchaseCardModel purchaseModel;
	public Action confirmCallback;

	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI descriptionLabel;
	[SerializeField] private Text priceLabel;
	[SerializeField] private Button buyButton;
	[SerializeField] private GameObject acquiredLabel;

	void Awake()
	{
		buyButton.onClick.AddListener(delegate {
			if (confirmCallback != null)
				confirmCallback();
		});
	}

	public void buildCard(PurchaseCardModel model)
	{
		purchaseModel = model;
		name = model.IAP.Label;
		titleLabel.text = model.title;
		descriptionLabel.text = model.description;
		priceLabel.text = model.price;
		acquiredLabel.SetActive(false);
		buyButton.interactable = true;
	}

	public void setAquired()
	{
		acquiredLabel.SetActive(true);
		buyButton.interactable = false;
	}
}
