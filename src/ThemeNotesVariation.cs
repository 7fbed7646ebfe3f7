/*
 * Serializable pairing of a music theme with a variation number.
 */
using System;

[Serializable]
public class ThemeNotesVariation
{
    public MusicThemeEnum Theme;
    public int Variation;
}
