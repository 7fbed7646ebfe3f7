/*
 * Stores whose achievement services the game reports to.
 */
public enum StoreWithAchievementEnum
{
    GooglePlay
}
