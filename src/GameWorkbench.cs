/*
 * Reset, which the editor runs when the component is added or reset, fills the first slot of types
 * with the Workbench member whose name equals the GameObject's name. Default 0 counts as no match.
 */
using System.Linq;
using UnityEngine;

public class GameWorkbench : MonoBehaviour 
{
    public GameItems.Workbench[] types;

	void Reset () 
    {
        var workbench = (from GameItems.Workbench s in System.Enum.GetValues(typeof(GameItems.Workbench))
                 where s.ToString() == gameObject.name
                 select s).FirstOrDefault();

        if (workbench != 0)
        {
            if (types.Length == 0)
                types = new GameItems.Workbench[1];
            types[0] = workbench;
        }
	}
}
