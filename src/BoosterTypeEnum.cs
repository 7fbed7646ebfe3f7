/*
 * The boosters a player can buy and use during a game.
 */
public enum BoosterTypeEnum
{
    Hint,
    TimeFreeze,
    FlipBunch,
    UnicBomb
}
