/*
 * Quality of screenshots made for sharing.
 */
public enum SharingQualityEnum
{
    SD,
    HD
}
