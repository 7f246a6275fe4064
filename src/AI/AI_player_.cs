/*
 * Drives one creature: its LateUpdate, which the owning SmartAIGroup calls, picks a target and
 * gets a State from AIPart.GetState. SetAnimation and SetAction then turn that state into
 * animation and NavMeshAgent moves. A trigger SphereCollider feeds enemies into SetTarget, which
 * keeps a local list for a creature with no group or forwards counts to the group. Several
 * coroutines share the class's fields: patrol pauses, random waypoint search, timed attacks, slow
 * growth that ends in steady self-damage, and shrinking the sphere after death. Scale drives
 * speed, attack reach and damage taken, so Grow must run after the scale changes.
 */
using GameItems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;
using Random = UnityEngine.Random;
using AnimationState = UnityEngine.AnimationState;
using KnowledgeDB;

namespace AI
{
	public class SmartAI : EnvironmentItemSource
	{
		/// <summary>
		/// Height limit: waypoints at or below it are rejected, and run destinations below it are
		/// replaced by randomPoint.
		/// </summary>
		private const float waterLevel = 9.5f;
		/// <summary>
		/// Enemies seen by a creature without a group; null until the first LateUpdate after
		/// SetActiveCreep, and while null SetTarget ignores trigger entries.
		/// </summary>
		private List<EnvironmentObject> localEnemies;

		public bool debug;

		public SmartAIGroup group;
		public Transform leader;

		[SerializeField]
		private State m_creepState;

		public State creepState
		{
			get
			{
                return m_creepState;
			}
			set
			{
				// Any state but patrol gets double walkSpeed, so idle, attack, run and death all
				// set the fast speed; the patrol and run branches of SetAction set the speed again
				// each frame.
				navAgent.speed = (value != State.patrol) ? walkSpeed * 2 : walkSpeed;
                m_creepState = value;
			}
		}

		[SerializeField] private float _reactionDistance;
        

        /// <summary>
        /// Setting it also resizes the trigger sphere at once; LateUpdate then eases the radius
        /// between this value and 1.5 times it, so this is the resting radius.
        /// </summary>
        private float reactionDistance
        {
            get { return _reactionDistance; }
            set { _reactionDistance = value;
                reactionSphere.radius = _reactionDistance;
            }
        }

        [SerializeField]
		private string randomAttackName = "attack";

		private NavMeshAgent _navAgent;
        public NavMeshAgent navAgent
        {
            get { return _navAgent ?? (_navAgent = gameObject.GetComponent<NavMeshAgent>()); }
            set { _navAgent = value; }
        }

		private SmartAIGroup _spawnSpot;
        private SmartAIGroup spawnSpot
        {
            // The nearest SmartAIGroup up the hierarchy; in the run state attackers head here
            // while MySingleton.Instance.isPlayerInside is true.
            get { return _spawnSpot ?? (_spawnSpot = GetComponentInParent<SmartAIGroup>()); }
            set { _spawnSpot = value; }
        }

        private  Animation animation;
        private  Animation _animation
        {
            get
            {
                if(animation == null)
                {
                    animation = GetComponentInChildren<Animation>();
                }

                return animation;

            }
            set { animation = value; }
        }

        
           

		private SphereCollider _reactionSphere;
        private SphereCollider reactionSphere { get { return _reactionSphere ?? (_reactionSphere = this.GetComponent<SphereCollider>()); } }

        
        [SerializeField]
		private AnimationClip[] attackAnimations;
        [SerializeField]
		private AudioClip[] attackSounds;

        [SerializeField]
        private Collider _rigidCollider;
        /// <summary>
        /// The first non-trigger collider in children, inactive ones included, so the reaction
        /// sphere is never picked; it is cached once found.
        /// </summary>
        [SerializeField]
        public Collider rigidCollider { get { if (!_rigidCollider) { _rigidCollider = GetComponentsInChildren<Collider>(true).FirstOrDefault(x => !x.isTrigger); } return _rigidCollider; } }

       

        /// <summary>
        /// Uniform scale, read from x only; Grow, damage scaling and the leader choice in NewLeader
        /// all depend on it.
        /// </summary>
        public float scale { get { return transform.localScale.x; } set { transform.localScale = Vector3.one * value; } }
	public bool isCanAttack = false;
        public bool updateSources = true;
        private AudioSource _audioSource;
        private Vector3 wantDir = Vector3.zero;
        private float wantRotation;
        private float walkSpeed;
        private float walkSpeedStandard;
        public bool isDie;
        public float PatrolDistance = 20;
        private float distanceToTarget;
        
