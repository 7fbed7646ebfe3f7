/*
 * Why the player may continue a game after a mistake, or that a skipper refill is still awaited.
 */
public enum ContinueReadinessEnum
{
    WaitingForSkipperRefill,
    SkipperRefilled,
    HasJustWatchedAnAds,
    HasJustPaidCoins,
    HasJustAskedAFriend
}
