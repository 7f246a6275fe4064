/*
 * Base for UI slots that each hold at most one item record in the inherited items array. The slot
 * shows that record through an icon and a count text, and a background tint marks the active slot.
 * Subclasses supply SetActive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameItems
{
    public abstract class BaseSlot : DB_Core, Slot
    {
        public Image image, backGround;
        public Text countText;
		public bool updateInventory;
        public Color activeColor, inactiveColor;
        public bool isEmpty, isInactive;

        protected BaseSlot() : base(new int[0])
        {
        }

        public virtual void OnlyIcon(bool state)
        {
			Debug.LogError ("OnlyIcon");
        }

        /// <summary>
        /// Keeps items at exactly one entry. A null array becomes a new single record, and an array
        /// of any other length is replaced by a fresh Item before the count and id are written.
        /// </summary>
        public virtual void InitializeSlot(int id, int count)
        {
            if (items == null)
            {
                items = new[] { new Item { id = id, count = count } };
                return;
            }

            if (items.Length != 1)
                items = new[] { new Item() };

            items[0].count = count;

            if (items[0].id == id)
                return;

            items[0].id = id;
        }

        public void InitializeSlot(string name, int count)
        {
            InitializeSlot(NameToId(name), count);
        }

        /// <summary>
        /// Moves the highlight through the caller's reference. If slot A is active and B calls
        /// this, A gets inactiveColor, the reference now points to B, and B gets activeColor.
        /// Calling it on the already active slot changes nothing.
        /// </summary>
        public void ChangeActive(ref BaseSlot activeSlot)
        {
            if (activeSlot == this)
                return;

            if (activeSlot != null)
                activeSlot.backGround.color = inactiveColor;

            activeSlot = this;
            activeSlot.backGround.color = activeColor;
        }

        public void Despawn()
        {
            SmartPool.Instance.Despawn(gameObject);
        }

        public void SetActiveCountText(bool state)
        {
            if (countText != null)
                countText.gameObject.SetActive(state);
        }

        /// <summary>
        /// An empty slot hides its count and turns the icon fully transparent. A filled slot shows
        /// the count and a white icon.
        /// </summary>
        public void SetEmpty(bool state)
        {
            if (items != null && items.Length > 0)
                items[0].id = 0;

            isEmpty = state;

            SetActiveCountText(!state);

            image.color = state ? Color.clear : Color.white;
        }

        public void SetInteractive(bool state)
        {
            GetComponent<Button>().interactable = state;
        }

        public abstract void SetActive();
    }
}