        public IEnumerator patrol = null;

       
        private RaycastHit hit;
		public Vector3 randomPoint;
		
        private Vector3 destination;

        private IEnumerator growChange = null;
        private IEnumerator growDeath = null;


        [SerializeField]
        private int damageScores;
        [SerializeField]
        private float attackRate = 1f;


            [SerializeField]
        private float attackDistance;
        [SerializeField]
        private float attackDistanceBonus = 1;
        /// <summary>
        /// Grow multiplies this unscaled reach by world scale to get attackDistance.
        /// </summary>
        private float stAttackDistance;  //static atack dist

        private IEnumerator attack = null;

        [SerializeField]
        private Transform target = null;



        [SerializeField]
        private EnvironmentObject targetObject = null;

        /// <summary>
        /// Multiplier on the sphere radius while a grouped creature has a target.
        /// </summary>
        private float ReactionFactor = 1.5f;

		void Awake()
		{
			// The default walk speed is a third of the agent's configured speed, e.g. 6 gives 2,
			// so the doubled speed set by the creepState setter is two thirds of it.
			if(walkSpeed == 0)
			{
                walkSpeed = navAgent.speed / 3f;
				walkSpeedStandard = walkSpeed;
			}
            stAttackDistance = attackDistance; //static atack dist

		}

        private void SetAnimalConfig()
        {
            var data = BalanceManager.GetAnimalData(SourceId);

            // With no balance entry the serialized values stay.
            if (data == null) return;

            isCanAttack = data.IsCanAttack;
            attackRate  = data.AttackRate;
            PatrolDistance = data.PatrolDistance;
            damageScores = data.DamageScore;
            attackDistance = data.AttackDistance;
            stAttackDistance = attackDistance;
            attackDistanceBonus = data.AttackDistanceBonus;
            reactionDistance = data.ReactionDistance;
            // A zero walk speed in the data keeps the Awake value.
            if (data.WalkSpeed != 0) walkSpeedStandard = walkSpeed  = data.WalkSpeed;
        }

        public override void Start()
		{
            if (updateSources)
            {
                base.Start();
            }

            

			_audioSource = GetComponent<AudioSource>();

            // Push the serialized radius through the setter so the trigger sphere matches it
            // before any config.
            this.reactionDistance = _reactionDistance;

            // This first waypoint search waits until a leader is assigned.
            StartCoroutine(RandomizePoint(100f));
			SetActiveCreep(true);
            // Config runs after SetActiveCreep; it also sets the bases that Grow scales.
            SetAnimalConfig();
		}
		

		
		void OnDrawGizmos()
		{
			Gizmos.color = Color.blue + Color.white/3;
			Gizmos.DrawWireSphere(transform.position, reactionDistance);

			

			if(isCanAttack)
			{
				Gizmos.color = Color.red + Color.white/3;
				Gizmos.DrawWireSphere(transform.position, attackDistance);
			}

			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position, destination);

			if (leader == null)
				return;
			
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(leader.position,1);
			
			
		}

