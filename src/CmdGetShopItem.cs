/*
 * Fetches the shop catalogue with getShopItem and maps each GetShopItemInfo into a
 * BalanceManager.Resource whose files list carries its drop entries, the same shape getSource
 * fills. The finished list replaces NetworkController.ShopList and ShopListReady is raised for
 * pollers.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DropInfo
{
    public string itemName;
    public float itemCnt;
    public float itemPercent;
}

[System.Serializable]
public class GetShopItemInfo
{
    public int shopItemId;
    public string shopItemName;
    public string shopItemType;
    public float shopItemPrice;
    public DropInfo[] shopDrop;
}

[System.Serializable]
public class GetShopItemInfoView
{
    public string cmd;
    public GetShopItemInfo[] data = new GetShopItemInfo[0];
}

public class CmdGetShopItem : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

	public CmdGetShopItem() : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        GetShopItemInfoView view = JsonUtility.FromJson<GetShopItemInfoView>(str);
		if (view != null)
		{
            List<BalanceManager.Resource> shopItems = new List<BalanceManager.Resource>();
            
            foreach (GetShopItemInfo item in view.data)
            {

                List<BalanceManager.Drops> drops = new List<BalanceManager.Drops>();

                foreach (DropInfo drop in item.shopDrop)
                {

                    // itemCnt is truncated by the int cast, e.g. 2.9 becomes 2.
                    BalanceManager.Drops shopItemDrop = new BalanceManager.Drops {
                        Item = drop.itemName,
                        Cnt = (int)drop.itemCnt,
                        Percent = drop.itemPercent
                    };
                    drops.Add(shopItemDrop);
                }

                // The price is stored in HP, truncated to int, so 9.99 becomes 9; DropPeriod and
                // DropsPerObj are fixed at 0 for shop items.
                BalanceManager.Resource shopItem = new BalanceManager.Resource {
                    Id = item.shopItemId,
                    Name = item.shopItemName,
                    Type = item.shopItemType,
                    HP = (int)item.shopItemPrice,
                    DropPeriod = 0,
                    DropsPerObj = 0,
                    files = drops

                };
                shopItems.Add(shopItem);
            }
            
            // Assigned before the flag so a poller that sees ShopListReady finds the full list.
            nc.ShopList = shopItems;
            nc.ShopListReady = true;
			return true;
		}
		return false;		
	}
	
	public CmdGetShopItem Data(string token, string deviceId)
	{
		CommandName = "getShopItem";
        personToken = token;
        personDeviceId = deviceId;
		return this;
	}
}
