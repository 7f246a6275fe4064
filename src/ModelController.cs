/*
 * Removes every object parented under the left and right hand transforms, clearing whatever is
 * held in either hand.
 */
using UnityEngine;

public class ModelController : EnvironmentObject
{

    public Transform leftHand;
    public Transform rightHand;

    public void UnequipAll()
    {
        foreach (Transform tr in leftHand)
        {
            Destroy(tr.gameObject);
        }

        foreach (Transform tr in rightHand)
        {
            Destroy(tr.gameObject);
        }
    }

}
