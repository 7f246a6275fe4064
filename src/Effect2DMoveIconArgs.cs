/*
 * Carries the icon sprite and viewport start point for the move-icon effect.
 */
using UnityEngine;

public class Effect2DMoveIconArgs : IEffect2DArgs {
    public Vector2 ViewportPosition;
    public Sprite Icon;

    public string Name {
        get {
            return "Move Icon";
        }
    }
}
