using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One in-app product row of the shop: shows the store's name and price of the product.
/// </summary>
public class BillingItem : MonoBehaviour
{
	public Text nameText;
	public Text priceText;

	public void InitProduct(UM_InAppProduct product)
	{
		nameText.text = product.DisplayName;
		priceText.text = product.LocalizedPrice;
	}
}
