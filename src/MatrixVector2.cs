/*
 * Serializable pair of integer indices i and j, set by its constructor.
 */
using UnityEngine;

[System.Serializable]
public struct MatrixVector2
{
    public int i;
    public int j;

    public MatrixVector2(int i, int j)
    {
        this.i = i;
        this.j = j;
    }
}
