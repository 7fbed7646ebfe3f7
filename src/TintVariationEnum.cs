/*
 * Which theme colour tints one texture of a pattern; Invariant keeps it white.
 */
public enum TintVariationEnum
{
    Invariant,
    ThemeColorUltraLight,
    ThemeColorLight,
    ThemeColor,
    ThemeColorDark
}
