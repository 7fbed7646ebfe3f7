/*
 * Musical scales the music generator can play in.
 */
public enum MusicModeEnum
{
    MajorPentatonic,
    MinorPentatonic,
    MinorMelodicPentatonic,
    Asiatic
}
