using System.Linq;

namespace GameItems
{
	public partial class CraftManager
	{
		/// <summary>
		/// True when the item has a recipe and the inventory holds every ingredient of it, multiplier
		/// times.
		/// </summary>
		private bool ChechCraftIngridients(int id, TableQuery<CraftRecord> craftTable, int multiplier)
		{
			var recipe = craftTable.Where(x => x.item_id == id).ToList();
			return recipe.Count > 0 && recipe.All(x => InventoryDB.inventoryDB.GetRecord(x.res_id).count >= x.res_count * multiplier);
		}
	}
}
