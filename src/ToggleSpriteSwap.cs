/*
 * Shows the on sprite or the off sprite on the target image, depending on the toggle's current
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour
{
    [SerializeField]
    private Image tergetGraphic;
    [SerializeField]
    private Sprite on;
    [SerializeField]
    private Sprite off;

    public void SetSprite(Toggle toggle)
    {
        tergetGraphic.sprite = toggle.isOn ? on : off;
    }
}
