/*
 * Handles the player's attack input and runs one action coroutine at a time. Each frame, through
 * PlayerStats.playerUpdate, PlayerUpdate adds up camera-axis movement so a swipe is not taken as
 * an attack, and sphere-casts forward to show AI targets on the crosshair. Attack, reached through
 * OnClick, starts SetAction only while `attack` is null. SetAction chooses a coroutine from
 * weaponType, stores it in `attack`, waits for it to finish, then clears it and reports
 * durability. The bow, melee and bucket coroutines lower the FullBodyBipedIK weight until the
 * animator's AttackMarker reaches 1, act at that moment, then raise the weight again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Control;
using CnControls;
using GameEvents;
using GameItems;
using Rating;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(AudioSource))]
public class PlayerAttack : MonoBehaviour
{

    #region Static

    /// <summary>
    /// Button whose hold keeps the swipe total growing; PlayerUpdate resets the total on every
    /// frame this button is not held.
    /// </summary>
    public const string attackButtonName = "Pickup";
    
    /// <summary>
    /// Seconds the bow waits after its marker. MeleeAttack also passes this value to GetHitted as
    /// the sphere radius.
    /// </summary>
    const float DeswipeTime = 0.3f;
    /// <summary>
    /// Limit for the summed absolute camera-axis input during one press. Above it, Attack is
    /// refused. For example, 30 frames at a combined 1.0 give 30, which is over 25.
    /// </summary>
    public const float swipeEdge = 25;

    /// <summary>
    /// Used as the radius of PlayerUpdate's sphere cast and as the IK weight at which the restore
    /// loops stop.
    /// </summary>
    public const float aimRaduis = 0.75f;
    #endregion

    public float attackRate = 0.5f;
    public float attackRange = 3f;

    /// <summary>
    /// Durability taken per bow shot, fishing cast or melee hit. Melee doubles it when the target's
    /// type differs from damageType.
    /// </summary>
    public int disDurability = 2;
    /// <summary>
    /// Static, so every instance shares it. Melee damage is baseDamage + addDamage.
    /// </summary>
    public static int baseDamage = 1;

    private static PlayerAttack _instance;

    [Header("Animation Helpers")] public MonoBehaviour helper;
    public MonoBehaviour fishingHelper;

    public FullBodyBipedIK attackHelper;

    [SerializeField, Header("Attack  Values")]
    float _timer;

    public DamageType damageType = DamageType.Null;

    [SerializeField] WeaponType _weaponType = WeaponType.Null;

    public static event Action meleAttack;
    public int addDamage;

    private Animator _anim;
    public Transform cameraTransform;

    /// <summary>
    /// Finds the component in the scene on first use if Start has not assigned it yet.
    /// </summary>
    public static PlayerAttack instance
    {
        get { return _instance ?? (_instance = FindObjectOfType<PlayerAttack>()); }
    }

    /// <summary>
    /// Setting the type also turns the aim helper on for a bow and off for any other weapon.
    /// </summary>
    public WeaponType weaponType
    {
        get { return _weaponType; }
        set
        {
            helper.enabled = value == WeaponType.Bow;
            _weaponType = value;
        }
    }

    /// <summary>
    /// Cached Animator, taken from this object or else from its children.
    /// </summary>
    public Animator anim
    {
        get
        {
            return _anim ?? (_anim = GetComponent<Animator>() ?? GetComponentInChildren<Animator>()); 
        }
    }

    [SerializeField] private Transform arrowBox;
    
    [Header("Attack Audio Controller")]
    public AudioClip[] HitTree;
    public AudioClip[] HitRock;
    public AudioClip[] BowShoot;
    public AudioSource _audioSource;
    
    private Collider _collider;

    /// <summary>
    /// Cached own collider. GetHitted and PlayerUpdate skip hits on it so the player never targets
    /// itself.
    /// </summary>
    private Collider _Collider
    {
        get { return _collider ?? (_collider = GetComponent<Collider>()); }
        set {
            _collider = value;
        }
    }

    bool isFishing;
    private SimpleGameFire _fire;
    /// <summary>
    /// The running Burning coroutine, or null when none is running. Torch reads it to decide
    /// whether to start or stop burning.
    /// </summary>
    private IEnumerator _burn;

    /// <summary>
    /// The action coroutine in progress. While it is non-null, Attack does not start another.
    /// </summary>
    IEnumerator attack;
    public bool isSwipe;
    float swipeValue;

    /// <summary>
    /// Recomputed in every PlayerUpdate and checked by Attack.
    /// </summary>
    bool blockedSwipe;


    void Start()
    {
        _instance = this;

    }

    /// <summary>
    /// Subscriptions are paired with OnDisable so the handlers stop firing while the component is
    /// disabled.
    /// </summary>
    void OnEnable()
    {
        EventManager.Instance.onFinishFishing += FinishFishing;
        PlayerStats.playerUpdate += PlayerUpdate;
    }

    void OnDisable()
    {
        EventManager.Instance.onFinishFishing -= FinishFishing;
        PlayerStats.playerUpdate -= PlayerUpdate;
    }

    public void SetAttackHelper(bool state)
    {
        attackHelper.enabled = state;
    }

    /// <summary>
    /// Runs on onFinishFishing whatever the result. It swaps the IK helpers back and clears the
    /// fishing animation and flag.
    /// </summary>
    void FinishFishing(bool success)
    {
        fishingHelper.enabled = false;
        attackHelper.enabled = true;
        attack = null;
        anim.SetFloat("Fishing", 0f);
        isFishing = false;
    }

    /// <summary>
    /// Shows the arrow count from the inventory: green when at least one arrow is left, red at
    /// zero.
    /// </summary>
    void RefreshArrows()
    {
        int count =InventoryDB.inventoryDB.GetRecord((int)AllItems.MakeshiftWoodenArrows).count;
        InterfaceController.Instance.arrowText.text = count.ToString();
        InterfaceController.Instance.arrowText.color = count != 0 ? Color.green : Color.red;
    }

    /// <summary>
    /// Ends at once, with no cost, when there are no arrows or when the sphere cast (radius 1)
    /// finds no EnvironmentObject of type Animal. The target is locked here and used at launch.
    /// </summary>
    IEnumerator BowAttack()
    {
        if (InventoryDB.inventoryDB.GetRecord((int)AllItems.MakeshiftWoodenArrows).count <= 0)
        {
            EventManager.Instance.SetTip("Not enough arrows.");
            Debug.Log("Недостаточно стрел");
            yield break;
        }
        Debug.Log("BowAttack");
        RaycastHit hit;
        EnvironmentObject eo = GetHitted(out hit, 1f);
        if (eo == null)
        {
            Debug.Log("eo == nullbuckw");
            yield break;
        }

        if (eo.objectType != DamageType.Animal)
        {
            yield break;
        }
        // Durability is charged before the draw animation starts.
        EquipSystem.Instance.DisDurability(disDurability);
        anim.SetFloat("Bow", 1f);
        float weightIK = 0;
        // Each frame eases the IK weight toward 0 at a rate of 5 times deltaTime until the
        // animator marker reaches 1.
        while (anim.GetFloat("AttackMarker") < 1)
        {
            yield return null;
            weightIK = Mathf.Lerp(attackHelper.solver.IKPositionWeight, 0, 5 * Time.deltaTime);
            attackHelper.solver.IKPositionWeight = weightIK;
        }

        yield return new WaitForSeconds(DeswipeTime);
        yield return new WaitForEndOfFrame();
        // The arrow is spawned at arrowBox and parented to it, so it follows the bow while the
        // shot is held.
        GameObject currentArrow =
            Instantiate(Resources.Load("Items/" + AllItems.MakeshiftWoodenArrows), arrowBox.position,
                arrowBox.rotation) as GameObject;
        currentArrow.transform.SetParent(arrowBox);
        foreach (Transform tr in currentArrow.transform)
        {
            // Child objects sit on layer 12 while held and go back to layer 0 after launch.
            tr.gameObject.layer = 12;
            
        }
        
        yield return new WaitForSeconds(.2f);
        // The shot is held for as long as the Attack button stays down. Releasing it fires.
        while (CnInputManager.GetButton("Attack"))
        {
            yield return null;
        }

        // The arrow leaves the inventory only on release.
        InventoryDB.inventoryDB.RemoveItem(DB_Core.ItemToId(AllItems.MakeshiftWoodenArrows), 1);
        currentArrow.transform.SetParent(null);
        // Points the arrow's up axis along the camera's forward, then launches it at the target
        // locked at the start.
        currentArrow.transform.up = SettingsController.Instance.FPCamera.transform.forward;
        _audioSource.PlayOneShot(BowShoot[UnityEngine.Random.Range(0,BowShoot.Length)], MySingleton.Instance.masterVolume);
        currentArrow.GetComponent<ArrowScript>().LaunchToTarget(eo.transform, eo);
        
        foreach (Transform tr in currentArrow.transform)
        {
            tr.gameObject.layer = 0;
        }
        
        weightIK = attackHelper.solver.IKPositionWeight;
        // Raises IK weight toward 1 and stops once it reaches aimRaduis (0.75), as the other
        // restore loops do.
        while (weightIK <aimRaduis)
        {
            yield return null;
            weightIK = Mathf.Lerp(attackHelper.solver.IKPositionWeight, 1, 10 * Time.deltaTime);
            attackHelper.solver.IKPositionWeight = weightIK;
        }
        anim.SetFloat("Bow", 0f);
    }


    /// <summary>
    /// Sphere-casts along the crosshair ray up to attackRange on all layers, ignoring triggers.
    /// Returns the first hit whose collider or a parent has an EnvironmentObject, skipping the
    /// player's own collider. When nothing is found it returns null and leaves hit at its default.
    /// </summary>
    public EnvironmentObject GetHitted(out RaycastHit hit, float raduis = 0.2f)
    {
        EnvironmentObject eo = null;
        hit = new RaycastHit();
        foreach (var h in Physics.SphereCastAll(CrossHairIndicator.Instance.attackRay, raduis,attackRange, -1, QueryTriggerInteraction.Ignore))
        {
            if (h.collider == _Collider)
            {
                continue;
            }
            eo = h.collider.GetComponentInParent<EnvironmentObject>() ?? h.collider.GetComponent<EnvironmentObject>();
            if (eo == null)
            {
                continue;
            }
            hit = h;
            break;

        }
        return eo;
    }
 

    /// <summary>
    /// Raises meleAttack first, then plays the swing. The hit is tested only once the marker
    /// reaches 1, so damage lands at the strike point of the animation.
    /// </summary>
    IEnumerator MeleeAttack()
    {
        if (meleAttack != null)
        {
            meleAttack();
        }
        anim.SetFloat("Attack", 1);
        float IkWeight = 0;
        while (anim.GetFloat("AttackMarker") < 1)
        {
            yield return null;
            IkWeight = Mathf.Lerp(attackHelper.solver.IKPositionWeight, 0, 5 * Time.deltaTime);
            attackHelper.solver.IKPositionWeight = IkWeight;
        }

        RaycastHit hit;
        EnvironmentObject eo = GetHitted(out hit,DeswipeTime);
        if (eo)
        {
            eo.GetDamage(baseDamage + addDamage, damageType, transform, hit.point);
            if (Interface_TargetInfo.instance != null)
            {
                Interface_TargetInfo.instance.SetInto(eo.GetHpPersents(), eo.objectType.ToString());

            }

            // Impact effects, sounds and the hunter rating apply only when bonus damage is above
            // zero.
            if (addDamage > 0)
            {
                switch (eo.objectType)
                {
                    case DamageType.Tree:
                        SerifController.CreateSerif(hit,eo.objectType);
                        _audioSource.PlayOneShot(HitTree[UnityEngine.Random.Range(0,HitTree.Length)], MySingleton.Instance.masterVolume);
                        break;
                    case DamageType.Rock:
                        _audioSource.PlayOneShot(HitRock[UnityEngine.Random.Range(0, HitRock.Length)], MySingleton.Instance.masterVolume);
                        break;
                    case DamageType.Animal:
                        // The rating counts only a hit that brings the animal's health to zero or
                        // below.
                        if (eo.health <=0)
                        {
                            RatingController.Instance.ApplyValue(RatingType.HUNTERS);
                        }
                        break;
                   
                }
               
            }
            

            // For example, with disDurability 2 and damageType Tree, hitting a Rock costs 4 and
            // hitting a Tree costs 2.
            EquipSystem.Instance.DisDurability(disDurability * (eo.objectType != damageType ? 2 : 1));
        }
       
        anim.SetFloat("Attack", 0f);
        // The IK restore runs alongside. This coroutine waits until the marker falls to 0.9 or
        // lower, so `attack` stays set until the swing winds down.
        StartCoroutine(FadeIkWeight(attackHelper, 2f, false));
        while (anim.GetFloat("AttackMarker") > 0.9f)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Each frame moves attackHelper's IK weight toward 1 by speed times deltaTime of the remaining
    /// gap, and stops once it reaches aimRaduis. At speed 2 and 60 fps, each frame closes about
    /// 1/30 of the gap.
    /// </summary>
    public IEnumerator FadeIkWeight(FullBodyBipedIK bip, float speed, bool Up)
    {
        float IkWeight = attackHelper.solver.IKPositionWeight;
        while (IkWeight < aimRaduis)
        {
            yield return null;
            IkWeight = Mathf.Lerp(IkWeight, 1, speed * Time.deltaTime);
            attackHelper.solver.IKPositionWeight = IkWeight;
        }
    }

    /// <summary>
    /// Plays the reverse swing and fades the IK from the right-hand effector's weight, then
    /// restores it. It then raycasts from the camera. On a GameWater collider it takes a drop from
    /// that collider's DB_Core and charges 60 durability; on any other collider it shows a tip.
    /// </summary>
    IEnumerator takeWater()
    {
        anim.SetFloat("ReverseAttack", 1);
        float IkWeight = attackHelper.solver.rightHandEffector.positionWeight;
        while (anim.GetFloat("AttackMarker") < 1)
        {
            yield return null;
            IkWeight = Mathf.Lerp(IkWeight, 0, 5 * Time.deltaTime);
            attackHelper.solver.IKPositionWeight = IkWeight;
        }
        anim.SetFloat("ReverseAttack", 0f);
        IkWeight = attackHelper.solver.IKPositionWeight;
        while (IkWeight < aimRaduis)
        {
            yield return null;
            IkWeight = Mathf.Lerp(IkWeight, 1, 2 * Time.deltaTime);
            attackHelper.solver.IKPositionWeight = IkWeight;
        }

        RaycastHit hit;
        if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, attackRange))
        {
            Debug.Log(hit.collider.name);
            if (hit.collider.GetComponent<GameWater>())
            {
                hit.collider.GetComponent<DB_Core>().GetDrop(hit.point);
                EquipSystem.Instance.DisDurability(60);
                attackHelper.enabled = true;
            }
            else
            {
                EventManager.Instance.SetTip("You cant`t get water here!");
                yield return null;
            }
        }

        while (anim.GetFloat("AttackMarker") > 0.9f)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Uses real time, so the 5 seconds are not affected by timeScale.
    /// </summary>
    public IEnumerator FishingDelay()
    {
        yield return new WaitForSecondsRealtime(5f);
        isFishing = false;

    }

    /// <summary>
    /// Needs at least one hook and a camera raycast within attackRange.
    /// </summary>
    IEnumerator Fishing()
    {
        // isFishing blocks re-entry; it is cleared by FishingDelay, after 5 real seconds, or when the catch ends.
        if (isFishing)
        {
            yield break;
        }
        if (InventoryDB.inventoryDB.GetRecord((int)AllItems.FishingHook).count <= 0)
        {
            EventManager.Instance.SetTip("Not enough hooks.");
            StartCoroutine((FishingDelay()));
            yield break;
        }

    RaycastHit hit;
        if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, attackRange))
        {
            if (hit.collider.GetComponent<GameWater>() )
            {
                anim.SetFloat("Fishing", 1f);
                EquipSystem.Instance.DisDurability(disDurability);
                // The cast sound and the start event come 1.5 seconds after the animation begins.
                yield return new WaitForSeconds(1.5f);
                _audioSource.PlayOneShot(BowShoot[UnityEngine.Random.Range(0, BowShoot.Length)], MySingleton.Instance.masterVolume);
                EventManager.Instance.OnStartFishing();
                // Hands the body over to the fishing helper until FinishFishing swaps it back.
                fishingHelper.enabled = true;
                attackHelper.enabled = false;
            }
            else
            {
                EventManager.Instance.SetTip("You cant`t go fishing here");
                anim.SetFloat("Fishing", 0f);
                StartCoroutine(FishingDelay());
            }
            
        
        }
        else
        {
            EventManager.Instance.SetTip("You cant`t go fishing here");
            yield break;
        }
        // Reached after a cast and after a hit on a non-water surface, but not after a missed
        // raycast, which exits earlier.
        isFishing = true;
        yield return null;

    }

    /// <summary>
    /// Toggles the fire on the equipped item. If it is now lit and no burn is running, Burning
    /// starts; if it is now out and a burn is running, that burn stops.
    /// </summary>
    IEnumerator Torch()
    {
        _fire = EquipSystem.Instance.db_item.GetComponent<SimpleGameFire>();
        _fire.SetFire(!_fire.IsFire());
        if (_burn == null)
        {
            if (_fire.IsFire())
            {
                _burn = Burning();
                StartCoroutine(_burn);
            }
        }
        else
        {
            if (!_fire.IsFire())
            {
                StopCoroutine(_burn);
                _burn = null;
            }

        }

        yield return null;

    }



    /// <summary>
    /// Takes 1 durability each second while the torch stays equipped. After a weapon change it puts
    /// the fire out and clears _burn.
    /// </summary>
    IEnumerator Burning()
    {
        while (weaponType == WeaponType.Torch)
        {
            yield return new WaitForSeconds(1f);
            EquipSystem.Instance.DisDurability(1);
        }
        _fire.SetFire(false);
        StopCoroutine(_burn);
        _burn = null;
    }



    void PlayerUpdate()
    {
        // Adds the absolute look-axis values every frame. The press is then blocked once the total
        // passes swipeEdge.
        swipeValue += Math.Abs(CnInputManager.GetAxis(ThirdPersonUserControl.instance.horizontalAxisCamera));
        swipeValue += Math.Abs(CnInputManager.GetAxis(ThirdPersonUserControl.instance.verticalAxisCamera));
        blockedSwipe = swipeValue >  swipeEdge; 

        // The total is reset whenever the button is up, so a drag keeps attacks blocked until
        // release.
        if (!CnInputManager.GetButton(attackButtonName))
        {
            swipeValue = 0;
        }
        // The cast starts at the camera with radius aimRaduis and travels attackRange - aimRaduis,
        // for example 3 - 0.75 = 2.25. Targets are collected only when damageType is not Null.
        RaycastHit[] rc = Physics.SphereCastAll(cameraTransform.position, aimRaduis, cameraTransform.forward, attackRange - aimRaduis, -1, QueryTriggerInteraction.Ignore);

        List<EnvironmentObject> eos = new List<EnvironmentObject>();
        if (damageType != DamageType.Null)
        {
            foreach (RaycastHit hit in rc)
            {
                if (hit.collider == _Collider)
                {
                    continue;
                }
                // Looks for SmartAI on the hit transform or a parent. Only these are gathered as
                // attack targets.
                AI.SmartAI eo = hit.transform.GetComponent<AI.SmartAI>()
                                ?? hit.transform.GetComponentInParent<AI.SmartAI>();
                if (eo == null)
                {
                    continue;
                }
                eos.Add(eo);
            }
        }

        if (eos.Count > 0)
        {
            AI.SmartAI ai = eos[0] as AI.SmartAI;
            // The crosshair aims at the centre of the first target's rigid collider bounds.
            CrossHairIndicator.Instance.UpdateTarget(ai != null ? ai.rigidCollider.bounds.center : eos[0].transform.position +  eos[0].transform.up);
            CrossHairIndicator.Instance.AddState(CrossHairIndicator.CrossHairStates.CanAttack, true);
        }
        else
        {
            CrossHairIndicator.Instance.Clear();
            CrossHairIndicator.Instance.AddState(CrossHairIndicator.CrossHairStates.CanAttack, false);
        }
    }
    /// <summary>
    /// Builds a ray from the NP camera, but only once _instance has been assigned.
    /// </summary>
    public static void OnClick(Vector3 pos)
    {
        var c = SettingsController.Instance.GetNPCamera().transform;
        if (_instance)
        {
            instance.Attack(new Ray(c.position,c.forward));
        }
    }
    /// <summary>
    /// Refuses while a swipe is blocking. Otherwise it starts SetAction if no action is running.
    /// </summary>
    public void Attack(Ray ray )
    {

        if (blockedSwipe)
        {
            Debug.Log("Blocked by swipe");
            return;
        }
        if (attack == null)
        {
            StartCoroutine(SetAction());
        }
    }

    /// <summary>
    /// With no weapon, `attack` is null, and yielding it just waits one frame.
    /// </summary>
    IEnumerator SetAction()
    {

        switch (weaponType)
        {
            case WeaponType.Null:
                attack = null;
                break;
            case WeaponType.Bow:
                attack = BowAttack();
                break;
            case WeaponType.Torch:
                attack = Torch();
                break;
            case WeaponType.Fishing:
                attack = Fishing();
                break;
            case WeaponType.Bucket:
                attack = takeWater();
                break;
            default:
                attack = MeleeAttack();
                break;
        }
        // Yielding an IEnumerator runs it as a nested coroutine and resumes after it finishes.
        yield return attack;
        attack = null;
        // For example, a durability of 50 with a maximum of 100 reports 0.5.
        if (weaponType != WeaponType.Null)
        {
            // Durability is reported as a fraction of the maximum.
            EventManager.Instance.OnAttackComplete(EquipSystem.Instance.equipedItemDurability / (float)EquipSystem.maxDurability);
        }

    }
}
