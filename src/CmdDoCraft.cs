using System.Collections.Generic;
using UnityEngine;
using GameItems;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DoCraftItem
{
    public string itemDataId;
    public int craftTime;
    public ItemDataInfo[] itemData;
}

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DoCraftItemView
{
    public string cmd;
    public DoCraftItem[] data = new DoCraftItem[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер при Крафте предмета
/// Работает по аналогии с конструктором
/// </summary>
public class CmdDoCraft : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public int craftId;
    public int count;

    /// <summary>
    /// With several entries, each one overwrites the NetworkController fields, so only the last
    /// survives.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        DoCraftItemView view = JsonUtility.FromJson<DoCraftItemView>(str);

        if (view != null)
        {
            foreach (DoCraftItem citem in view.data)
            {
                // itemDataId comes back as a string; Convert.ToInt64 throws on non-numeric text
                // and gives 0 for null.
                NC.ItemDataId = System.Convert.ToInt64(citem.itemDataId);
                NC.CraftTime = citem.craftTime;
                // The multiplier and id come from this request's own fields, not from the reply.
                NC.CraftMultipier = count;
                NC.CraftItemId = craftId;

                List<ItemData> list = new List<ItemData>();

                foreach (ItemDataInfo ditem in citem.itemData)
                {
                    // Only id and stackCount come from the server; all other values are fixed
                    // placeholders.
                    ItemData item = new ItemData
                    {
                        id = ditem.itemId,
                        _typeItem = AllItems.Plant,
                        hand = EquipHand.Right,
                        damageType = DamageType.Null,
                        attackType = WeaponType.Null,
                        eatScores = 0,
                        healthScores = 0,
                        damageScores = 0,
                        waterScores = 0,
                        equip = EquipReference.Weapon,
                        stackCount = ditem.count
                    };

                    list.Add(item);

                }

                NC.ChangedCraftItems = list;
                
            }

            // A refused craft (error -5: too few ingredients, or a craft running) comes back with
            // no data, and starts nothing.
            if (view.data.Length > 0)
                NC.ReadyToStartCraft = true;
            else
                NC.CraftRefused = true;
            return true;
        }
        return false;
    }

    public CmdDoCraft Data(string token, string deviceId, int craftId, int count)
    {
        CommandName = "doCraft";
        personToken = token;
        personDeviceId = deviceId;
        this.craftId = craftId;
        this.count = count;
        return this;
    }
}
