/*
 * Event argument types and an item model for the pattern pack collection.
 * PatternPackCollectionItem gets its state from the constructor used: Complete or Mysterious from
 * a flag, or Collecting when shard indexes are given. OwnedPackEventArgs carries an owned-pack UI
 * controller with its sub-collection and item position, and PatternPackEventArgs carries a pack.
 */
using System;
using System.Collections.Generic;

public class OwnedPackEventArgs : EventArgs
{
    public OwnedPackUIController Value;
    public int SubCollectionIndex;
    public int ItemIndex;
    public OwnedPackEventArgs(OwnedPackUIController value, int subCollectionIndex, int itemIndex)
    {
        Value = value;
        SubCollectionIndex = subCollectionIndex;
        ItemIndex = itemIndex;
    }
}

public class PatternPackCollectionItem
{
    public PatternPackSO PatternPack { get; private set; }
    public PatternPackCollectionItemState State{ get; private set; }
    /// <summary>
    /// Set only by the collecting constructor; it stays null for Complete and Mysterious items.
    /// </summary>
    public List<int> CollectingIndexes { get; private set; }

    public PatternPackCollectionItem(PatternPackSO pack, bool complete)
    {
        this.PatternPack = pack;
        if (complete)
        {
            this.State = PatternPackCollectionItemState.Complete;
        }
        else
        {
            this.State = PatternPackCollectionItemState.Mysterious;
        }
    }

    public PatternPackCollectionItem(PatternPackSO pack, List<int> indexes)
    {
        this.PatternPack = pack;
        this.State = PatternPackCollectionItemState.Collecting;
        // Copies the indexes, so later changes to the caller's list do not reach this item.
        CollectingIndexes = new List<int>();
        CollectingIndexes.AddRange(indexes);
    }
}

public class PatternPackEventArgs : EventArgs
{
    public PatternPackSO Value;
    public PatternPackEventArgs(PatternPackSO value)
    {
        Value = value;
    }
}
