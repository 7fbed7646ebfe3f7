/*
 * How the game timer bar is split: not at all, in two, or by many markers.
 */
public enum TimerSplitModeEnum
{
    None,
    Dual,
    Many
}
