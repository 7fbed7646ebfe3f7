/*
 * One note of a music pattern: its beat, its offset in the track's pitch scale and its volume.
 */
using System;

[Serializable]
public struct MusicPatternNote
{
    public int BeatNumber;
    public int NoteOffset;
    public float Volume;
}
