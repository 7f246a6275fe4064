/*
 * Acts as two one-shot inspector switches, also in edit mode: ticking one makes the next Update
 * clear it and set shadows and reflection probes on every Renderer on active objects in this
 * hierarchy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DisableShadows : MonoBehaviour {

    public bool disableShadows = false;
    public bool enableShadows = false;
    void Start() {

    }

    void Update() {
        if (disableShadows) {
            disableShadows = false;
            Renderer[] r = gameObject.GetComponentsInChildren<Renderer>();

            foreach (Renderer ren in r) {
                ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                ren.receiveShadows = false;
                ren.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            }
        }

        // Runs after the disable branch, so if both are ticked in one frame the renderers end with
        // shadows on.
        if (enableShadows) {
            enableShadows = false;
            Renderer[] r = gameObject.GetComponentsInChildren<Renderer>();

            foreach (Renderer ren in r) {
                ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                ren.receiveShadows = true;
                ren.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Simple;
            }
        }
    }
}
