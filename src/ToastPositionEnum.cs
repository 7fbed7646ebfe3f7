/*
 * Where a toast message appears on screen.
 */
public enum ToastPositionEnum
{
    Top,
    Center,
    Bottom
}
