/*
 * Shows a radial fill indicator over a world position and invokes a callback when it fills. Init
 * stops any fill still running before starting a new one, so a replaced fill never calls its
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EffectPickupProgress : MonoBehaviour {
    [SerializeField]
    Image pickupIndicator;
    [SerializeField]
    RectTransform _canvRect;

    bool _inProgress = false;
    PuckupProgressArgs _args;
    IEnumerator pickup;

    public void Init(IEffect2DArgs args) {
        if (_inProgress) {
            StopCoroutine(pickup);
            pickup = null;
        }

        _inProgress = true;
        _args = args as PuckupProgressArgs;
        pickup = Pickup();
        StartCoroutine(pickup);
    }

    IEnumerator Pickup() {
        pickupIndicator.gameObject.SetActive(true);
        Vector2 viewPos = SettingsController.Instance.GetNPCamera().WorldToViewportPoint(_args.WorldPosition);
        Vector2 d = _canvRect.sizeDelta;
        // The viewport point times the canvas size and lossy scale gives the indicator's position.
        Vector2 canvasPos = new Vector2(d.x * viewPos.x * _canvRect.lossyScale.x, _canvRect.sizeDelta.y * viewPos.y * _canvRect.lossyScale.y);
        pickupIndicator.transform.position = canvasPos;

        // Fill grows by deltaTime / Time each frame; with Time 2 at 60 fps that is about 120
        // frames, and with Time 0 the step is infinite, so the loop ends after one frame.
        for (float i = 0; i < 1; i += Time.deltaTime / _args.Time) {
            pickupIndicator.fillAmount = i;
            yield return null;
        }
        pickupIndicator.gameObject.SetActive(false);
        if (_args.Callback != null)
            _args.Callback();

        _inProgress = false;
        pickup = null;
        yield break;
    }
}
public class PuckupProgressArgs : IEffect2DArgs {
    public Vector3 WorldPosition;
    public float Time;
    public System.Action Callback;

    public string Name {
        get{
            return "Puckup progress effect";
        }
    }
}
