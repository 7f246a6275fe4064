/*
 * Extension that sets the active state of every non-null GameObject in an array. A null array does
 * nothing.
 */
using UnityEngine;

public static class GameObjectExtension{

    public static void SetActiveAll(this GameObject[] objects , bool state)
    {
        if (objects == null)
            return;
        foreach(var gm in objects)
        {
            if (gm == null)
                continue;
            gm.SetActive(state);
        }
    }
}
