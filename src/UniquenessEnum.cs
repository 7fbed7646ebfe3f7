/*
 * State of one shape on the board: unique (true or false), doubled, flipped and how a flip ended.
 */
public enum UniquenessEnum
{
    TrueUnic,
    FalseUnic,
    TemporaryFalseUnic,
    Doublon,
    Flipped,
    FlippedToGenerateTrueUnic,
    FlippedToGenerateFalseUnic,
    FlippedToGenerateTemporaryFalseUnic,
    FlippedTrueUnicFound,
    FlippedTrueUnicSkipped,
    FlippedTrueUnicSpoiled,
    FlippedFalseUnicSpoiled
}
