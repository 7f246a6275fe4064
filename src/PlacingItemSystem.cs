using GameItems;
using UnityEngine;

/// <summary>
/// The building placement: placingItem is the building being placed, null when nothing is. It
/// stands where the crosshair's ray meets the ground until the player places it.
/// </summary>
public class PlacingItemSystem : MonoBehaviour
{
	public static PlacingItemSystem Instance;

	public PlaceItem placingItem;
	[SerializeField] private float maxDistance = 10f;

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Takes the building of an inventory item; its item is used when it is placed.
	/// </summary>
	public void TurnOn(int id)
	{
		TurnOff(true);
		placingItem = DB_Core.GetItem(id).GetComponent<PlaceItem>();
		placingItem.placingID = id;
	}

	// Triggers are skipped, so the ray passes the unplaced building's own collider.
	private void Update()
	{
		RaycastHit hit;
		if (placingItem && Physics.Raycast(CrossHairIndicator.Instance.attackRay, out hit, maxDistance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
			placingItem.transform.position = hit.point;
	}

	/// <summary>
	/// Places the building where it stands and takes its item from the inventory.
	/// </summary>
	public void Place()
	{
		if (!placingItem)
			return;
		placingItem.Place();
		InventoryDB.inventoryDB.RemoveItem(placingItem.placingID, 1);
		placingItem = null;
	}

	/// <summary>
	/// Stops placing; with despawn the unplaced building goes back to the pool.
	/// </summary>
	public void TurnOff(bool despawn)
	{
		if (despawn && placingItem)
			SmartPool.Instance.Despawn(placingItem.gameObject);
		placingItem = null;
	}
}
