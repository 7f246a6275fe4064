using GameItems;
using UnityEngine;

/// <summary>
/// The item in the player's hand: equipping arms PlayerAttack with the item's weapon data; the
/// item wears down with use and breaks when its durability runs out.
/// </summary>
public class EquipSystem : MonoBehaviour
{
	// PlayerAttack reports the durability as a fraction of 300.
	public const int maxDurability = 300;

	public static EquipSystem Instance { get; private set; }

	public GameObject db_item;
	public int equipedItemDurability;

	[SerializeField] private Transform hand;

	private int equipedItemId;

	void Awake()
	{
		Instance = this;
	}

	// Called by the inventory when the player takes an item in hand.
	public void Equip(int id)
	{
		Unequip();
		ItemData data = DataService.GetItemData(id);
		equipedItemId = id;
		equipedItemDurability = maxDurability;
		db_item = DB_Core.GetItem(id);
		db_item.transform.SetParent(hand, false);

		PlayerAttack attack = PlayerAttack.instance;
		attack.weaponType = data.attackType;
		attack.damageType = data.damageType;
		attack.addDamage = data.damageScores;
	}

	/// <summary>
	/// A broken item is used up: one is taken from the inventory and the hands are left empty.
	/// </summary>
	public void DisDurability(int value)
	{
		equipedItemDurability -= value;
		if (equipedItemDurability > 0)
			return;

		InventoryDB.inventoryDB.RemoveItem(equipedItemId, 1);
		Unequip();
	}

	void Unequip()
	{
		if (db_item != null)
			Destroy(db_item);
		db_item = null;
		equipedItemId = 0;

		PlayerAttack attack = PlayerAttack.instance;
		attack.weaponType = WeaponType.Null;
		attack.damageType = DamageType.Null;
		attack.addDamage = 0;
	}
}
