/*
 * Pattern pack shards collected toward whole packs: the packs completed through shards and the
 * packs still being collected, each with the indexes of the shards it already holds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ShardCollection
{
    public List<string> UnlockedPatternPackIDs = new List<string>();
    public List<CollectingPatternPack> CollectingPatternPacks = new List<CollectingPatternPack>();
}

[Serializable]
public class CollectingPatternPack
{
    public string PatternPackID;
    public List<int> CollectedShardIndexes = new List<int>();

    public CollectingPatternPack(string patternPackID, int shardIndex)
    {
        PatternPackID = patternPackID;
        CollectedShardIndexes.Add(shardIndex);
    }
}
