using UnityEngine;

namespace GameItems
{
    /// <summary>
    /// A slot of the craft panel: one craftable item in the craft list, or one ingredient of the
    /// chosen recipe. Activating it opens that item's recipe.
    /// </summary>
    public class CraftSlot : BaseSlot
    {
        public override void InitializeSlot(int id, int count)
        {
            base.InitializeSlot(id, count);
            image.color = Color.white;
            image.sprite = GetItemSprite(id);
            if (countText != null)
                countText.text = count.ToString();
        }

        public override void SetActive()
        {
            CraftManager.instance.SetInfo(items[0].id);
        }
    }
}
