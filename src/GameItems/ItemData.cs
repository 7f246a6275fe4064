/*
 * Holds one item's definition: stats, equip slot and the kinds it belongs to. ToDB turns it into
 * flat ItemDataDB rows, one per item kind. ItemDataDB.ToData rebuilds an ItemData from one row's
 * scalar fields, plus the kinds of every row passed in. Neither direction copies count, nameRes or
 * targetLock. The enum name is derived from id, not read from _typeItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GameItems
{
    [Serializable]
    public class ItemData:EventArgs
    {
        #region FIELDS
        #endregion
        #region PROPERTIES
        [SerializeField]
        public int id { get; set; }
        [SerializeField]
        public AllItems _typeItem { get; set; }
        [SerializeField]
        public string nameRes { get; set; }
        [SerializeField]
        public int count { get; set; }
        public EquipHand hand { get; set; }
        public ItemTypes[] itemType { get; set; }
        public DamageType damageType { get; set; }
        public WeaponType attackType { get; set; }
        public float attackRange { get; set; }
        public int eatScores { get; set; }
        public int healthScores { get; set; }
        public int damageScores { get; set; }
        public int waterScores { get; set; }
        public float craftTime { get; set; }
        public EquipReference equip { get; set; }
        public int stackCount { get; set; }
        /// <summary>
        /// bit value, (0xステータス) in bit xステータス &i  ? true :false;
        /// </summary>
        public byte targetLock { get; set; }
        public System.Collections.BitArray canAttackTarget
        {
            get
            {
                // The byte is widened to short, giving a 16-bit array. On little-endian platforms
                // bits 0..7 hold targetLock and the rest are false, so a value of 5 sets bits 0
                // and 2. Each read builds a new array.
                var bits = new System.Collections.BitArray(BitConverter.GetBytes((short)targetLock).ToArray());
                return bits;
            }
        }
        #endregion

        public override string ToString()
        {
            // The itemType array is formatted by its own ToString, which for an array gives its
            // type name, not its elements.
            return string.Format("[Item: itemType {0},damageType {1}, eatScores{2},healthScores{3} ]",
                itemType,
                damageType,
                eatScores,
                healthScores
                );
        }

        /// <summary>
        /// True if any listed kind equals type. A null list logs a warning and returns false.
        /// </summary>
        public bool CompareItemType(ItemTypes type)
        {
            if (itemType != null)
                return itemType.Any(obj => obj == type);
            else
                Debug.LogWarning("NotFoundType" + type);

            return false;
        }

        public InventoryDB_Record GetRecord()
        {
            // The name comes from nameRes, not from the enum name of id.
            return new InventoryDB_Record 
            { 
                id = id, 
                name = nameRes,
                count = count
            };
        }
        public ItemDataDB[] ToDB()
        {
            var temp = new List<ItemDataDB>();
            // Each kind gives its own row that repeats every scalar field. Kinds [A, B] give two
            // rows with the same id, and an empty array gives no rows.
            if (itemType != null)
                temp.AddRange(itemType.Select(t => new ItemDataDB()
                {
                    id = id,
                    _typeItem = ((AllItems)id).ToString(),
                    hand = (int)hand,
                    itemType = (int)t,
                    damageType = (int)damageType,
                    attackType = (int)attackType,
                    attackRange = attackRange,
                    eatScores = eatScores,
                    healthScores = healthScores,
                    damageScores = damageScores,
                    waterScores = waterScores,
                    craftTime = craftTime,
                    equip = (int)equip,
                    stackCount = stackCount
                }));
            else
            { 
                // With no kinds at all, one row is still written and its itemType keeps the
                // default 0.
                temp.Add(new ItemDataDB()
                {
                    id = id,
                    _typeItem = ((AllItems)id).ToString(),
                    hand = (int)hand,
                    damageType = (int)damageType,
                    attackType = (int)attackType,
                    attackRange = attackRange,
                    eatScores = eatScores,
                    healthScores = healthScores,
                    damageScores = damageScores,
                    waterScores = waterScores,
                    craftTime = craftTime,
                    equip = (int)equip,
                    stackCount = stackCount
                });
            } return temp.ToArray();

        }
        
    }

    /// <summary>
    /// Flat storage row with every enum stored as an int. An item with several kinds is spread over
    /// several rows.
    /// </summary>
    public class ItemDataDB
    {

        public int id { get; set; }
        public string _typeItem { get; set; }
        public int hand { get; set; }
        public int itemType { get; set; }
        public int damageType { get; set; }
        public int attackType { get; set; }
        public float attackRange { get; set; }
        public int eatScores { get; set; }
        public int healthScores { get; set; }
        public int damageScores { get; set; }
        public int waterScores { get; set; }
        public float craftTime { get; set; }
        public int equip { get; set; }
        public int stackCount { get; set; }
        /// <summary>
        /// bit value, (0xステータス) in bit xステータス &i  ? true :false;
        /// </summary>
        public byte targetLock { get; set; }
        /// <summary>
        /// Scalar fields come from this row. itemType collects every row in DBS without filtering
        /// by id, so the caller must pass only rows that share this id.
        /// </summary>
        public ItemData ToData(ItemDataDB[] DBS)
        {
            var temp = new ItemData()
            {
                id = id,
                _typeItem = (AllItems)id,
                hand = (EquipHand)hand,
                itemType = DBS.Select(use=> (ItemTypes)use.itemType).ToArray(),
                damageType = (DamageType)damageType,
                attackType = (WeaponType)attackType,
                attackRange = attackRange,
                eatScores = eatScores,
                healthScores = healthScores,
                damageScores = damageScores,
                waterScores = waterScores,
                craftTime = craftTime,
                equip = (EquipReference)equip,
                stackCount = stackCount,
            };
            return temp;
        }
    }
}
