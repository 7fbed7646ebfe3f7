/*
 * Whether a toast message blocks input while shown.
 */
public enum ToastTypeEnum
{
    NonBlocking,
    Blocking
}
