/*
 * Works out a creep's next state from its current state and its distance to a target. Death always
 * stays, and patrol is kept only while there is no positive distance.
 */
using UnityEngine;
using UnityEngine.Events;

namespace AI
{
    public abstract class AIPart
    {
        public static State GetState(State creepState, bool isCanAttack, float attackDistance, float distanceToTarget)
        {
            if (creepState == State.death)
                return creepState;

            // A distance of zero or less counts as having no target.
            if (distanceToTarget > 0)
            {
                if (isCanAttack && distanceToTarget <= attackDistance)
                    creepState = State.attack;
                else
                    creepState = State.run;
            }
            else if (creepState != State.patrol)
                creepState = State.idle;

            return creepState;
        }
    }
}
