/*
 * What a virtual money purchase or gift pays out.
 */
public enum VirtualMoneyPayoutType
{
    Booster_TimeFreeze,
    Booster_Hint,
    Booster_UnicBomb,
    Booster_FlipBunch,
    GameModeToken_UnlimitedTime,
    GameModeToken_UnlimitedFlip
}
