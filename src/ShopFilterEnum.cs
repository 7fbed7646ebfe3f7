/*
 * Which items the shop shows.
 */
public enum ShopFilterEnum
{
    NoFilter,
    CoinsOnly,
    SkippersOnly,
    Boosters
}
