/*
 * What the end of game panel shows: the kind of finish and, when no XP is granted, the reason.
 */
public enum EndOfGameModeEnum
{
    Normal,
    GameFinishedWithoutReward = NbDeckItemDoesNotGrantXP,
    GameFinishedWithReward = Normal,
    GameFinishedWithPlatiniumReward = PlatiniumDoesNotGrantXP,
    GameFinishedInUnlimitedFlipMode = UnlimitedFlipDoesNotGrantXP,
    GameFinishedInUnlimitedTimeMode = UnlimitedTimeDoesNotGrantXP,
    NbDeckItemDoesNotGrantXP = Normal + 1,
    PlatiniumDoesNotGrantXP,
    UnlimitedFlipDoesNotGrantXP,
    UnlimitedTimeDoesNotGrantXP
}