        /// <summary>
        /// Returns whether the creature stays in its group's list: true while inactive, false once
        /// dead or off the NavMesh. Target choice runs before the state update, and the state
        /// update before SetAnimation and SetAction, so both act on this frame's state.
        /// </summary>
        public bool LateUpdate()
        {
            if (!gameObject.activeSelf)
            {
                return true;
            }

            if (isDie)
            {
                target = null;
                targetObject = null;
                return false;
            }

           

            if (!_navAgent.isOnNavMesh)
            {
                Debug.Log("Navmesh not found " + gameObject.name);
                return false;
            }

           

                // A creature without a group creates its list here, then each frame prunes it to
                // hit-able enemies within 20 units of the leader; the one nearest the leader
                // becomes the target.
                if(group == null && localEnemies == null)
                {
                    localEnemies = new List<EnvironmentObject>();
                }

				if(group == null && localEnemies.Count > 0)
				{
					localEnemies = localEnemies.Where (x => x.isHitAble && Vector3.Distance (x.transform.position, leader.position) < 20f).ToList ();
					
					
					float min = float.PositiveInfinity;
					foreach (var x in localEnemies) {
						float dist = Vector3.Distance(x.transform.position, leader.position);
						if(dist < min)
						{
							min = dist;
                            target = x.transform;
							targetObject = x;
						}
					}
				}
                else if(group == null)
                {
                    target = null;
                    targetObject = null;
                   
                }
			

            
			

            // -1 marks that there is no target.
            distanceToTarget = target != null ? Vector3.Distance(target.transform.position, transform.position) : -1;


            // With no target the attack distance passed is 0.
            creepState = AIPart.GetState(creepState, isCanAttack, target != null ? attackDistance : 0, distanceToTarget);


			SetAnimation();
			SetAction();
			
			
			if(group)
			{

                // The growth coroutine starts once and clears its own handle when it ends.
                if (growChange == null)
                {
                    growChange = GrowChange();
                    StartCoroutine(growChange);
                }
                
					
                
                // The current target is kept while it is hit-able; otherwise the group enemy
                // nearest to this creature is taken, so members may chase different enemies.
                if (targetObject == null || !targetObject.isHitAble)
                {
                    float min = float.PositiveInfinity;
                    foreach (var x in group.enemiesList)
                    {
                        float dist = Vector3.Distance(x.Key.transform.position, transform.position);
                        if (min > dist)
                        {
                            target = x.Key.transform;
                            targetObject = x.Key;
                            min = dist;
                        }
                    }
                    
                }


                // With no group enemies left the target is dropped even if it is still hit-able.
                if (group.enemiesList.Count == 0)
                {
                    target = null;
                    targetObject = null;

                }

                // Beyond the group's patrol radius the sphere shrinks toward zero by a deltaTime*5
                // fraction of the gap per frame, and the leader forgets all group enemies. Inside
                // it, the sphere eases toward the resting radius, or 1.5 times it with a target,
                // e.g. 10 becomes 15.
                if(Vector3.Distance(transform.position, group.transform.position) > group.patrolDistance)
                {
                    _reactionSphere.radius = Mathf.Lerp(_reactionSphere.radius, 0, Time.deltaTime * 5);

                    if(transform == leader.transform)
                    {
                        group.enemiesList.Clear();
                    }

                }
                else
                {
                    _reactionSphere.radius = Mathf.Lerp(_reactionSphere.radius, target != null ? reactionDistance * ReactionFactor : reactionDistance, Time.deltaTime * 5);
                }
				
			}
			else
			{
                // A target that died or became unhittable is dropped; the next frame's list scan
                // may pick another.
                if (targetObject == null || !targetObject.isHitAble)
                {
                    target = null;
                    targetObject = null;
                }
			}

			

            return true;
		}
		
		
		//------patrol------
		
		IEnumerator EPatrol(float time)
		{
			// Idles for the given time; if no target showed up, it searches a new waypoint and
			// switches to patrol. Clearing patrol at the end lets Patrol start the next pause.
			creepState = State.idle;
			yield return new WaitForSeconds(time);
			
			if(target == null)
			{
				StartCoroutine(RandomizePoint(PatrolDistance));
				creepState = State.patrol;
			}
			patrol = null;
		}

		public void Patrol()
		{
			// Only one pause runs at a time. Integer Random.Range excludes the maximum, so the
			// pause is 1, 2 or 3 seconds.
			if(patrol != null)
			{
				return;
			}
			patrol = EPatrol(Random.Range(1,4));
			StartCoroutine(patrol);
		}
		
		/// <summary>
		/// Tilts the first child to the ground normal under the creature while keeping its heading;
		/// the ray starts 0.2 above the position so it begins above the ground.
		/// </summary>
		void SyncRotation()
		{
			//raycast
			Physics.Raycast(transform.position + Vector3.up * 0.2f, Vector3.down, out hit);
			
			
			transform.GetChild(0).transform.rotation = Quaternion.LookRotation(transform.forward, hit.normal);
		}

