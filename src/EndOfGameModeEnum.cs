/*
 * What the end of game panel shows: the kind of finish and, when no XP is granted, the reason.
 */
public enum EndOfGameModeEnum
{
    Normal,
    GameFinishedWithoutReward,
    GameFinishedWithReward,
    GameFinishedWithPlatiniumReward,
    GameFinishedInUnlimitedFlipMode,
    GameFinishedInUnlimitedTimeMode,
    NbDeckItemDoesNotGrantXP,
    PlatiniumDoesNotGrantXP,
    UnlimitedFlipDoesNotGrantXP,
    UnlimitedTimeDoesNotGrantXP
}
