/*
 * The player's gifts waiting to be opened, oldest first; a shard gift takes the shard the
 * player chose.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Gifts leave in the order they were added: AddGift and AddGifts append at the end,
/// GetAwaitingGift reads index 0 without removing it, and PopGift removes index 0. Reading then
/// popping takes the oldest gift.
/// </summary>
[Serializable]
public class GiftCollection
{
    private List<IGift> _awaitingGifts = new List<IGift>();

    public void AddGift(IGift gift)
    {
        _awaitingGifts.Add(gift);
    }

    public void AddGifts(List<IGift> gifts)
    {
        // A null list is skipped instead of reaching AddRange, which would throw.
        if (gifts != null)
        {
            _awaitingGifts.AddRange(gifts);
        }
    }

    public IGift GetAwaitingGift()
    {
        return _awaitingGifts.FirstOrDefault();
    }

    public void PopGift()
    {
        // Popping an empty collection does nothing. GetAwaitingGift on an empty collection returns
        // null through FirstOrDefault.
        if (_awaitingGifts.Count > 0)
        {
            _awaitingGifts.RemoveAt(0);
        }
    }

    /// <summary>
    /// Every PatternPackShardGiftPart of the gift is overwritten with the chosen pack ID and shard
    /// index. Parts of other kinds are left untouched, and a gift with no shard part is unchanged.
    /// </summary>
    public void UpdateShardGiftWhenPlayerHasChosen(IGift gift, CollectedShard collectedShard)
    {
        foreach (var shardPart in gift.GiftParts.OfType<PatternPackShardGiftPart>())
        {
            shardPart.PatternPackID = collectedShard.PatternPackID;
            shardPart.ShardIndex = collectedShard.ShardIndex;
        }
    }
}
