/*
 * Which pack types a discover offer draws from.
 */
public enum PackToDiscoverFilterEnum
{
    OneOfEach,
    Wood_Only,
    WoodAndGold_Only,
    Gold_Only
}
