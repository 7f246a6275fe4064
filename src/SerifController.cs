/*
 * Spawns a pooled mark at a raycast hit when a tree is damaged. The mark faces along the surface
 * normal, is parented to the hit object and gets a random material and spin, and it returns to the
 * pool after DESPAWN_TIME seconds.
 */
using GameItems;
using UnityEngine;

public class SerifController : MonoBehaviour
{
    #region Members

    public const float DESPAWN_TIME = 5f;

    [SerializeField]
    private Renderer _render;
    [SerializeField]
    private Transform _transform;
    [SerializeField]
    private Material[] _materials;

    [SerializeField]
    private Vector3 rotation;
    #endregion

    #region Methods

    public static void CreateSerif(RaycastHit hit, DamageType dt)
    {
        GameObject effect = null;
        switch (dt)
        {
            case DamageType.Null:
                break;
            case DamageType.Animal:
                break;
            case DamageType.Tree:
                effect = SmartPool.Instance.Spawn(Resources.Load("Serif") as GameObject, 
                    hit.point, Quaternion.identity);
                break;
            case DamageType.Rock:
                break;
        }
        // effect is still null here for every damage type except Tree, so no setup happens for
        // them.
        if (!effect)
        {
            return;
        }
        effect.transform.forward = hit.normal;
        // Parenting makes the mark move with the hit object. hit.transform is the Rigidbody's
        // transform if the collider has one, otherwise the collider's.
        effect.transform.parent = hit.transform;
        var controller = effect.GetComponent<SerifController>();
        controller.Randomize();
        // Invoke by method name with a delay, so the pooled object despawns itself after 5
        // seconds.
        controller.Invoke("Despawn", DESPAWN_TIME);
    }

    public void Randomize()
    {
        // The int overload of Random.Range excludes the maximum, so every index from 0 to Length-1
        // can be chosen.
        _render.material = _materials[Random.Range(0, _materials.Length)];
        // The int overload adds a spin of 30 to 59 degrees about _transform's local z axis.
        _transform.rotation *= Quaternion.Euler(0, 0, Random.Range(30, 60));
    }

    public void Despawn()
    {
        SmartPool.Instance.Despawn(gameObject);
    }
    #endregion
}
