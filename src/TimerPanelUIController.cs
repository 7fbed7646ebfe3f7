/*
 * The round's timer bar: counts down unless frozen, can be refilled or extended, and in dual
 * split mode drops to its dual step once the unic is found; in many split mode it marks where each
 * marker's time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar whose fill shows time left as a fraction of the full duration, redrawn after every change.
/// One of the three setup methods must run first: each goes through Setup, which resets the
/// duration, the time left, the dual step and the started flag and destroys the marks of any
/// earlier many-mode setup. TryDecreaseTimer lowers the time, clamps it at zero and tells whether
/// time remains. A freeze from DoAlertTimeFreeze leaves the time unchanged until RemoveTimeFreeze.
/// Refills and additions never raise the time above the full duration.
/// </summary>
public class TimerPanelUIController : MonoBehaviour
{
    [SerializeField] private RectTransform _panelTransform;
    [SerializeField] private Image _fillImage;
    [SerializeField] private RectTransform _markerTemplate;

    private readonly List<RectTransform> _markers = new List<RectTransform>();

    private float _duration;
    private float _timeLeft;
    private float _dualStep;
    private bool _timeFrozen;

    public bool IsStarted { get; private set; }
    public TimerSplitModeEnum SplitMode { get; private set; }
    public float Width => _panelTransform.rect.width;
    /// <summary>
    /// In dual mode this is the time above the dual step: 12 seconds left with a 5 second step
    /// gives 7. It goes negative once the time falls below the step.
    /// </summary>
    public float TimeLeftBeforeDualStep => SplitMode == TimerSplitModeEnum.Dual ? _timeLeft - _dualStep : _timeLeft;

    public void NoSplitModeSetup(float timerDuration)
    {
        SplitMode = TimerSplitModeEnum.None;
        Setup(timerDuration);
    }

    public IEnumerator DoWaitDualModeSetup(float timerDuration, float dualStep, float timeLeftFromPrevious, float bonusTime)
    {
        SplitMode = TimerSplitModeEnum.Dual;
        Setup(timerDuration);
        _dualStep = dualStep;
        // Setup has just cleared _dualStep, so the step is stored after it. The start time is the
        // step plus the carried-over time and the bonus, capped at the full duration: duration 20,
        // step 5, carried 8 and bonus 3 give 16, a fill of 0.8.
        _timeLeft = Mathf.Min(timerDuration, dualStep + timeLeftFromPrevious + bonusTime);
        RefreshView();
        yield return null;
    }

    public void ManySplitModeSetup(float timerDuration, List<float> markerDurations)
    {
        SplitMode = TimerSplitModeEnum.Many;
        Setup(timerDuration);
        // A mark on the bar where each marker's time runs out.
        foreach (float markerDuration in markerDurations)
        {
            RectTransform marker = Instantiate(_markerTemplate, _panelTransform);
            // The mark's horizontal anchor is its share of the bar, so a marker at 6 seconds of a
            // 20 second bar sits 0.3 of the way across, centred vertically.
            marker.anchorMin = marker.anchorMax = new Vector2(markerDuration / timerDuration, 0.5f);
            marker.gameObject.SetActive(true);
            _markers.Add(marker);
        }
    }

    private void Setup(float timerDuration)
    {
        _duration = timerDuration;
        _timeLeft = timerDuration;
        _dualStep = 0f;
        IsStarted = false;
        // Without this, marks from an earlier many-mode round would stay on the bar under the new
        // ones.
        _markers.ForEach(marker => Destroy(marker.gameObject));
        _markers.Clear();
        RefreshView();
    }

    public bool TryDecreaseTimer(float deltaTime)
    {
        if (_timeFrozen)
        {
            // While frozen, the time is untouched and the call reports time remaining, even if the
            // time is already zero.
            return true;
        }
        // Once the time reaches zero it stays there, and this and every later unfrozen call return
        // false.
        _timeLeft = Mathf.Max(0f, _timeLeft - deltaTime);
        RefreshView();
        return _timeLeft > 0f;
    }

    public void StartTimer()
    {
        IsStarted = true;
    }

    public void StopTimer()
    {
        IsStarted = false;
    }

    public void RemoveTimeFreeze()
    {
        _timeFrozen = false;
    }

    public IEnumerator DoAlertTimeFreeze()
    {
        _timeFrozen = true;
        // The freeze also clears IsStarted.
        StopTimer();
        yield return _panelTransform.DOPunchScale(Vector3.one * 0.1f, 0.3f).WaitForCompletion();
    }

    public void RefillTimer(float percent)
    {
        // The percent is a fraction of the full duration: 0.25 of a 20 second bar adds 5 seconds,
        // capped at 20.
        _timeLeft = Mathf.Min(_duration, _timeLeft + _duration * percent);
        RefreshView();
    }

    public void AddTimeToTimer(float duration)
    {
        _timeLeft = Mathf.Min(_duration, _timeLeft + duration);
        RefreshView();
    }

    public IEnumerator DoWaitAnimationStockTimeOverDualStep()
    {
        // The time is set to the dual step exactly, whether it was above or below it.
        _timeLeft = _dualStep;
        RefreshView();
        yield return new WaitForSeconds(0.5f);
    }

    public void AnimationUnicRush()
    {
        _panelTransform.DOPunchScale(Vector3.one * 0.1f, 0.3f);
    }

    public IEnumerator DoWaitShow()
    {
        yield return _panelTransform.DOScale(1f, 0.3f).WaitForCompletion();
    }

    public IEnumerator DoWaitHide(float duration, float delay)
    {
        yield return new WaitForSeconds(delay);
        yield return _panelTransform.DOScale(0f, duration).WaitForCompletion();
    }

    private void RefreshView()
    {
        // With a zero duration, as before any setup, the bar shows empty instead of dividing by
        // zero.
        _fillImage.fillAmount = _duration > 0f ? _timeLeft / _duration : 0f;
    }
}
