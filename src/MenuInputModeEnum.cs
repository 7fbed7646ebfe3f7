/*
 * Which menu input the tutorial lets through; NoFilter lets everything through.
 */
public enum MenuInputModeEnum
{
    NoFilter,
    StartNewGameOnly,
    SelectFirstDeckSlotOnly,
    SelectFirstOwnedPackOnly,
    SelectNewlyBoughtPackOnly,
    OpenPatternPanelOnly,
    ClosePatternPanelOnly,
    OpenPanelViaNewSlotOnly,
    BrowseCollectionOnly
}
