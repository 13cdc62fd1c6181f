using Selrolor.Belvinia.Entities;

/// <summary>
/// An in-app offer as the shop shows it: the package, and the store's price and texts for it.
/// </summary>
public class PurchaseCardModel
{
	public IAPPackage IAP;
	public string storeId;
	public string price;
	public string title;
	public string description;
	public string bundle;
	public string image;
	public bool isNonConsumable;

	public int GetSoftCurrencyValue()
	{
		return GetAddedValue("C_SOFT");
	}

	public int GetHardCurrencyValue()
	{
		return GetAddedValue("C_HARD");
	}

	private int GetAddedValue(string itemLabel)
	{
		int value = 0;
		if (IAP != null && IAP.Content != null && IAP.Content.AddedValue != null)
		{
			foreach (AddedValue added in IAP.Content.AddedValue)
			{
				if (added.ItemLabel == itemLabel)
					value += (int)added.Quantity;
			}
		}
		return value;
	}
}
