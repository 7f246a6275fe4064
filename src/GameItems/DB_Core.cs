/*
 * Turns a scene object into a pickup source with a drop table. When the object is used, GetDrop
 * rolls each table entry, merges hits by id, logs them, adds their total to the resource rating
 * and puts them in the inventory. It then fires gotDrop and plays an icon effect, removes the
 * pointer, and may return the object to the pool. A reuse delay can make it pickable again later.
 * Static helpers map item ids to AllItems names, and from those names to sprites from one sheet
 * and to prefabs under Resources.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Rating;

namespace GameItems
{
    [Serializable]
    [ExecuteInEditMode]
    public class DB_Core : InteractableBase
    {

        /// <summary>
        /// Resources paths: the sprite sheet is read with LoadAll, and item prefabs are loaded as
        /// "Items/" plus the item name.
        /// </summary>
        const string spriteSheetPath = "ItemsSheet", itemsPath = "Items/";

        /// <summary>
        /// Drop table. GetDrop rolls each entry on its own against its rate.
        /// </summary>
        public Item[] items;

        public float pickupTime = 1;
        [Space(15)]
        public bool isPickupAble;
        /// <summary>
        /// When false, Use returns this object to the pool after rolling drops.
        /// </summary>
        public bool DontDestroyOnUse;
        /// <summary>
        /// Seconds after Use before isPickupAble is set back to true. Zero or less leaves it off.
        /// </summary>
        public float reuse;
        [SerializeField]
        private GameObject pointer;
        private bool destroyThisOnUse;

        public override bool canInteract
        {
            get { return isPickupAble; }
        }
        
        // purpose: to know if any pickup item is found so we can do something else
        public static event Action gotDrop;

        public override float interactTime
        {
            get { return pickupTime; }
        }

        public override GameObject icon
        {
            get;
            set;
        }

        public override string path
        {
            get { return IconPath.PickUpIcon.ToString(); }
        }

        /// <summary>
        /// Takes ids but ignores them and only calls the base constructor.
        /// </summary>
        public DB_Core(params int[] id) : base() { }

        public void Despawn()
        {
            SmartPool.Instance.Despawn(gameObject);
        }

        public void SetPointer(GameObject pointer)
        {
            this.pointer = pointer;
        }

        public void DespawnPointer()
        {
            if (pointer == null) return;

            SmartPool.Instance.Despawn(pointer);
            pointer = null;
        }

        public override void Use()
        {
            // Runs first, so the drop roll reads items and the position before the object is
            // despawned.
            GetDrop(transform.position);

            DespawnPointer();
            if (DontDestroyOnUse == false) Despawn();
            // Cleared so canInteract reports false until a reuse delay, if any, sets it again.
            isPickupAble = false;
            PickupTrigger.instance.RemoveExtras();
            if (reuse > 0) StartCoroutine(SetPickupable(reuse));
        }

        private IEnumerator SetPickupable(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            isPickupAble = true;
        }

        public void SourceFromGoName(bool isPickupable)
        {
            // Keeps the part of the name before the first "(", so "Rock(Clone)" is looked up as
            // "Rock".
            var res = BalanceManager.GetItemRes(gameObject.name.Split('(')[0]);
            // Without a balance entry, items and both flags keep their serialized values.
            if (res == null)
            {
                return;
            }
            items = BalanceManager.ToItems(res.files);

            // Only a non-empty table makes the object pickable, and its pickup time becomes 0.1
            // seconds.
            if (items.Length > 0)
            {
                isPickupAble = isPickupable;
                pickupTime = 0.1f;
            }
        }

        public void Init(bool isPickupable)
        {
            SourceFromGoName(isPickupable);
        }

        private void Start()
        {
            // Reloads items from balance data only when the object is already pickable and its
            // table has more than one entry.
            if (isPickupAble && items.Length > 1) Init(isPickupAble);
        }

        public void GetDrop(Vector3 pos)
        {
            List<Item> retData = new List<Item>();
            foreach (Item drop in items)
            {
                float rate = Random.value;

                // Random.value lies in 0..1, so a rate of 1 always passes and a rate of 0.25
                // passes about one roll in four.
                if (rate <= drop.rate)
                {
                    // Entries with the same id are merged. If entries for id 5 with counts 2 and 3
                    // both pass, one entry with count 5 results.
                    Item copy = retData.FirstOrDefault(x => x.id == drop.id);
                    if (copy == null)
                    {
                        retData.Add(drop.CreateCopy());
                    }
                    else
                    {
                        copy.count += drop.count;
                    }
                }
            }

            foreach (var itemDrop in retData)
            {
                ItemsLogManager.instance.AddLog(itemDrop.id, itemDrop.count);
            }

            // Counts are summed across all kinds, and the sum, which can be 0, is always sent to
            // the rating.
            int sumFound = retData.Sum(it => it.count);

            RatingController.Instance.ApplyValue(RatingType.RESOURCE, sumFound);

            InventoryDB.inventoryDB.AddItems<InventoryDB_Record>(retData.ToArray());

            if (retData.Count > 0 && gotDrop != null) gotDrop();

            // The effect uses only the first dropped item's icon. Passing Vector3.zero as pos
            // skips the effect.
            if (retData.Count > 0 && pos != Vector3.zero) PickupEffect(retData[0].id, pos);
        }

        protected void PickupEffect(int id, Vector3 pos)
        {
            // Projects the world position into the viewport of the camera from GetNPCamera, so the
            // icon starts where the drop happened.
            var args = new Effect2DMoveIconArgs()
            {
                ViewportPosition = SettingsController.Instance.GetNPCamera().WorldToViewportPoint(pos),
                Icon = GetItemSprite(id),
            };
            EffectController.instance.CreateEffect(Effect2DType.MoveIcon, args);
        }

        static Sprite[] _items;
        /// <summary>
        /// Loads the sheet on first access and reuses the cached array afterwards.
        /// </summary>
        public static Sprite[] itemsSprites { get { return _items ?? (_items = Resources.LoadAll<Sprite>(spriteSheetPath)); } }

        /// <summary>
        /// Linear search ignoring case. If nothing matches, it logs a warning and returns null.
        /// </summary>
        public static Sprite GetItemSprite(string name)
        {
            foreach (var item in itemsSprites)
            {
                if (item.name.ToUpper() == name.ToUpper())
                {
                    return item;
                }
            }

            Debug.LogWarningFormat("[Cant get icon] name: {0}", name);
            return null;
        }

        public static Sprite GetItemSprite(int id)
        {
            return GetItemSprite(IdToName(id));
        }

        public static Sprite GetItemSprite(Item item)
        {
            return GetItemSprite(IdToName(item.id));
        }

        public static GameObject GetItem(string name)
        {
            return Instantiate(Resources.Load(itemsPath + name)) as GameObject;
        }

        public static GameObject GetItem(int id)
        {
            return GetItem(IdToName(id));
        }
        public static string IdToName(int id)
        {
            // Returns null for an id that has no AllItems member.
            return Enum.GetName(typeof(AllItems), id);
        }
        public static int NameToId(string name)
        {
            // Only tries values from -10 to 124. An undefined value prints as its digits, so "7"
            // returns 7 if 7 has no member. Names outside the range log an error and give 0.
            for (int i = -10; i < 125; i++)
            {
                if (name == ((AllItems)i).ToString())
                    return i;
            }
            Debug.LogError(name + "Name not found : " + name);
            return 0;
        }
        public static int ItemToId(AllItems item)
        {
            // Returns the enum's value if it lies in -3..124. Otherwise it logs and returns 0.
            for (int i = -3; i < 125; i++)
            {
                if ((int)item == i)
                    return i;
            }
            Debug.LogError("Name not found : " + item);
            return 0;
        }

        public static InventoryDB_Record GetRecord(int id)
        {
            // A single unit of the item, named by its enum name.
            return new InventoryDB_Record { id = id, name = IdToName(id), count = 1 };
        }

        public virtual InventoryDB_Record GetRecord(Item item)
        {
            // Copies id and count, with the name taken from the enum rather than from the item.
            return new InventoryDB_Record { id = item.id, name = IdToName(item.id), count = item.count };
        }

    }


}
