/*
 * Places one summoned minion near the player. TurnOn spawns the minion from the pool inactive, and
 * a coroutine then searches each frame for a usable navmesh point. Once it finds one, it activates
 * the minion as a patrolling follower of the player and drops a marker arrow. TurnOff cancels a
 * pending placement.
 */
using AI;
using GALMEZA.Patterns;
using PlacingItem;
using System.Collections;
using UnityEngine;

public class MinionPlacing : Singleton<MinionPlacing>
{
    /// <summary>
    /// Used three ways: as the minimum height a sampled point must exceed, as the distance ahead of
    /// the player for the minion's patrol point, and as the raycast start offset above the minion.
    /// </summary>
    private const float MaxLegth = 10;

    /// <summary>
    /// Static flag that is true from TurnOn until a placement finishes or TurnOff runs.
    /// </summary>
    public static bool isPlacing;
    private  GameObject minion;
    public GameObject friendlyArrow;
    /// <summary>
    /// Only one minion is ever being placed, so an earlier pending one goes back to the pool first;
    /// a placed one is no longer held.
    /// </summary>
    public void TurnOn(GameObject prefab)
    {
        if (PlacingItemSystem.Instance)
            PlacingItemSystem.Instance.TurnOff(true);

        isPlacing = true;
        // Stops any earlier Placing loop before its minion is returned to the pool, so the old
        // loop never touches a despawned object.
        StopAllCoroutines();
        if (minion)
            SmartPool.Instance.Despawn(minion);

        minion = SmartPool.Instance.Spawn(prefab);

        // The minion stays detached and inactive until Placing finds it a spot.
        minion.GetComponent<SmartAI>().leader = null;
        minion.GetComponent<SmartAI>().SetActiveCreep(false);

        StartCoroutine(Placing(minion.transform));
    }

    /// <summary>
    /// Retries every frame while a minion is pending, and exits when TurnOff clears the field. The
    /// candidate is a random point within 5 units of a centre 5 units behind the player; with the
    /// player at the origin facing +z, that centre is (0,0,-5). The nearest navmesh point within 45
    /// units is taken, but only if its height is above MaxLegth. Otherwise the next frame tries
    /// again.
    /// </summary>
    private IEnumerator Placing(Transform tr)
    {
        while (minion)
        {
            yield return null;

            var randomPointNew = PlayerStats.instance.transform.position + (UnityEngine.Random.insideUnitSphere - PlayerStats.instance.transform.forward) * 5;
            NavMeshHit hitSpawn;
            if (NavMesh.SamplePosition(randomPointNew, out hitSpawn, 45, -1))
            if (hitSpawn.position.y > MaxLegth)
            {

                    tr.position = hitSpawn.position;
                    tr.localScale = Vector3.one;

                    var minionScr = minion.GetComponent<SmartAI>();
                    // The patrol target is fixed 10 units in front of where the player stood at
                    // placement time.
                    minionScr.randomPoint = PlayerStats.instance.transform.position + PlayerStats.instance.transform.forward * MaxLegth;
                    minionScr.SetActiveCreep(true);
                    minionScr.isCanAttack = true;
                    minionScr.group = null;
                    minionScr.patrol = null;
                    minionScr.leader = PlayerStats.instance.transform;
                    minionScr.creepState = State.patrol;

                    RaycastHit pointPosHit;
                    // Casts 20 units down from 10 units above the minion so the arrow sits on the
                    // ground hit. If nothing is hit, the arrow goes at the minion's own position.
                    // In both cases the arrow is destroyed after 15 seconds.
                    if (Physics.Raycast(new Ray(tr.transform.position + tr.transform.up * MaxLegth, -tr.transform.up), out pointPosHit, 20))
                    {
                        GameObject fa = Instantiate(friendlyArrow, tr, false) as GameObject;
                        fa.transform.SetParent(tr);
                        fa.transform.position = pointPosHit.point;
                        Destroy(fa, 15);
                    }
                    else
                    {
                        GameObject fa = Instantiate(friendlyArrow, tr, false) as GameObject;
                        fa.transform.SetParent(tr);
                        fa.transform.position = tr.position;
                        Destroy(fa, 15);
                    }
                // Dropping the reference ends the while loop, and a later TurnOn or TurnOff will
                // not despawn this minion.
                minion = null;
                isPlacing = false;
                break;
            }
        }
    }

    public void TurnOff()
    {
        StopAllCoroutines();
        if (minion)
            SmartPool.Instance.Despawn(minion);
        minion = null;
        isPlacing = false;
    }
}
