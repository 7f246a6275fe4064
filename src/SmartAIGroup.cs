/*
 * Spawns and manages a pack of SmartAI creatures around its own position. Its LateUpdate drives
 * each member's LateUpdate, drops members that report false, and switches members off beyond 100
 * units from the player. Members report enemies entering and leaving their trigger spheres through
 * AddEnemy and RemoveEnemy, which keep a count for each enemy. NewLeader makes the largest
 * hit-able member the leader of all.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using AI;

	public class SmartAIGroup : MonoBehaviour 
	{
		public List<SmartAI> Ai = new List<SmartAI>();
		public GameObject[] possibleCreeps;
		public bool isRandomize = true;
		public GameObject activeCreep;
		public int groupMaxMembers = 3;
        public float patrolDistance = 20;

        [SerializeField]
        public Dictionary<EnvironmentObject, int> enemiesList = new Dictionary<EnvironmentObject, int>();


		private Vector3 nestPosition;
        private Transform playerTrans;


        SmartAI groupLeader;

		// Use this for initialization
		void Start()
		{
            // These override whatever values were serialized.
            groupMaxMembers = 3;
            patrolDistance = 75;

            if (isRandomize)
			{
				activeCreep = possibleCreeps[Random.Range(0, possibleCreeps.Length)];
			}
			nestPosition = transform.position;
			// Members must exist before NewLeader runs; their waypoint searches wait for the
			// leader it sets.
			SpawnAi(activeCreep, groupMaxMembers, 1.2f);
			
			NewLeader();
			
			
		}

		public void SpawnAi(GameObject prefab, int groupMaxMembers, float maxScale)
		{
            // Integer Random.Range excludes the maximum, hence the +1: a maximum of 3 gives 1 to 3
            // members.
            int currentGroupCount = Random.Range(1, groupMaxMembers + 1);
            for (int x = 0; x < currentGroupCount; x++)
            {              

                SmartAI Ai = SmartPool.Instance.Spawn(prefab, nestPosition + Random.insideUnitSphere * 2, Quaternion.identity).GetComponent<SmartAI>();
				
				Ai.transform.parent = transform;
				

				// Scale is set before SetActiveCreep so Grow uses the new scale.
				Ai.scale = Random.Range(0.5f,maxScale);
				Ai.SetActiveCreep(true);
				

				Ai.group = this;
				this.Ai.Add(Ai);

				
			}					
		}

		void LateUpdate()
		{
            // Nothing runs until an object tagged Player exists.
            if(playerTrans == null)
            {
                var _player = GameObject.FindGameObjectWithTag("Player");
                if (_player)
                {
                    playerTrans = _player.transform;
                }

                return;
            }

           // Members whose LateUpdate returns false, dead or off the NavMesh, leave the list.
           Ai = Ai.Where(x => x.LateUpdate()).ToList();
            foreach(var x in Ai)
            {
                if(Vector3.Distance(playerTrans.position, x.transform.position) > 100)
                {
                    // Deactivating the object stops its coroutines, so the patrol handle is
                    // cleared to let Patrol start again.
                    x.patrol = null;
                    x.gameObject.SetActive(false);
                }
                else
                {
                    x.gameObject.SetActive(true);
                }
            }

            // Enemies that became unhittable are purged whatever their count.
            var pairsToRemove = enemiesList.Where(x => !x.Key.isHitAble).ToList();
            foreach(var pair in pairsToRemove)
            {
                enemiesList.Remove(pair.Key);
            }
        }

		/// <summary>
		/// Picks the hit-able member with the largest scale, the first one winning a tie; with none
		/// hit-able the previous leader stays.
		/// </summary>
		public void NewLeader()
		{
			float scale = 0;
			int i = 0;
			SmartAI Ai = null;
			for(i=0;i<this.Ai.Count;i++)
			{
				Ai = this.Ai[i];
				if(scale < Ai.scale)
				{
					if(Ai.isHitAble)
					{
						groupLeader = Ai;
						scale = Ai.scale;
					}
				}
			}

			for(i=0;i<this.Ai.Count;i++)
			{
				this.Ai[i].leader = groupLeader.transform;
			}
		}


        [System.Serializable]
        private class EO_count
        {
            public EnvironmentObject eo;
            public int count;
        }

        /// <summary>
        /// Each member's sphere adds one, so the count is how many spheres hold the enemy; e.g. an
        /// enemy seen by two members stays listed with 1 after one of them loses it. Members of
        /// this group are never added.
        /// </summary>
        public void AddEnemy(EnvironmentObject environment)
        {
            if (environment == null) return;
            
            if(Ai.Contains(environment as SmartAI) || !environment.isHitAble)
            {
                return;
            }

            bool keyExists = enemiesList.ContainsKey(environment);
            if (keyExists)
            {
                enemiesList[environment]++;
            }
            else
            {
                //Key does not exist in dictionary.
                //Therefore, add the Key and Value to dictionary.
                enemiesList.Add(environment, 1); //1 = Default Value associated with newly added Key.
            }
        }

        public void RemoveEnemy(EnvironmentObject environment)
        {
            bool keyExists = enemiesList.ContainsKey(environment);
            if (keyExists)//Key does exist in dictionary.
            {
                //Enemies count depends on radiuses of childs spheres
                enemiesList[environment]--;

                if (enemiesList[environment] == 0)
                {
                    enemiesList.Remove(environment);
                }
            }
        }
	}
