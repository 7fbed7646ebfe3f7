/*
 * Game modes: the normal timed game, or the unlimited flip and unlimited time modes bought with tokens.
 */
public enum GameModeEnum
{
    Normal,
    UnlimitedFlip,
    UnlimitedTime
}
