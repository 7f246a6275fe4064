using System.Linq;
using GameItems;
using UnityEngine;

/// <summary>
/// A saved grid of placed building parts: the part item, the grid id, its rotation and the world
/// position of each cell.
/// </summary>
public class Matrix
{
    public int itemID;
    public int matrixID;
    public Quaternion rotation;
    public Vector3[][] positions;

    public Matrix(SerializableMatrix source)
    {
        itemID = source.itemID;
        matrixID = source.matrixID;
        rotation = source.rotation;
        positions = source.PlaceItemsMatrix;
    }

    /// <summary>
    /// Empty rows stay null and empty cells give Vector3.zero.
    /// </summary>
    public static Vector3[][] ToVector3(PlaceItem[][] matrix)
    {
        return matrix.Select(row => row == null ? null : row.Select(item => item == null ? Vector3.zero : item.transform.position).ToArray()).ToArray();
    }
}
