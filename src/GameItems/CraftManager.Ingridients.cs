using System.Linq;

namespace GameItems
{
	public partial class CraftManager
	{
		/// <summary>
		/// True when the inventory holds every ingredient of the item's recipe, multiplier times.
		/// </summary>
		private bool ChechCraftIngridients(int id, TableQuery<CraftRecord> craftTable, int multiplier)
		{
			return craftTable.Where(x => x.item_id == id).ToList()
				.All(x => InventoryDB.inventoryDB.GetRecord(x.res_id).count >= x.res_count * multiplier);
		}
	}
}
