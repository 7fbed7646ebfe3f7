/*
 * Defines a record of one collected shard (pack ID and shard index) and a ScriptableObject asset
 * holding achievement store configurations, looked up by achievement enum.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectedShard
{
    public string PatternPackID;
    public int ShardIndex;
    public CollectedShard(string packID, int index)
    {
        PatternPackID = packID;
        ShardIndex = index;
    }
}

[CreateAssetMenu(fileName = "AchievementsSO", menuName = "Achievements SO")]
public class AchievementsSO : ScriptableObject
{
    [SerializeField]
    private List<AchievementsStoreConfig> _achievements;

    public AchievementsStoreConfig Get(AchievementEnum achievementEnum)
    {
        // SingleOrDefault throws if two entries share an enum value; no entry logs an error and
        // returns null.
        AchievementsStoreConfig achievementsStoreConfig = _achievements.SingleOrDefault(i => i.Achievement == achievementEnum);

        if (achievementsStoreConfig == null)
        {
            DebugHelper.LogError($"Achievement {achievementEnum} does not exist", null);
            return null;
        }

        return achievementsStoreConfig;
    }
}
