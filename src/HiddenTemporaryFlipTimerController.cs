/// <summary>
/// Alternates between waiting for the next temporary flip and waiting for spoiling, each with its
/// own duration. Setup arms the first wait at half its duration, so wait 10 gives 5.
/// TryDecreaseTimer counts down and reports false once empty, clamping to 0 and stopping. Resume
/// then switches state, reloads that state's duration and restarts. The countdown never checks
/// IsStarted, so callers gate it themselves.
/// </summary>
public class HiddenTemporaryFlipTimerController
{
    private float _waitNextFlipDuration;
    private float _waitSpoilDuration;
    private float _timeLeft;

    public bool IsStarted { get; private set; }
    public HiddenTemporaryFlipTimerStateEnum State { get; private set; }

    public void Setup(float temporaryFlipWaitDuration, float temporaryFlipSpoilDuration)
    {
        IsStarted = false;
        _waitNextFlipDuration = temporaryFlipWaitDuration;
        _waitSpoilDuration = temporaryFlipSpoilDuration;

        State = HiddenTemporaryFlipTimerStateEnum.WaitingForNextTemporaryFlip;
        _timeLeft = temporaryFlipWaitDuration / 2f;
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

    public void StartTimer()
    {
        IsStarted = true;
    }

    public void StopTimer()
    {
        IsStarted = false;
    }

    public void Resume()
    {
        // States other than these two keep their state and time, but the timer is still restarted.
        if(State == HiddenTemporaryFlipTimerStateEnum.WaitingForNextTemporaryFlip)
        {
            State = HiddenTemporaryFlipTimerStateEnum.WaitingForSpoiling;
            _timeLeft = _waitSpoilDuration;
        }
        else if(State == HiddenTemporaryFlipTimerStateEnum.WaitingForSpoiling)
        {
            State = HiddenTemporaryFlipTimerStateEnum.WaitingForNextTemporaryFlip;
            _timeLeft = _waitNextFlipDuration;
        }

        IsStarted = true;
    }
}
