/*
 * Stock of skippers that refills one at a time on a countdown up to a size raised by purchases.
 * Across saves, the countdown becomes wall-clock target times in SkipperStockDateTimes.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds the wall-clock times the countdown would reach, so that the refill goes on while the game
/// is closed. Both stay null when no countdown was running at save, and InitializeOnLoad reads that
/// as a full stock.
/// </summary>
[Serializable]
public class SkipperStockDateTimes
{
    public DateTime? NextSkipperDateTime;
    public DateTime? FullyRestockDateTime;
}

[Serializable]
public class SkipperStock
{
    private const int DefaultStockSize = 3;
    private const int StockSizeUpgrade1 = 5;
    /// <summary>
    /// 600 seconds, so ten minutes, for each skipper.
    /// </summary>
    private const float NbSecondsPerSkipper = 600f;

    /// <summary>
    /// Seconds until the next skipper is added, or -1 when no countdown is running. It is not
    /// serialized, so InitializeOnLoad rebuilds it from the saved date times.
    /// </summary>
    [NonSerialized] private float _nbSecondsLeftBeforeNext;

    /// <summary>
    /// The Time.realtimeSinceStartup value at the last update. The time passed since then is what
    /// UpdateSkipperStock feeds to ApplyElapsedSeconds.
    /// </summary>
    [NonSerialized] private float _lastMonitoringRealTimeSinceStartup;

    public SkipperStock()
    {
        StockSize = DefaultStockSize;
        CurrentStock = StockSize;
        _nbSecondsLeftBeforeNext = -1;
    }

    public int StockSize { get; private set; }

    public int CurrentStock { get; private set; }

    public int Count { get { return CurrentStock; } }

    public bool AcceptRefill { get { return CurrentStock < StockSize; } }

    public bool HasAtLeast(int nb)
    {
        UpdateSkipperStock();

        return CurrentStock >= nb;
    }

    /// <summary>
    /// Updates first, so time already passed is credited before the stock drops. The stock is
    /// clamped at zero. A new countdown starts only if none is running, so consuming mid-countdown
    /// keeps the time left: 3 of 3 minus 1 gives 2 with 600 s to go.
    /// </summary>
    public void ConsumeSkippers(int nb)
    {
        UpdateSkipperStock();

        CurrentStock = Math.Max(CurrentStock - nb, 0);

        if (CurrentStock < StockSize && _nbSecondsLeftBeforeNext < 0)
        {
            _nbSecondsLeftBeforeNext = NbSecondsPerSkipper;
        }
    }

    public void RefillSkippers()
    {
        CurrentStock = StockSize;
        _nbSecondsLeftBeforeNext = -1;
    }

    /// <summary>
    /// Index 1 gives 5 and index 2 gives the settings value. Any other index, or a size not above
    /// the current one, returns false. Growing leaves CurrentStock and the countdown unchanged.
    /// </summary>
    public bool UpgradeSkipperStockSize(int upgradeIndex)
    {
        var newSize = upgradeIndex == 1 ? StockSizeUpgrade1 : upgradeIndex == 2 ? ScriptableObjectsManager.Settings.NbSkipperStockIncrease_2 : StockSize;

        if (newSize <= StockSize)
        {
            return false;
        }

        StockSize = newSize;

        return true;
    }

    public TimeSpan GetTimeSpanLeftBeforeNext(bool update)
    {
        if (update)
        {
            UpdateSkipperStock();
        }

        // A stopped countdown (-1) comes out as zero.
        return TimeSpan.FromSeconds(Math.Max(_nbSecondsLeftBeforeNext, 0f));
    }

    public void UpdateSkipperStock()
    {
        var realtimeSinceStartup = Time.realtimeSinceStartup;
        var delta = realtimeSinceStartup - _lastMonitoringRealTimeSinceStartup;
        _lastMonitoringRealTimeSinceStartup = realtimeSinceStartup;

        ApplyElapsedSeconds(delta);
    }

    /// <summary>
    /// Each full period adds one skipper and restarts the period, until the stock is full and the
    /// countdown becomes -1. With stock 2 of 5, 100 s left and 750 s passed: stock 3, then 4, and
    /// 550 s left.
    /// </summary>
    private void ApplyElapsedSeconds(float seconds)
    {
        while (_nbSecondsLeftBeforeNext > 0 && seconds > 0)
        {
            if (seconds < _nbSecondsLeftBeforeNext)
            {
                _nbSecondsLeftBeforeNext -= seconds;
                return;
            }

            seconds -= _nbSecondsLeftBeforeNext;
            CurrentStock++;
            _nbSecondsLeftBeforeNext = CurrentStock < StockSize ? NbSecondsPerSkipper : -1;
        }
    }

    public void InitializeOnLoad(SkipperStockDateTimes dateTimes)
    {
        _nbSecondsLeftBeforeNext = -1;
        _lastMonitoringRealTimeSinceStartup = Time.realtimeSinceStartup;

        if (dateTimes == null)
        {
            return;
        }

        // Either target missing means no countdown ran at save, so the stock is taken as full.
        if (!dateTimes.NextSkipperDateTime.HasValue || !dateTimes.FullyRestockDateTime.HasValue)
        {
            CurrentStock = StockSize;
            return;
        }

        // The skippers missing at save: the next one, then one a period until the full restock.
        CurrentStock = Math.Max(StockSize - 1 - (int) Math.Round(dateTimes.FullyRestockDateTime.Value.Subtract(dateTimes.NextSkipperDateTime.Value).TotalSeconds / NbSecondsPerSkipper), 0);

        // With stock size 5 and targets 1200 s apart, the line above gives 5 - 1 - 2 = 2. diff is
        // the time still to wait for the next skipper.
        var diff = dateTimes.NextSkipperDateTime.Value.Subtract(DateTime.Now);

        if (diff.CompareTo(TimeSpan.Zero) > 0)
        {
            _nbSecondsLeftBeforeNext = (int) diff.TotalSeconds;
        }
        else
        {
            _nbSecondsLeftBeforeNext = 0.001f;
            ApplyElapsedSeconds(0.001f - (float) diff.TotalSeconds);
        }
    }

    /// <summary>
    /// The time is read before the update, and targets are written only while the stock is below
    /// size and counting. With stock 2 of 5 and 100 s left, the targets are now+100 and now+1300,
    /// which InitializeOnLoad turns back into 2.
    /// </summary>
    public SkipperStockDateTimes GetDateTimesBeforeSaving()
    {
        var todayNow = DateTime.Now;

        UpdateSkipperStock();

        var dateTimes = new SkipperStockDateTimes();

        if (_nbSecondsLeftBeforeNext > 0 && CurrentStock < StockSize)
        {
            dateTimes.NextSkipperDateTime = todayNow.AddSeconds(_nbSecondsLeftBeforeNext);
            dateTimes.FullyRestockDateTime = todayNow.AddSeconds(_nbSecondsLeftBeforeNext + (StockSize - CurrentStock - 1) * NbSecondsPerSkipper);
        }

        return dateTimes;
    }
}
