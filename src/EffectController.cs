/*
 * Scene singleton that routes effect requests by type to the matching effect component; unknown
 * types are ignored. CreateMove activates the given object first, then animates it to the
 * destination while shrinking it from three times to normal scale.
 */
using UnityEngine;
using UnityEngine.UI;

class EffectController : RootMotion.Singleton<EffectController> {

    [SerializeField]
    GameObject iconPrefab;
    [SerializeField]
    Effect2DMoveIcon effectMoveIcon;
    [SerializeField]
    EffectPickupProgress effectPickupingProgress;
    public void CreateEffect(Effect2DType type, IEffect2DArgs args) {
        switch (type)
        {
            case Effect2DType.MoveIcon:
                effectMoveIcon.Init(args, iconPrefab);
                break;
            case Effect2DType.PickupProgress:
                effectPickupingProgress.Init(args);
                break;
            default:
                break;
        }
    }

    public void CreateMove(GameObject go, Vector2 ViewportPosition, RectTransform dest) {
        Debug.Log("CreateMove");
        go.SetActive(true);
        effectMoveIcon.Init(go, ViewportPosition, dest, 3,1);
    }
}

/// <summary>
/// Plain pair of a viewport position and an icon object.
/// </summary>
public class Effect2DMove {
    public Vector2 ViewportPosition;
    public GameObject Icon;
}
