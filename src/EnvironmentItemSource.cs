/*
 * Environment objects that take damage, give drops and are removed. EnvironmentItemSource reads
 * its stats from balance data under a name cut from its GameObject name, halves damage of another
 * type, asks its DB_Core for a drop each time accumulated damage reaches DropPeriod, and applies a
 * per-type effect: rocks sink as health falls, and a felled tree is swapped for a pooled falling
 * copy that despawns near terrain. EnvironmentObject keeps health and hit state and, on Destroy,
 * fires a static action shared by all instances and despawns the object.
 */
using static BalanceManager;
using GameItems;
using GALMEZA.Patterns;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class EnvironmentItemSource : EnvironmentObject {
    public int DropPeriod = 20; // summary damage period for drop iteration
    public int SourceId;//for retrieve data from BalanceManager
    public string SourceName;//for retrieve data from BalanceManager
    public int summaryDMG = 0;
    public int DropsPerObj = 5; // max drops count per source
    /// <summary>
    /// Divisor for damage of a non-matching type, using integer division: 7 becomes 3.
    /// </summary>
    public const int ReduceCoof = 2;

    Vector3 startPosition = Vector3.zero;
    float maxHigh = 0.5f;
    Rigidbody _rb;
    CapsuleCollider _capsuleCollider;
    private float highDelta;
    [SerializeField]
    DB_Core _core;

    #region constructors
    public EnvironmentItemSource(int SourceId, string SourceName, int HP, int DropPeriod, int DropsPerObj, DamageType objectType) {
        this.SourceId = SourceId;
        this.SourceName = SourceName;
        maxHealth = HP;
        health = HP;
        this.DropPeriod = DropPeriod;
        this.DropsPerObj = DropsPerObj;
        this.objectType = objectType;
        isHitAble = HP == 0 ? false : true;
    }

    public EnvironmentItemSource() {
        SourceId = 0;
        SourceName = string.Empty;
        maxHealth = 0;
        health = 0;
        DropPeriod = 0;
        DropsPerObj = 0;
    }
    #endregion

    #region setValues
    private void SetValues(int SourceId, string SourceName, int HP, int DropPeriod, int DropsPerObj) {
        this.SourceId = SourceId;
        this.SourceName = SourceName;
        maxHealth = HP;
        health = HP;
        this.DropPeriod = DropPeriod;
        this.DropsPerObj = DropsPerObj;
        isHitAble = HP == 0 ? false : true;
        if (!isHitAble)
            core.Init(true);

    }
    private void SetValues(Resource source) {
        SourceId = source.Id;
        SourceName = source.Name;
        maxHealth = source.HP;
        health = source.HP;
        DropPeriod = source.DropPeriod;
        DropsPerObj = source.DropsPerObj;
        objectType = source.Type.StringToEnum<DamageType>();
        isHitAble = health == 0 ? false : true;
        if (!isHitAble)
            core.Init(true);
    }

    private void SetValues(EnvironmentItemSource source) {
        SourceId = source.SourceId;
        SourceName = source.SourceName;
        maxHealth = source.maxHealth;
        health = source.maxHealth;
        DropPeriod = source.DropPeriod;
        DropsPerObj = source.DropsPerObj;
        objectType = source.objectType;
        isHitAble = health == 0 ? false : true;
        if (!isHitAble)
            core.Init(true);
    }
    #endregion
    public int ReduceDamage(int damage, DamageType damageType) {
        return damageType == objectType ? damage : damage / ReduceCoof;
    }
    /// <summary>
    /// Destroys only when AddEfector returns true, because a felled tree has already destroyed
    /// itself there; objects with maxHealth 0 are never destroyed here.
    /// </summary>
    public void ApplyEffector() {
        if (AddEfector()) {
            if (maxHealth != 0) 
                if (health <= 0)
                    Destroy();
        }
    }

    /// <summary>
    /// Unlike the base, this path skips the HP bar event and reaches destruction only through
    /// AddEfector.
    /// </summary>
    public override void GetDamage(int damage, DamageType damageType, Transform sender, Vector3 hitPoint) {
        if (!isHitAble)
            return;
        damage = ReduceDamage(damage, damageType);
        health -= damage;
        summaryDMG += damage;
        // One drop per qualifying hit, with the excess carried: DropPeriod 20, summaryDMG 15 and a
        // hit of 12 give 27, one drop, 7 left; a hit of 45 from 0 also drops once, leaving 25.
        if (summaryDMG >= DropPeriod) {
            // Reading core creates _core, so this Init runs only on the first drop of a source
            // whose core was not set before.
            if (_core == null)
                core.Init(DropPeriod != maxHealth);
            core.GetDrop(hitPoint);
            summaryDMG -= DropPeriod;
        }
        if (AddEfector()) {
            if (maxHealth != 0)
                if (health <= 0)
                    Destroy();
        }

    }
    public override void GetDamage(int damage, DamageType damageType, Transform sender) {
        GetDamage(damage, damageType, sender, transform.position);
    }
    public override void GetDamage(int damage) {
        // Skips type reduction and drops, but the damage still counts toward the next drop period.
        base.GetDamage(damage);
        summaryDMG += damage;
    }

    /// <summary>
    /// Runs only while the flag is true and health is depleted; it fires the static destroy action
    /// once, or five times for animals.
    /// </summary>
    public void GetExp(bool ishitable) {
        if (!ishitable)
            return;
        if (health > 0) return;
        Debug.Log((health > 0) + " GetEXP " + ishitable);
        if (objectType == DamageType.Animal) {
            for (int i = 0; i < 4; i++)
                destroy?.Invoke();
        }
        destroy?.Invoke();
    }
    Rigidbody rb {
        get {
            if (_rb == null) {
                _rb = gameObject.GetComponent<Rigidbody>();
                if (_rb == null)
                    _rb = gameObject.AddComponent<Rigidbody>();
            }
            return _rb;
        }
    }
    /// <summary>
    /// Searches this object and its children before adding a capsule here; since Start removes the
    /// capsule on this object, a child's capsule is found if one exists.
    /// </summary>
    CapsuleCollider capsuleCollider {
        get {
            if (_capsuleCollider != null)
                return _capsuleCollider;
            _capsuleCollider = GetComponentInChildren<CapsuleCollider>();
            if (_capsuleCollider != null)
                return _capsuleCollider;
            _capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
            return _capsuleCollider;
        }
        set { _capsuleCollider = value; }
    }

    /// <summary>
    /// Makes the body fall under gravity, then checks at once and every 1.5 seconds after, keeping
    /// it dead and unhittable and probing a 3-unit sphere one capsule height along its up axis;
    /// once any collider there is tagged Terrain the object is despawned and the loop ends.
    /// </summary>
    IEnumerator CheckCollision() {
        rb.useGravity = true;
        rb.isKinematic = false;
        rb.angularDrag = 8;
        rb.mass = 20;
        while (true) {
            health = 0;
            isHitAble = false;
            if (Physics.OverlapSphere(transform.position + transform.up * capsuleCollider.height, 3f).Any(c => c.CompareTag("Terrain"))) {
                Debug.Log("while");
                isHitAble = false;
                SmartPool.Instance.Despawn(gameObject);
                break;
            }
            yield return new WaitForSeconds(1.5f);
        }
    }

    private void OnDrawGizmos() {
        if (_capsuleCollider)
            Gizmos.DrawWireSphere(transform.position + transform.up * capsuleCollider.height, capsuleCollider.height / 3);
    }

    bool AddEfector() {
        switch (objectType) {
            case DamageType.Rock:
                // A zero start position counts as not yet recorded, so the first call stores where
                // the rock stands.
                if (startPosition == Vector3.zero)
                    startPosition = transform.position;
                highDelta = maxHigh * GetHpPersents();
                // Sinks by maxHigh times the lost health fraction: at 25 of 50 HP it sits 0.5 -
                // 0.25 = 0.25 units below its start, and 0.5 at zero HP.
                transform.position = startPosition - transform.up * (maxHigh - highDelta);
                break;
            case DamageType.Tree:
                if (GetHpPersents() <= 0) {
                    // Swaps in a pooled falling copy tilted 5 degrees, found by matching this
                    // object's source name.
                    GameObject newTree = SmartPool.Instance.Spawn(
                        TreeManager.Instance.trees.FirstOrDefault(tree => tree.name == SourceName),
                        transform.position,
                        transform.rotation * Quaternion.Euler(5, 0, 0)
                        );
                    // The copy starts with zero health and runs CheckCollision, so it falls and
                    // despawns itself.
                    EnvironmentItemSource se = newTree.GetComponent<EnvironmentItemSource>();
                    se.health = 0;
                    se.StartCoroutine(se.CheckCollision());

                    // Returning false after this keeps ApplyEffector and GetDamage from destroying
                    // this object a second time.
                    Destroy();
                    return false;
                }
                break;
            case DamageType.Null:
                break;
            case DamageType.Animal:
                break;
            default:
                break;
        }
        return true;

    }
    public override bool Destroy() {
        // Runs the base despawn and static destroy action, then also destroys the GameObject
        // through Unity; returns true, unlike the base.
        base.Destroy();
        Destroy(gameObject);
        return true;
    }

    /// <summary>
    /// Finds or adds a DB_Core and fills its items from the resource files for SourceName; items
    /// load only when _core was empty, so a core assigned in the inspector keeps its own items.
    /// </summary>
    public DB_Core core {
        get {
            if (_core != null)
                return _core;
            _core = this.GetComponent<DB_Core>();
            if (_core == null) _core = this.gameObject.AddComponent<DB_Core>();
            _core.items = Drops.getItems(GetItemRes(this.SourceName).files.ToArray());
            return _core;
        }
    }

    public virtual void Start() {
        UpdateValues();
        CapsuleCollider capsule = this.GetComponent<CapsuleCollider>();
        if (capsule) {
            DestroyImmediate(capsule);
        }
    }

    public void UpdateValues() {
        // The source name is the GameObject name up to the first space or parenthesis, so "Stone
        // (2)" and "Stone(Clone)" both give "Stone".
        var temp = gameObject.name.Split(' ')[0];
        temp = temp.Split('(')[0];
        SourceName = temp;

        SetValues(GetItemRes(SourceName));

        isHitAble = health == 0 ? false : true;
        if (!isHitAble)
            core.Init(true);
    }
    public static implicit operator EnvironmentItemSource(Resource res) {
        return new EnvironmentItemSource(res.Id, res.Name, res.HP, res.DropPeriod, res.DropsPerObj, res.Type.StringToEnum<DamageType>());
    }

}


