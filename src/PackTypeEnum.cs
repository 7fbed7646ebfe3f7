/*
 * Kind of pattern pack, which decides the money needed to buy it.
 */
public enum PackTypeEnum
{
    Wood,
    WoodAndGold,
    Gold,
    Special
}
