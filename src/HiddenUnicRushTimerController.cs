/// <summary>
/// One-shot countdown for the bonus rush: Setup loads the duration stopped, and TryDecreaseTimer
/// returns false once time runs out, clamping it to 0 and stopping the timer.
/// </summary>
public class HiddenUnicRushTimerController
{
    private float _initialTimeGauge;
    private float _timeLeft;

    public bool IsStarted { get; private set; }

    public void Setup(float duration)
    {
        _initialTimeGauge = duration;
        _timeLeft = duration;

        IsStarted = false;
    }

    public void StartTimer()
    {
        IsStarted = true;
    }

    public bool TryDecreaseTimer(float timeOffset)
    {
        _timeLeft -= timeOffset;
        bool guageIsEmpty = _timeLeft <= 0;
        if(guageIsEmpty)
        {
            _timeLeft = 0;
            IsStarted = false;
        }

        return !guageIsEmpty;
    }
}
