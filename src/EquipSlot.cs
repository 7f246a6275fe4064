using UnityEngine;
using UnityEngine.UI;
using GameItems;
using GALMEZA.Patterns;

[ExecuteInEditMode]
public class EquipSlot : BaseSlot {
    public EquipReference equip;

    public override void InitializeSlot(int id, int count) {
        base.InitializeSlot(id, count);
        SetActiveCountText(false);
        
        this.image.color = Color.white;
        this.image.sprite = DB_Core.GetItemSprite(id);
    }

    /// <summary>
    /// A tap on the slot: a building is taken to be placed, food or drink is eaten (the slot goes
    /// with the last one), anything else is taken in hand.
    /// </summary>
    public override void SetActive()
    {
        int id = items[0].id;
        ItemData data = DataService.GetItemData(id);
        if (data.CompareItemType(ItemTypes.Building))
            PlacingItemSystem.Instance.TurnOn(id);
        else if (data.eatScores > 0 || data.waterScores > 0)
        {
            GameEvents.EventManager.Instance.OnEat(id);
            if (InventoryDB.inventoryDB.GetRecord(id).count == 0)
                Despawn();
        }
        else
            EquipSystem.Instance.Equip(id);
    }
}
