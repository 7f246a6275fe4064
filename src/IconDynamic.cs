/*
 * Moves a pooled icon image from a viewport-based start to a destination's anchored position,
 * shrinking it from full size to a final scale along an eased curve. Init sets the sprite and path
 * and re-enables it; Update runs on scaled time and, on arrival, fires Arrived once and goes idle
 * without destroying anything, so the object can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

internal class IconDynamic : MonoBehaviour {
    [SerializeField]
    Image _img;

    float _duration;

    Vector2 _start, _finish;

    AnimationCurve _speed;

    float _scaleFinish;

    float _time;

    bool _enable;
    public System.Action<GameObject> Arrived;

    public void Init(Effect2DMoveIconArgs args, RectTransform dest, AnimationCurve speed, Canvas canv, float duration, float scaleFinish) {
        _img.sprite = args.Icon;
        RectTransform rcanv = canv.GetComponent<RectTransform>();

        _start = new Vector2(args.ViewportPosition.x * rcanv.sizeDelta.x, args.ViewportPosition.y * rcanv.sizeDelta.y);
        _finish = dest.anchoredPosition;
        _scaleFinish = scaleFinish;
        _duration = duration;
        _speed = speed;
        _time = 0;
        _enable = true;
        (transform as RectTransform).anchoredPosition = _start;
    }
    void Update() {
        if (!_enable)
            return;
        if (_time >= _duration) {
            if (Arrived != null)
                Arrived(gameObject);
            _enable = false;

        } else {
            RectTransform rt = transform as RectTransform;
            float t = _speed.Evaluate(_time / _duration);

            // At t = 0 the scale is 1; with _scaleFinish 0.4, t = 0.5 gives 0.7.
            float scale = (1 - t) * (1 - _scaleFinish) + _scaleFinish;

            rt.anchoredPosition = Vector2.Lerp(_start, _finish, t);
            rt.localScale = Vector3.one * scale;
            _time += Time.deltaTime;
        }
    }
    void OnDestroy() {
        Arrived = null;
    }
}
