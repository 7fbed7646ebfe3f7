/*
 * Phase of the hidden temporary flip timer: waiting for the next temporary flip or for its spoiling.
 */
public enum HiddenTemporaryFlipTimerStateEnum
{
    WaitingForNextTemporaryFlip,
    WaitingForSpoiling
}
