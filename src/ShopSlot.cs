/*
 * One purchasable bundle in the shop. Init shows the name, cost and first item's icon. BuyThis
 * checks the player's gold, then asks for confirmation through ErrorDialog before granting the
 * items and deducting the cost.
 */
using GameItems;
using UnityEngine;
using UnityEngine.UI;

public class ShopSlot : DB_Core
{
    private GameObject prefab;

    public Text name;
    public Text costText;
    public Image icon;

    private int cost;

    #region Methods

    public void Init(string name, int cost, Item[] items)
    {
        this.name.text = name;
        costText.text = cost.ToString();
        this.items = items;
        this.cost = cost;
        // items must hold at least one element; an empty array throws here.
        icon.sprite = GetItemSprite(items[0].id);
    }

    public void BuyThis()
    {
        // A cost equal to the gold held passes this check.
        if (cost > PlayerStats.instance.goldValue)
        {
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney);
        }
        else
        {
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ShopSure,
            () =>
            {
                // Runs only after the player confirms: the items are dropped through the DB_Core
                // base, then the cost is added as negative gold.
                GetDrop(Vector3.zero);
                PlayerStats.CallAddGold(-cost, false);
                ErrorDialog.Instance.SetActive(false);
            });
        }
    }
    #endregion
}