        //patrol
        public IEnumerator RandomizePoint(float sphereMulti)
        {
            // No point can be chosen before NewLeader has run.
            while (leader == null)
            {
                yield return null;
            }

            // Tries once per frame until a point passes the checks, then stores it in randomPoint
            // and ends.
            while (true)
            {
                yield return null;
                Vector3 randomPointNew;

                // The leader wanders within the group's patrol radius around the group; followers
                // pick points within sphereMulti of the leader and so stay near it.
                if (leader.transform == transform)
                {
                    randomPointNew = group.transform.position + Random.insideUnitSphere * group.patrolDistance;
                }
                else
                {
                    randomPointNew = leader.position
                        + Random.insideUnitSphere * sphereMulti;

                }

                // Use the creature's own height so the NavMesh search starts level with it.
                randomPointNew.y = transform.position.y;


                NavMeshHit hit;
                // Accept only NavMesh points above water and less than 2 above the current height;
                // lower ground is fine. E.g. at y 10 a hit at 12.5 is rejected, and a hit at 9 is
                // below water.
                if (NavMesh.SamplePosition(randomPointNew, out hit, sphereMulti * 3, NavMesh.AllAreas))
                {
                    if (hit.position.y > waterLevel)
                    {
                        if (hit.position.y - transform.position.y < 2f)
                        {
                            randomPoint = hit.position;
                            break;
                        }
                    }
                }
            }
        }

        //--------anim-----------
        public void SetAnimation()
        {
            switch (creepState)
            {
                case State.attack:
                    // A new random attack clip is picked only when the current one is not playing,
                    // then it is cross-faded in over 0.5 s.
                    if (!_animation.IsPlaying(randomAttackName))
                    {
                        if (attackAnimations.Length > 0)
                           randomAttackName  = attackAnimations[Random.Range(0, attackAnimations.Length)].name;
                        _animation.CrossFade(randomAttackName, 0.5f);
                    }
                    

                    break;
                case State.patrol:
                    // Patrol uses a walk clip when the model has one, else run.
                    _animation.CrossFade(animation.GetClip("walk") != null ? "walk" : "run", 0.5f);
                    break;
                default:
                    // Other states play the clip named like the State member, so models need clips
                    // with those names.
                    if (isHitAble)
                    {
                        _animation.CrossFade(System.Enum.GetName(typeof(State), creepState), 0.5f);
                    }
                    break;
            }
        }

        //-------action---------
		
