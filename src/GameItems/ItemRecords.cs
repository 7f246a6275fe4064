using System;

namespace GameItems
{
    [Serializable]
    public class Item
    {
        public int id;
        public string name;
        public int count;
        /// <summary>
        /// Drop chance, 0..1.
        /// </summary>
        public float rate;

        public Item CreateCopy()
        {
            return (Item)MemberwiseClone();
        }
    }

    [Serializable]
    public class CombinedPoints
    {
    }

    /// <summary>
    /// One row of the player's inventory table.
    /// </summary>
    public class InventoryDB_Record
    {
        [PrimaryKey]
        public int id { get; set; }
        public string name { get; set; }
        public int count { get; set; }
    }

    /// <summary>
    /// One row of the craft table: item_id needs res_count of res_id. A recipe is offered from
    /// player_level on, once the workbench whose bit index is item_group is built.
    /// </summary>
    public class CraftRecord
    {
        public int item_id { get; set; }
        public int res_id { get; set; }
        public int res_count { get; set; }
        public int player_level { get; set; }
        public byte item_group { get; set; }
        public byte group_level { get; set; }
    }
}
