/*
 * Declares icon destinations, kinds of 2D effect and a named argument type for 2D effects.
 */
using UnityEngine;

public enum MoveIconDestination
{
    Bag
}

public enum Effect2DType
{
    MoveIcon,
    PickupProgress,
}

public interface IEffect2DArgs
{
    string Name { get; }
}
