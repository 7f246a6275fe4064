/*
 * Serializable wrapper holding a single long object id.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectInfo
{
    public long objectID;
}
