/*
 * Serializable per-level values: XP bound, XP-to-coin rates for normal, booster and both unlimited
 * modes, shard gift odds, maximum collecting.
 */
using System;

[System.Serializable]
public class LevelConfig
{
    public int XPBound;
    public float XPToCoinRate;
    public float BoosterXPToCoinRate;
    public float UnlimitedTime_XPToCoinRate;
    public float UnlimitedFlip_XPToCoinRate;
    public int ShardGiftOdds;
    public float MaxCollecting;
}