[System.Serializable, ExecuteInEditMode]
public class EnvironmentObject : MonoBehaviour, IEnviromentObject {
    /// <summary>
    /// Static, so one set of handlers is shared by every environment object and fires on each one's
    /// Destroy.
    /// </summary>
    public static Action destroy;
    private Action<float, string> onUpdateHpBar;

    public float health = 50;
    public int maxHealth = 50;
    public bool isHitAble = true;

    public DamageType objectType;

    public event Action<float, string> updateHpBar
    {
        add => onUpdateHpBar += value;
        remove => onUpdateHpBar -= value;
    }
    void SetParent() {
        // Casts straight down from 100 units above and reparents to each hit carrying a
        // MeshCollider; RaycastAll returns hits in no set order, so with several the last in the
        // array wins.
        foreach (RaycastHit r in Physics.RaycastAll(transform.position + Vector3.up * 100, Vector3.down)) {
            if (r.transform.GetComponent<MeshCollider>()) {
                transform.SetParent(r.transform);
            }
        }

    }

    virtual public void OnEnable() {
        health = maxHealth;
    }
    public float GetHpPersents() {
        // A fraction from 0 to 1, not a percent; with maxHealth 0 the result is infinite, or NaN
        // at zero health.
        return health / maxHealth;
    }
    virtual public void GetDamage(int damage, DamageType damageType, Transform sender, Vector3 hitPoint) {
        GetDamage(damage, damageType, sender);
    }
    virtual public void GetDamage(int damage, DamageType damageType, Transform sender) {
        Debug.Log(objectType.ToString() + " got " + damage.ToString()+ " dmg    ");
        if (damageType != objectType) {
            damage /= 2;
        }
        GetDamage(damage);
    }
    public virtual void GetDamage(int damage) {
        if (!isHitAble) return;

        health -= damage;

        // Alive objects stop here; this path notifies the HP bar only on the killing hit, with a
        // fraction of 0 or less.
        if (health > 0) return;

        isHitAble = false;
        if (onUpdateHpBar != null) {
            onUpdateHpBar(GetHpPersents(), objectType.ToString());
        }
        Destroy();

        return;
    }
    virtual public bool Destroy() {
        if (destroy != null) {
            destroy();
        }
        isHitAble = false;
        SmartPool.Instance.Despawn(gameObject);
        return false;
    }

}
