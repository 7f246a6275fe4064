/*
 * Each frame, steers this object's NavMeshAgent toward target's position. It fetches the agent on
 * first use and does nothing while target is unset.
 */
using UnityEngine;

namespace _Scripts
{
    public class SimpleNav : MonoBehaviour
    {
        public Transform target;

        private NavMeshAgent agent;

        private void Update()
        {
            if (!target)
            {
                return;
            }
            if (!agent)
            {
                agent = GetComponent<NavMeshAgent>();
            }
            agent.SetDestination(target.position);
        }
    }
}
