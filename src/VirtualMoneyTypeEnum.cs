/*
 * Kinds of virtual money.
 */
public enum VirtualMoneyTypeEnum
{
    Wood,
    Gold,
    Coin
}
