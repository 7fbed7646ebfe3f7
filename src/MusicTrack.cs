/*
 * Base for music tracks. It holds an instrument, Instantiate creates an empty child GameObject
 * named after the instrument's clip under a parent, and Reset is an empty hook for subclasses.
 */
using UnityEngine;

public class MusicTrack
{
    public Instrument Instrument;

    public MusicTrack(Instrument instrument)
    {
        this.Instrument = instrument;
    }

    public virtual GameObject Instantiate(GameObject parent)
    {
        // Reads the clip's name, so the instrument needs a clip assigned.
        GameObject trackObject = new GameObject(this.Instrument.AudioClip.name);
        trackObject.transform.SetParent(parent.transform);
        return trackObject;
    }

    public virtual void Reset()
    {
    }
}
