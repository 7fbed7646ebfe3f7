/*
 * Instrument themes of the generated music.
 */
public enum MusicThemeEnum
{
    Western
}
