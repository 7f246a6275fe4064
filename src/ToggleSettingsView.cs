/*
 * Sets a Toggle's state from code and updates its sprite to match, fetching both sibling
 * components on the first set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleSpriteSwap))]
[RequireComponent(typeof(Toggle))]
public class ToggleSettingsView : MonoBehaviour
{
    private Toggle toggleComponent;
    private ToggleSpriteSwap toggleSpriteSwap;

    public bool IsOn
    {
        set
        {
            if (!toggleComponent)
            {
                toggleComponent = GetComponent<Toggle>();
            }

            if (!toggleSpriteSwap)
            {
                toggleSpriteSwap = GetComponent<ToggleSpriteSwap>();
            }

            toggleComponent.isOn = value;
            toggleSpriteSwap.SetSprite(toggleComponent);
        }
    }
}
