/*
 * A melodic pattern of a set number of beats; its notes say on which beat they sound.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct MusicPattern
{
    public int NbBeats;
    public List<MusicPatternNote> Pattern;
}
