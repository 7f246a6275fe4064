/*
 * XML-serializable snapshot of a matrix of placed items. It records the item id and rotation of
 * the first non-null item, a matrix id and every cell's position as Vector3 arrays, and Cast
 * rebuilds a Matrix from it.
 */
using GameItems;
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[Serializable] [XmlRoot("SerializableMatrix")] public struct SerializableMatrix
{
    public int itemID;
    public int matrixID;
    public Quaternion rotation;
    public Vector3[][] PlaceItemsMatrix;

    public SerializableMatrix(PlaceItem[][] placeItemsMatrix, int matrixId)
    {
        // Takes the first non-null row and then that row's first non-null cell. First throws if
        // there is no non-null row or if that row has no non-null cell; later rows are not
        // searched.
        var firstItem = placeItemsMatrix.First(x => x != null).First(x => x != null);
        itemID = firstItem.items[0].id;
        matrixID = matrixId;
        rotation = firstItem.transform.rotation;
        PlaceItemsMatrix = Matrix.ToVector3(placeItemsMatrix);
    }

    public string path { get { return DB_Core.IdToName(itemID); } }

    public static Matrix Cast(SerializableMatrix source)
    {
        return new Matrix(source);
    }
}
