/*
 * Beat-by-beat state of one instrument in generated music: a pitch table, the last and next beat
 * numbers, an optional current pattern with the beat reached inside it, and a start pitch index.
 * Callers advance these counters through the Increase and Add methods and play notes through Play,
 * which goes to the DeAudio music group. Reset returns the track to its starting counters, and
 * HasPattern must be checked before reading the pattern.
 */
using System;
using DG.DeAudio;
using Random = UnityEngine.Random;
using System.Linq;
using UnityEngine;

public class MelodicTrack : MusicTrack
{
    public float[] Pitches;
    private int _lastBeatNumber = -1;
    private int _nextBeatNumber = 0;
    private MusicPattern? _currentPattern = null;
    private int _patternCurrentBeat = 0;
    private int _startPitchIndex = 0;

    public MelodicTrack(Instrument instrument, float[] pitches) : base(instrument)
    {
        this.Pitches = pitches;
    }

    public override GameObject Instantiate(GameObject parent)
    {
        return base.Instantiate(parent);
    }

    public override void Reset()
    {
        base.Reset();
        // Puts the last beat exactly one duration before beat 0, e.g. Duration 2 gives -2.
        _lastBeatNumber = -this.Instrument.Duration;
        _nextBeatNumber = 0;
        _currentPattern = null;
        _patternCurrentBeat = 0;
        _startPitchIndex = 0;
    }

    public void Play(float noteVolume, float notePitch)
    {
        // The final volume is instrument volume times note volume, e.g. 0.8 * 0.5 = 0.4.
        DeAudioManager.Play(DeAudioGroupId.Music, this.Instrument.AudioClip, this.Instrument.Volume * noteVolume, notePitch, false);
    }

    public void IncreaseLastBeatNumber()
    {
        _lastBeatNumber++;
    }

    public void AddDurationToNextBeatNumber()
    {
        _nextBeatNumber += this.Instrument.Duration;
    }

    public void IncreaseNextBeatNumber()
    {
        _nextBeatNumber++;
    }

    public int NextBeatNumber
    {
        get { return _nextBeatNumber; }
    }

    public void SetStartPitchIndex(int pitchIndex)
    {
        _startPitchIndex = pitchIndex;
    }

    public int StartPitchIndex
    {
        get { return _startPitchIndex; }
    }

    public int LastBeatNumber
    {
        get { return _lastBeatNumber; }
    }

    public void SetCurrentPattern(MusicPattern pattern)
    {
        _currentPattern = pattern;
        // A new pattern always starts at its beat 0.
        _patternCurrentBeat = 0;
    }

    public MusicPattern CurrentPattern
    {
        get
        {
            if (_currentPattern.HasValue)
            {
                return _currentPattern.Value;
            }
            // Throws when no pattern is set; check HasPattern first.
            throw new Exception("pattern has no value");
        }
    }

    public MusicPatternNote? GetCurrentNote()
    {
        // Reads the pattern through .Value, so it throws when no pattern is set; SingleOrDefault
        // also throws if two notes share the current beat.
        return _currentPattern.Value.Pattern.SingleOrDefault<MusicPatternNote>(m => m.BeatNumber == _patternCurrentBeat);
    }

    public void IncreasePatternCurrentBeat()
    {
        _patternCurrentBeat++;
        // Uses > rather than >=, so with NbBeats 4 the beats 0-4 are visited and the pattern
        // clears when the counter reaches 5.
        if (_patternCurrentBeat > _currentPattern.Value.NbBeats)
        {
            _currentPattern = null;
        }
    }

    public bool HasPattern
    {
        get { return _currentPattern != null; }
    }
}
