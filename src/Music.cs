/*
 * Data for one generated piece: mode, melodic tracks, tempo.
 */
using System.Collections.Generic;

public class Music
{
    public MusicModeEnum MusicMode;
    public List<MelodicTrack> MelodicTracks;
    public float Tempo;
}
