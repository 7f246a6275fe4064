using GameItems;
using UnityEngine;

/// <summary>
/// The building placement: placingItem is the building being placed, null when nothing is.
/// </summary>
public class PlacingItemSystem : MonoBehaviour
{
	public static PlacingItemSystem Instance;

	public PlaceItem placingItem;

	private void Awake()
	{
		Instance = this;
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
