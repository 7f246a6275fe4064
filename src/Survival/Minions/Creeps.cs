namespace Survival.Minions
{
	/// <summary>
	/// The summonable minions, contiguous from 0 in the order of MinionsManager.minionsPrefabs. A
	/// name is the creep's save key, its shop-balance entry and its sprite 'Pets/&lt;name&gt;'; no creep
	/// is named by the code or data here, so the list is empty until the pets' data comes.
	/// </summary>
	public enum Creeps
	{
	}
}