        public void SetAction()
        {
			switch (creepState) {
			case State.attack:


			
				// Clearing the handle does not stop a running EPatrol; it only lets Patrol start a
				// fresh one later.
				if (patrol != null) {
					patrol = null;
				}
				
				//------fix rotation-----
				navAgent.Stop ();
				// Attack only starts a timed hit when none is pending, while the turn toward the
				// target runs every frame, flattened to the creature's height.
				Attack ();
				
                Vector3 pos = target.position;
                pos.y = transform.position.y;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(pos - transform.position, Vector3.up), Time.deltaTime * 5);

               
                break;
			case State.idle:
				navAgent.Stop ();
				Patrol ();
				break;
			case State.patrol:
				navAgent.speed = walkSpeed;
				if(debug)
					Debug.Log("SetDestination");
				
				navAgent.Resume ();
				navAgent.SetDestination (randomPoint);
				
				if(debug)
					Debug.Log("Distance to point :" + (transform.position-randomPoint).magnitude);

				// Within 5 units of the waypoint, Patrol starts an idle pause that leads to a new
				// waypoint.
				if ((transform.position - randomPoint).magnitude < 5f) {
					if(debug)
						Debug.Log("sqrMagnitude >= 35");
					Patrol ();
				} else
					if(debug)
						Debug.Log("sqrMagnitude < 35");
				break;
			case State.run:


				navAgent.speed = walkSpeed * 2f;

				
				
				
				navAgent.Resume ();
				// Attackers chase the target, or return to the spawn group while
				// MySingleton.Instance.isPlayerInside is true; creatures that cannot attack run to
				// randomPoint. A destination below water falls back to randomPoint.
				destination = isCanAttack ? (MySingleton.Instance.isPlayerInside ? spawnSpot.transform.position : target.position) : randomPoint;
				if (destination.y < waterLevel)
					destination = randomPoint;
				navAgent.SetDestination (destination);
				if(debug)
					Debug.Log("Distance to destination :" + (transform.position-destination).magnitude);

				// Near the waypoint a new search starts with radius 100.
				if ((transform.position - randomPoint).magnitude < 5f) {
					StartCoroutine (RandomizePoint (Random.Range (100, 100)));
				}		
				break;
			}

        }

		public void SetActiveCreep(bool state)
		{
			SetActiveCreep(state, false);
		}
		
		/// <summary>
		/// Readies a pooled creature (true) or switches it off (false), resetting health, damage
		/// total and targets either way.
		/// </summary>
		public void SetActiveCreep(bool state, bool checkSphere)
		{
			// The first child holds the visible model.
			transform.GetChild(0).gameObject.SetActive(state);

			navAgent.stoppingDistance = 0.15f;

			// The agent is turned off and then set to state, so an enabled agent re-attaches at
			// the creature's current position.
			navAgent.enabled = !state;
			navAgent.enabled = state;
			
			summaryDMG = 0;

			// Recompute speed and reach for the current scale; SpawnAi sets the scale before
			// calling this.
			Grow();

			enabled = state;
			rigidCollider.enabled = state;


			health = maxHealth;
			
			if(group != null)
			{
				creepState = State.idle;
			}
			
			isHitAble = state;
			isDie = !state;
			
			target = null;
			targetObject = null;

            // Nulled so LateUpdate builds a fresh list; until then SetTarget ignores enemies of a
            // creature with no group.
            localEnemies = null;
        }
		
        //------other-------

        private IEnumerator GrowChange()
        {
            // Every 5 s the creature grows by 0.5 % until its scale passes 1.2, then GrowDeath
            // starts and this ends. From 1.0 that takes 37 steps, about three minutes.
            while (!isDie)
            {
                
                yield return new WaitForSeconds(5f);
                if (transform.localScale.x > 1.2f)
                {
                    GrowDeathStart();
					
					StopCoroutine(growChange);
					growChange = null;
                }
                else
                {
                    transform.localScale *= 1.005f;
                    Grow();
                }
            }
			growChange = null;
        }

        public void Grow()
        {
            // Speed and reach follow world scale, e.g. walkSpeedStandard 2 at scale 1.5 gives 3.
            walkSpeed = walkSpeedStandard * transform.lossyScale.x;

            attackDistance = stAttackDistance * transform.lossyScale.x;
        }

        public void GrowDeathStart()
        {
            // Only one drain runs at a time.
            if (growDeath != null)
            {
                return;
            }

            growDeath = GrowDeath();
            StartCoroutine(growDeath);
        }

        IEnumerator GrowDeath()
        {
            // Takes 1 damage per second through the unscaled overload until death.
            while (!isDie)
            {
                yield return new WaitForSeconds(1f);
                GetDamage(1);
            }
            growDeath = null;
        }

        public override bool Destroy()
		{
			// Already dead: nothing more happens, and it still reports success.
			if(isDie)
			{
				return true;
			}

            rigidCollider.enabled = false;
			
			
			if(navAgent.isActiveAndEnabled && navAgent.isOnNavMesh)
			{
				navAgent.Stop();
				navAgent.enabled = false;
			}

            SmartPool.Instance.Despawn(gameObject, Random.Range(6, 12));

            // The setter also changes agent speed. The death clip is played here because
            // LateUpdate, and with it SetAnimation, stops once isDie is set.
            creepState = State.death;

            _animation.Play(System.Enum.GetName(typeof(State), creepState));
		

			
			// isHitAble must be false before NewLeader, which only picks hit-able members, so a
			// dying leader gets replaced.
			isHitAble = false;
			
			if(group)
			group.NewLeader();
			
			// isDie ends the GrowChange and GrowDeath loops and makes LateUpdate return false, so
			// the group drops this creature from its list.
			isDie = true;

            
            // Only grouped creatures schedule a respawn, 30 to 59 s later.
            if(group)
			Invoke("Respawn", Random.Range(30,60));
            StartCoroutine(smallColl());
            return true;
        }
		
		IEnumerator smallColl()
		{
            // After death the reaction sphere shrinks each frame until its radius is 0.1 or less.
            while(_reactionSphere.radius > 0.1f)
            {
                yield return null;
                _reactionSphere.radius = Mathf.Lerp(_reactionSphere.radius, 0, Time.deltaTime * 5);				
            }
		}
		
		void Respawn()
		{
            if (this.group != null)
            {
                // Spawns one replacement: Random.Range(1, 2) gives 1 member, at scale 0.5.
                group.SpawnAi(group.activeCreep, 1, 0.5f);
            }
		}

        /// <summary>
        /// The hit lands only after the wait, and only if the target is still within attackDistance
        /// plus half the bonus (e.g. 3 + 1/2 = 3.5), using the distance LateUpdate last measured.
        /// Clearing attack at the end lets Attack schedule the next hit, so attackRate is the time
        /// between hits.
        /// </summary>
        private IEnumerator AttackForTime(float attackRate)
        {
            yield return new WaitForSeconds(attackRate);

            if (distanceToTarget <= attackDistance + attackDistanceBonus / 2)
            {
                if (targetObject != null)
                {
                    // Creatures whose leader is tagged Player pass themselves as sender with
                    // DamageType.Animal; others use the plain overload.
                    if (leader.CompareTag("Player"))
                    {
                        targetObject.GetDamage(damageScores, DamageType.Animal, transform);
                    }
                    else
                    {
                        targetObject.GetDamage(damageScores);
                    }
                }

                if(attackSounds.Length > 0)
                _audioSource.PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);
            }

            if (attackAnimations.Length > 0)
                randomAttackName = attackAnimations[Random.Range(0, attackAnimations.Length)].name;

            attack = null;
        }

        private void Attack()
        {
            if (attack != null)
            {
                return;
            }

            attack = AttackForTime(attackRate);
            StartCoroutine(attack);
        }

        public override void GetDamage(int damage, DamageType damageType, Transform sender)
        {
            // Incoming damage is divided by world scale and rounded: 10 becomes 5 at scale 2 and
            // 20 at scale 0.5. The sender becomes the target.
            damage = Mathf.RoundToInt(damage / transform.lossyScale.x);
            target = sender;

            targetObject = sender.GetComponent<EnvironmentObject>();

            base.GetDamage(damage, damageType, sender);
        }

        public override void GetDamage(int damage, DamageType damageType, Transform sender, Vector3 hitPoint)
        {
            damage = Mathf.RoundToInt(damage / transform.lossyScale.x);
            target = sender;

            targetObject = sender.GetComponent<EnvironmentObject>();

            // Hit-ability is captured before the hit and passed to GetExp.
            var wasAlive = isHitAble;

            base.GetDamage(damage, damageType, sender, hitPoint);

            if (!leader.CompareTag("Player"))
            {
                GetExp(wasAlive);
            }
        }

        public override void GetDamage(int damage)
        {
            // Unscaled path: damage from GrowDeath and plain hits from other creatures lands here
            // without the scale division, and summaryDMG adds it up until SetActiveCreep resets
            // it.
            summaryDMG += damage;
            base.GetDamage(damage);

            
        }

        public void SetTarget(Transform target, EnvironmentObject targetObject, bool isIn)
        {
            // The parameters shadow the fields, so this.target is the current target. A creature's
            // leader is never taken as its enemy.
            if (target == leader)
                return;

            if(this.target != target && targetObject == null && target != null)
            {
                targetObject = target.GetComponent<EnvironmentObject>();
            }

            // Creatures with no group keep enemies in localEnemies, skipping duplicates and
            // unhittable ones; grouped creatures forward entries and exits to the group's counts.
            if (group == null)
            {

                

                if (isIn)
                {
                    if (targetObject == null)
                        return;

                    if (localEnemies != null)
                    {
                        if (localEnemies.Contains(targetObject) || !targetObject.isHitAble)
                        {
                            return;
                        }

                        localEnemies.Add(targetObject);
                    }
                }
                else if (localEnemies != null)
                {
                    localEnemies.Remove(targetObject);
                }
                return;
            }

            if (isIn)
            {
                group.AddEnemy(targetObject);
            }
            else
            {
                group.RemoveEnemy(targetObject);
            }
        }
        void OnTriggerEnter(Collider _collider)
        {
            // Only solid colliders count, so two reaction spheres touching each other do not
            // register.
            if (_collider.isTrigger) return;
            var env = _collider.GetComponent<EnvironmentObject>();
            if (env == null) env = _collider.GetComponentInParent<EnvironmentObject>();
            if(env == null)
            {
                return;
            }
            // Only objects whose objectType is Animal become enemies.
            if(env.objectType == DamageType.Animal)
            {
                SetTarget(env.transform, env, true);
            }
		}

		void OnTriggerExit(Collider _collider)
		{
            if (_collider.isTrigger) return;
            var env = _collider.GetComponent<EnvironmentObject>();
            if (env == null) env = _collider.GetComponentInParent<EnvironmentObject>();
            if (env == null)
            {
                return;
            }
            if (env.objectType == DamageType.Animal)
            {
                SetTarget(env.transform, env, false);
            }
        }
	}
}
