/*
 * Inspector-editable instrument: clip, 0-1 volume, note duration in beats, arpeggio flag.
 */
using UnityEngine;

[System.Serializable]
public class Instrument
{
    public AudioClip AudioClip;
    [Range(0, 1)]
    public float Volume = 1.0f;
    public int Duration = 1;
    public bool Arpeggio;
}
