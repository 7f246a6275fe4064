namespace GameItems
{
    /// <summary>
    /// Item ids; the member name is the item's sprite name in ItemsSheet and its prefab name under
    /// Resources/Items. Only the items the code names are listed.
    /// </summary>
    public enum AllItems
    {
        Cane = 1,
        Plant = 2,
        Bow = 3,
        Torch = 4,
        Bucket = 5,
        Water = 6,
        Workbench = 7,
        Soup = 8,
        FishingHook = 16,
        MakeshiftWoodenArrows = 22
    }

    public enum BuildingTypes
    {
    }

    /// <summary>
    /// Member names are the Type strings of the ItemSources entries.
    /// </summary>
    public enum DamageType
    {
        Null,
        Animal,
        Tree,
        Rock
    }

    public enum EquipHand
    {
        Right
    }

    public enum EquipReference
    {
        Weapon
    }

    /// <summary>
    /// All (0) is the craft panel's default filter and lets every item through; the others are the
    /// panel's filters, and a Building is placed rather than held.
    /// </summary>
    public enum ItemTypes
    {
        All = 0,
        Tool = 1,
        Food = 2,
        Building = 3
    }

    /// <summary>
    /// Every member that is not named in PlayerAttack.SetAction attacks in melee.
    /// </summary>
    public enum WeaponType
    {
        Null,
        Melee,
        Bow,
        Torch,
        Fishing,
        Bucket
    }

    /// <summary>
    /// A value is a bit index of CraftManager.enabledWorkbenches and a recipe's item_group; the
    /// names are the workbench objects' names. None (bit 0, set in CraftManager's default mask)
    /// marks the recipes that need no workbench.
    /// </summary>
    public enum Workbench
    {
        None = 0,
        Workbench = 1
    }
}
