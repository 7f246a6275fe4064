/*
 * Parses an endCraft reply into ItemDataInfo entries and passes the result to NetworkController
 * through CraftedItem and the ItemCrafted flag.
 */
using UnityEngine;

[System.Serializable]
public class EndCraftView
{
    public string cmd;
    public ItemDataInfo[] data = new ItemDataInfo[0];
}

public class CmdEndCraft : CommandProcessor
{
	public CmdEndCraft()
		: base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        EndCraftView view = JsonUtility.FromJson<EndCraftView>(str);
		if (view != null)
		{
            foreach (ItemDataInfo item in view.data)
            {

                // Each pass overwrites CraftedItem, so with entries A then B only B remains.
                nc.CraftedItem = item;

            }
            // Set even when data is empty, in which case CraftedItem keeps its earlier value.
            nc.ItemCrafted = true;
			return true;
		}
		return false;		
	}
	
	public CmdEndCraft Data()
	{
		CommandName = "endCraft";
		return this;
	}
}
