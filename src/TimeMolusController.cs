/*
 * Banks positive leftover time across rounds and hands it back on request, never more than the
 * amount asked for, while remembering a non-positive leftover as the previous malus.
 */
using UnityEngine;

public class TimeMolusController
{

    float _totalTimeBonus;

    public float PreviousMalus { get; private set; }

    public TimeMolusController()
    {
        _totalTimeBonus = 0f;
        ClearPreviousMalus();
    }

    public void ClearPreviousMalus()
    {
        PreviousMalus = 0f;
    }

    /// <summary>
    /// A leftover of exactly 0 is stored as a malus of 0 rather than banked.
    /// </summary>
    public void StoreTimeBonus(float previousTimeLeftBeforeDualTime)
    {
        if (previousTimeLeftBeforeDualTime > 0f)
        {
            _totalTimeBonus += previousTimeLeftBeforeDualTime;
            PreviousMalus = 0f;
        }
        else
        {
            PreviousMalus = previousTimeLeftBeforeDualTime;
        }
    }

    /// <summary>
    /// Example: with 5 banked, asking for 3 returns 3 and leaves 2; asking for 8 returns 5 and
    /// empties the bank.
    /// </summary>
    public float RetrieveTimeBonus(float maxNeeded)
    {
        float timeBonus = 0f;

        if (_totalTimeBonus > 0f)
        {
            timeBonus = Mathf.Min(_totalTimeBonus, maxNeeded);
            _totalTimeBonus -= timeBonus;
        }

        return timeBonus;
    }
}
