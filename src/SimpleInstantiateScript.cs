/*
 * Spawns one copy of prefab at this object's position in Awake. If the copy has a DB_Core
 * component, it is made into a pickable physics object with gravity and solid colliders.
 */
using GameItems;
using UnityEngine;

public class SimpleInstantiateScript : MonoBehaviour {

    #region Members

    public static SimpleInstantiateScript instance;

    public GameObject prefab;

    private GameObject spawned;
    #endregion

    #region Methods


    public void Awake()
    {
        if (spawned == null)
        {
            spawned = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
            DB_Core core = spawned.GetComponent<DB_Core>();
            // This setup requires a Rigidbody and a BoxCollider on the spawned root whenever
            // DB_Core is present.
            if (core)
            {
                core.isPickupAble = true;
                spawned.GetComponent<Rigidbody>().useGravity = true;
                spawned.GetComponent<Rigidbody>().isKinematic = false;
                spawned.GetComponent<BoxCollider>().isTrigger = false;
                spawned.GetComponentInChildren<BoxCollider>().isTrigger = false;
            }
        }
    }

    #endregion
}
