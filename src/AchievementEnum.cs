/*
 * Achievements the game can unlock: the player ranks reached, completed pattern pack counts and asking a friend.
 */
public enum AchievementEnum
{
    AskedAFriend,
    Rank2,
    Rank3,
    Rank4,
    Rank5,
    Rank6,
    Rank7,
    Rank8,
    Rank9,
    Rank10,
    Rank11,
    Rank12,
    Completed3PatternPacks,
    Completed6PatternPacks,
    Completed9PatternPacks,
    Completed12PatternPacks
}
