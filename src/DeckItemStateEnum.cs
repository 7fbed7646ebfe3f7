/*
 * State of one deck slot: locked, empty, holding a chosen pack or left to a random pack.
 */
public enum DeckItemStateEnum
{
    Locked,
    Empty,
    Packed,
    Randomized
}
