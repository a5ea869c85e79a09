// Stand-in for NGUI's UITweener (third-party UI plug-in): runs a value from its start to its end over a duration.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public static UITweener current;

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _factor;
    private bool _forward = true;
    private bool _started;
    private float _startTime;

    protected virtual void Update()
    {
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!_started)
        {
            _started = true;
            _startTime = time + delay;
            delta = 0f;
        }
        if (time < _startTime)
        {
            return;
        }
        float step = duration > 0f ? delta / duration : 1f;
        _factor += _forward ? step : -step;
        if (style == Style.Once)
        {
            if (_forward ? _factor >= 1f : _factor <= 0f)
            {
                Finish();
                return;
            }
        }
        else if (style == Style.Loop)
        {
            _factor -= Mathf.Floor(_factor);
        }
        else if (_factor > 1f || _factor < 0f)
        {
            // The factor is clamped at the end before turning round; NGUI reflects the overshoot
            // back inside 0..1 instead.
            _factor = Mathf.Clamp01(_factor);
            _forward = !_forward;
        }
        Sample(_factor, false);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        _forward = forward;
        if (duration <= 0f && delay <= 0f)
        {
            _factor = forward ? 1f : 0f;
            Finish();
            return;
        }
        enabled = true;
    }

    public void ResetToBeginning()
    {
        _started = false;
        _factor = _forward ? 0f : 1f;
        Sample(_factor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        // The factor passes straight through; NGUI's Sample first applies the tween's easing
        // method and animation curve.
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    private void Finish()
    {
        _factor = Mathf.Clamp01(_factor);
        Sample(_factor, true);
        enabled = false;
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onFinished);
            current = null;
        }
    }
}
