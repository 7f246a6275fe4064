/*
 * Serializable animation snapshot: crouch and run weights plus a list of named Animator
 * parameters, each carrying its value as a float and its Unity parameter type.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimatorParametrsItem
{
    public string paramName;
    public float paramValue;
    public AnimatorControllerParameterType paramType;
}

[System.Serializable]
public class PersonAnimationItem
{
    public float crouchWeight;
    public float runWeight;
    public List<AnimatorParametrsItem> animParams = new List<AnimatorParametrsItem>();
    public PersonAnimationItem()
    {

    }
}
