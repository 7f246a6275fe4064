/*
 * When the player enters the trigger, raises the static event that matches this object's trigger
 * type.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerScript : MonoBehaviour
{
    public static event System.Action crouch;
    public static event System.Action bucket;
    public static event System.Action rockFall;
    public static event System.Action cubeEnter;
    public static event System.Action lionAgression;
    public TriggerType type;

    public Dictionary<TriggerType, System.Action> actions;

    private void OnTriggerEnter(Collider _collider)
    {
        // The map is rebuilt on every entry so it holds the events' current subscribers rather
        // than those present when it was first built.
        actions = new Dictionary<TriggerType, System.Action>()
        {
            {TriggerType.TutorialCrouch, crouch},
            {TriggerType.TutorialBucket, bucket},
            {TriggerType.TutorialRockFall, rockFall},
            {TriggerType.LionAgression, lionAgression},
        };

        System.Action action;
        // Only colliders with PlayerStats count. A type with no entry, or an event with no
        // subscribers, does nothing.
        if (_collider.GetComponent<PlayerStats>() && actions.TryGetValue(type, out action) && action != null)
        { 
            action();
        }
    }

    public enum TriggerType
    {
        TutorialCrouch,
        TutorialBucket,
        TutorialRockFall,
        CubeEnter,
        LionAgression
    }
}
