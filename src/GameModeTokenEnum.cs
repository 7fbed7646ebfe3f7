/*
 * Kinds of game mode tokens, one per special game mode.
 */
public enum GameModeTokenEnum
{
    UnlimitedFlip,
    UnlimitedTime
}
