/*
 * Serializable data pairing each achievement with its per-store ids, read by AchievementsManager
 * to find the id for the active store.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SingleAchievementStoreConfig
{
    public StoreWithAchievementEnum Store;
    public string Id = "[TODO]";
};

[Serializable]
public class AchievementsStoreConfig
{
    public AchievementEnum Achievement;
    public List<SingleAchievementStoreConfig> StoresConfig;
};
