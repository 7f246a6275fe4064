/*
 * Moves a UI element along an eased path from a viewport-based start to a destination's anchored
 * position while scaling it. Init sets the path and must run first; Update advances on unscaled
 * time, so it keeps moving while the game is paused, then fires Arrived and destroys only this
 * component.
 */
using UnityEngine;

internal class ButtonDynamic : MonoBehaviour {
    float _scaleStart = 1f, _duration;

    Vector2 _start, _finish;

    AnimationCurve _speed;

    float _scaleFinish;

    float _time;
    public System.Action<GameObject> Arrived;

    public void Init(GameObject go, Vector2 viewportPosition, RectTransform destination, AnimationCurve speed, Canvas canv, float duration, float scaleStart, float scaleFinish) {
        this._scaleStart = scaleStart;
        RectTransform rcanv = canv.GetComponent<RectTransform>();

        _start = new Vector2(viewportPosition.x * rcanv.sizeDelta.x, viewportPosition.y * rcanv.sizeDelta.y);
        _finish = destination.anchoredPosition;
        _scaleFinish = scaleFinish;
        _duration = duration;
        _speed = speed;
        _time = 0;
        (transform as RectTransform).anchoredPosition = _start;
    }
    // Update is called once per frame
    void Update() {

        if (_time >= _duration) {
            if (Arrived != null)
                Arrived(gameObject);
            Destroy(this);
        } else {
            RectTransform rt = transform as RectTransform;
            float t = _speed.Evaluate(_time / _duration);

            // Scale runs from _scaleStart at t = 0 to _scaleFinish at t = 1; with 3 and 1, t = 0.5
            // gives 2.
            float scale = (1 - t) * (_scaleStart - _scaleFinish) + _scaleFinish;

            rt.anchoredPosition = Vector2.Lerp(_start, _finish, t);
            rt.localScale = Vector3.one * scale;
            _time += Time.unscaledDeltaTime;
        }
    }
    void OnDestroy() {
        Arrived = null;
    }
}
