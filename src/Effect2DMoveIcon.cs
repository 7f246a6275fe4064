/*
 * Starts the move-icon animations on a canvas toward a destination. One Init takes an IconDynamic
 * from the pool and returns it to the pool on arrival; the other drives a given object with a
 * ButtonDynamic over a fixed three seconds, adding the component when missing.
 */
using UnityEngine;

public class Effect2DMoveIcon : MonoBehaviour {
    [SerializeField]
    RectTransform destination;
    [SerializeField]
    Canvas canvas;

    /// <summary>
    /// Keyframes built this way have zero tangents, so the motion eases in and out rather than
    /// moving linearly.
    /// </summary>
    AnimationCurve speed = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
    AnimationCurve speedButton = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    [SerializeField]
    float Duration = 1;
    [SerializeField]
    float ScaleFinish = 0.4f;

    public void Init(IEffect2DArgs args, GameObject prefab) {
        GameObject go = SmartPool.Instance.Spawn(prefab, canvas.GetComponent<RectTransform>(), Vector3.one);
        IconDynamic id = go.GetComponent<IconDynamic>();
        id.Arrived += OnIconArrived;
        id.Init(args as Effect2DMoveIconArgs, destination, speed, canvas, Duration, ScaleFinish);
    }

    private void OnIconArrived(GameObject go) {
        SmartPool.Instance.Despawn(go);
    }

    public void Init(GameObject go, Vector2 ViewportPosition, RectTransform destination, float scaleStart,float scaleFinish) {
        ButtonDynamic bd = go.GetComponent<ButtonDynamic>();
        if (bd == null) bd = go.AddComponent<ButtonDynamic>();
        bd.Init(go, ViewportPosition, destination, speedButton, canvas, 3, scaleStart, scaleFinish);
    }
}
