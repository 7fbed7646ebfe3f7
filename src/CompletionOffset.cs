/// <summary>
/// Plain data record of offsets for wood and gold in chests and loose, coins, four boost counts and
/// two unlimited modes, plus an optional collected pack shard, a pack ID and a deck-slot unlock
/// flag.
/// </summary>
public class CompletionOffset
{
    public int WoodInChestOffset;
    public int GoldInChestOffset;
    public int WoodOffset;
    public int GoldOffset;
    public int CoinOffset;
    public int TimeFreezeBoostOffset;
    public int HintBoostOffset;
    public int UnicBombBoostOffset;
    public int FlipBunchBoostOffset;
    public int UnlimitedTimeOffset;
    public int UnlimitedFlipOffset;
    public CollectedShard PatternPackShard;
    public string PatternPackID;
    public bool UnlockDeckSlot;
}
