/*
 * Which menu panel animation an AnimateMenuPanelEventArgs asks for; None runs no animation.
 */
public enum AnimateMenuPanelEventArgsEnum
{
    None,
    VirtualMoney,
    Chest,
    UnlockDeckSlot,
    ForcePatternPackInDeck
}
