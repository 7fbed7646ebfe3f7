/*
 * Holds per-day player flags and a gift counter that reset to false and 0 when a getter or setter
 * runs on a different local date than the one stored. Each of them calls CheckDate first.
 */
using System;

[Serializable]
public class Dailies
{
    private DateTime _lastKnownDate;
    
    private bool _hasAskedAFriend;
    private bool _hasReceivedUnlimitedTimeGameBonus;
    private bool _hasReceivedUnlimitedFlipGameBonus;
    private int _unlimitedFlipTokenGiftCounter;

    public Dailies()
    {
        Reset();
    }
    
    public bool HasAskedAFriend 
    {
        get
        {
            CheckDate();
            return _hasAskedAFriend; 
        }
        set
        {
            CheckDate();
            _hasAskedAFriend = value;
        }
    }
    
    public bool HasReceivedUnlimitedTimeGameBonus 
    {
        get
        {
            CheckDate();
            return _hasReceivedUnlimitedTimeGameBonus; 
        }
        set
        {
            CheckDate();
            _hasReceivedUnlimitedTimeGameBonus = value;
        }
    }
    
    public bool HasReceivedUnlimitedFlipGameBonus 
    {
        get
        {
            CheckDate();
            return _hasReceivedUnlimitedFlipGameBonus; 
        }
        set
        {
            CheckDate();
            _hasReceivedUnlimitedFlipGameBonus = value;
        }
    }
    
    public int UnlimitedFlipTokenGiftCounter 
    {
        get
        {
            CheckDate();
            return _unlimitedFlipTokenGiftCounter; 
        }
        set
        {
            CheckDate();
            _unlimitedFlipTokenGiftCounter = value;
        }
    }

    public void CheckDate()
    {
        // Compares calendar days only, so any change of day, forward or back, triggers a reset.
        if (_lastKnownDate.Date != DateTime.Today.Date)
        {
            Reset();
        }
    }

    /// <summary>
    /// Also stores today's date, so no further reset happens until the date differs again.
    /// </summary>
    private void Reset()
    {
        _lastKnownDate = DateTime.Today;
        _hasAskedAFriend = false;
        _hasReceivedUnlimitedTimeGameBonus = false;
        _hasReceivedUnlimitedFlipGameBonus = false;
        _unlimitedFlipTokenGiftCounter = 0;
    }
}
