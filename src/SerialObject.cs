/*
 * Captures a GameObject's world position and rotation, plus a caller-given path string, as plain
 * float fields in nested [Serializable] classes, and the getters turn them back into Vector3 and
 * Quaternion. The constructor copies the values once, so later movement of the object does not
 * change the stored data.
 */
using System;
using UnityEngine;

[Serializable]
public class SerialObject
{
    private string objectPath;
    private SerialVector position;
    private SerialQuaternion rotation;
    /// <summary>
    /// Not set by the constructor; it stays null unless a caller assigns it.
    /// </summary>
    public string objectType;

    public SerialObject(GameObject obj, string nameObject)
    {
        position = new SerialVector(obj.transform.position);
        rotation = new SerialQuaternion(obj.transform.rotation);
        // The stored path is the nameObject argument, not the GameObject's own name.
        objectPath = nameObject;
    }

    public string GetObjectPath()
    {
        return objectPath;
    }

    public Vector3 GetPosition()
    {
        return position.GetPosition();
    }

    public Quaternion GetRotation()
    {
        return rotation.GetRotation();
    }
    #region SerialStructs

    /// <summary>
    /// Color counterpart of the vector and quaternion wrappers; its fields are readonly, so a value
    /// is fixed at construction.
    /// </summary>
    [Serializable]
    public class SerialColor
    {
        private readonly float R;
        private readonly float G;
        private readonly float B;
        private readonly float A;

        public SerialColor(Color color)
        {
            R = color.r;
            G = color.g;
            B = color.b;
            A = color.a;
        }

        public Color GetColor()
        {
            return new Color(R, G, B, A);
        }
    }

    [Serializable]
    public class SerialVector
    {
        private float X;
        private float Y;
        private float Z;
        public SerialVector(Vector3 pos)
        {
            X = pos.x;
            Y = pos.y;
            Z = pos.z;
        }

        public Vector3 GetPosition()
        {
            return new Vector3(X, Y, Z);
        }
    }

    [Serializable]
    public class SerialQuaternion
    {
        private float W;
        private float X;
        private float Y;
        private float Z;

        public SerialQuaternion(Quaternion qua)
        {
            W = qua.w;
            X = qua.x;
            Y = qua.y;
            Z = qua.z;
        }

        public Quaternion GetRotation()
        {
            // Unity's Quaternion constructor takes x, y, z, w in that order, so W goes last even
            // though it is stored first.
            return new Quaternion(X, Y, Z, W);
        }
    }
    #endregion
}
