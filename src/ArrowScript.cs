/*
 * Flies an arrow in one of two ways. LaunchToTarget moves a virtual point straight toward a target
 * at launchForce units per second and lifts it along a sine arc that peaks at h. Within 1 unit of
 * the target it deals damage, updates the target info panel, parents _transform to the target and
 * returns to SmartPool after 0.1 s. Launch instead applies a physics impulse, and Flying then adds
 * nose-down and backward forces each frame. _flying holds whichever coroutine is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class ArrowScript : MonoBehaviour
{

    private enum Axis
    {
        X = 0, Y = 1, Z = 2
    }

    [Range(1, 10)] [SerializeField] float h = 10.0f;              //在运动过程中，跳跃的最高高度，也就是中点的高度 

    [SerializeField] private float _startMagnitude;
    [SerializeField] private float _magnitude;

    [SerializeField] Transform target;
    Quaternion newRotation;

    Vector3 startPos, virtPos;
    float distance, curDistance;


    public void LaunchToTarget(Transform _target, EnvironmentObject eo)
    {
        trailRenderer.enabled = true;
        _flying = FollowTarget(_target, eo);
        StartCoroutine(_flying);
    }

    IEnumerator FollowTarget(Transform _tran, EnvironmentObject eo)
    {
        GetComponent<MeshRenderer>().enabled = true;
        target = _tran;
        startPos = transform.position;
        // Measured once, so the arc's scale is fixed at launch even if the target moves.
        distance = Vector3.Distance(transform.position, target.position);
        virtPos = startPos;

        Quaternion deltaRotation = Quaternion.Euler(90, 0, 0);

        while (true)
        {
            virtPos = Vector3.MoveTowards(virtPos, target.position, Time.deltaTime * launchForce);
            curDistance = Vector3.Distance(virtPos, target.position);
            // Example: with h 10 and distance 20, a curDistance of 10 gives sin(0.5π) = 1, so
            // height is 10; the height is 0 at the start and falls back toward 0 near the target.
            float height = h * Mathf.Sin((1.0f - curDistance / distance) * Mathf.PI);
            Vector3 currentPos = new Vector3(virtPos.x, virtPos.y + height, virtPos.z);
            // The 90° turn about X maps local up onto the look direction, so the arrow's up axis
            // points along its motion, the same convention Flying uses.
            newRotation = Quaternion.LookRotation(currentPos - transform.position) * deltaRotation;

            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * launchForce);

            transform.position = currentPos;
            if (curDistance < 1f)
            {
                trailRenderer.enabled = false;
                Invoke("Despawn", 0.1f);
                
                // Damage comes from the wooden-arrow item data, or 6 when that value is 0.
                int damage = DataService.GetItemData(GameItems.AllItems.MakeshiftWoodenArrows).damageScores;
                eo.GetDamage(damage != 0 ? damage : 6, GameItems.DamageType.Animal, PlayerStats.instance.transform);
                if (Interface_TargetInfo.instance != null)
                    Interface_TargetInfo.instance.SetInto(eo.GetHpPersents(), eo.objectType.ToString());
                // Parenting makes the arrow follow the target until it despawns.
                _transform.parent = _tran;
                break;
            }
            // The loop ends only once the target is reached.
            yield return null;
        }


    }

    public Transform front;
    public Transform back;
    public float gravity;
    public float forceBack;
    /// <summary>
    /// Looks up the Rigidbody on first use and caches it; RequireComponent makes sure one exists.
    /// </summary>
    Rigidbody _Rigidbody
    {
        get { return rb ?? (rb = GetComponent<Rigidbody>()); }
        set { rb = value; }
    }
    Rigidbody rb;

    [SerializeField] private Transform _transform;
    IEnumerator _follow;
    [SerializeField] private Vector3 _delta;

    /// <summary>
    /// Because the field is readonly it keeps Axis.Y, so Launch pushes along transform.up.
    /// </summary>
    [SerializeField] private readonly Axis axis = Axis.Y;
    [SerializeField] TrailRenderer trailRenderer;


    IEnumerator _flying;

    public float launchForce = 10;

    bool _inAir;
    public void Launch()
    {
        trailRenderer.enabled = true;
        // Turning off kinematic lets the impulse and Flying's forces move the body.
        _Rigidbody.isKinematic = false;
        switch (axis)
        {
            case Axis.X:
                _Rigidbody.AddForce(transform.right * launchForce, ForceMode.Impulse);
                break;

            case Axis.Y:
                _Rigidbody.AddForce(transform.up * launchForce, ForceMode.Impulse);
                break;

            case Axis.Z:
                _Rigidbody.AddForce(transform.forward * launchForce, ForceMode.Impulse);
                break;
        }
        _inAir = true;
        _flying = Flying();
        StartCoroutine(_flying);
    }

    float time;
    IEnumerator Flying()
    {
        time = Time.time;

        while (_inAir)
        {
            // VelocityChange scaled by deltaTime makes gravity and forceBack rates per second;
            // pushing down at the front and backward at the back tips the nose down the way a real
            // arrow would.
            _Rigidbody.AddForceAtPosition(Vector3.down * gravity * Time.deltaTime, front.position, ForceMode.VelocityChange);
            _Rigidbody.AddForceAtPosition(-transform.forward * forceBack * Time.deltaTime, back.position, ForceMode.VelocityChange);

            yield return null;

            // Runs after the yield, so the arrow lines up with the velocity from the latest
            // physics step.
            transform.up = _Rigidbody.velocity.normalized;
        }
    }

    void Despawn()
    {
        // Returns the arrow to the pool instead of destroying it.
        SmartPool.Instance.Despawn(this.gameObject);
    }
}
