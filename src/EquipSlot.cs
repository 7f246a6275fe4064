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

    public override void SetActive() { }
}
