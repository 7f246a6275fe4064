namespace Survival.Minions
{
	/// <summary>
	/// The summonable minions, contiguous from 0 in the order of MinionsManager.minionsPrefabs. A
	/// name is the creep's save key, its shop-balance entry and its sprite 'Pets/&lt;name&gt;'. The wolf
	/// (animals id 3) is the one creature the game's data holds.
	/// </summary>
	public enum Creeps
	{
		Wolf
	}
}
