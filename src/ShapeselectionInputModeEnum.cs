/*
 * Which shape selections the tutorial lets through; NoFilter lets everything through.
 */
public enum ShapeselectionInputModeEnum
{
    NoFilter,
    TrueUnicSelectionOnly,
    FalseUnicSelectionOnly,
    DoublonSelectionOnly
}
