/*
 * Shop entry that sells the one item record its slot holds. If the player has enough gold, it adds
 * that id and count to the inventory and takes the price. Otherwise it shows a not-enough-money
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameItems
{
    public class ShopSlot : BaseSlot
    {
        public Image itemImage;
        public Text priceText;
        public int price;

        public override void SetActive()
        {
        }

        public void BuyThis()
        {
            // The comparison is inclusive, so gold exactly equal to the price still buys.
            if (PlayerStats.instance.goldValue >= price)
            {
                InventoryDB.inventoryDB.AddItem(items[0].id, items[0].count, true);
                GameEvents.EventManager.Instance.AddGold(-price);
            }
            else
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, ErrorDialog.ActionType.onlyCansel);
        }
    }
}
