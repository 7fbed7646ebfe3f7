/*
 * Builds and plays short procedural melodies with coroutines. GenerateMusic picks a random base
 * note and tempo, turns pentatonic semitone offsets into pitch ratios, and stores a Music with one
 * randomly chosen instrument track. Play runs an endless step loop in which the track either
 * continues its current pattern or, by chance, starts an arpeggio or a regular pattern taken from
 * settings. PlayTheme and PlayMenuTheme play one fixed pattern for a set number of steps and then
 * stop. Pause, Resume and Stop all work through the shared _isPlayingMusic flag and the stored
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicGenerator : MonoBehaviour
{
    [SerializeField] private MusicGeneratorSettingsSO Settings;

    /// <summary>
    /// Null until GenerateMusic runs; Play does nothing without it, and PlayTheme reads its first
    /// track.
    /// </summary>
    private Music _generatedMusic;
    /// <summary>
    /// The same IEnumerator instance is kept so that Stop can pass it to StopCoroutine.
    /// </summary>
    private IEnumerator _playCoroutine;
    private int _tempo;
    /// <summary>
    /// Holds seconds per step, computed as 60 / tempo / NbBeatDivisions.
    /// </summary>
    private float _musicPlayUpdateFrequency;
    private bool _isPlayingMusic;
    /// <summary>
    /// A step counter shared by whichever play coroutine is running; each start resets it to 0.
    /// </summary>
    private int _currentBeatNumber;

    private GameObject _tracksGO;

    public void GenerateMusic(MusicThemeEnum theme)
    {
        _generatedMusic = new Music();

        var rnd = new System.Random();
        var mode = MusicModeEnum.MajorPentatonic;

        // generate notes
        int baseNote = rnd.Next(Settings.MinBaseNote, Settings.MaxBaseNote);
        int[] intervals = MusicModeToIntervalsArray(mode);
        int[] notes = new int[intervals.Length];
        for (int i = 0; i < intervals.Length; i++)
        {
            // For a base note of 40, the major pentatonic offsets give notes 40, 42, 44, 47, 49
            // and 52.
            notes[i] = baseNote + intervals[i];
        }

        float[] pitches = new float[notes.Length];
        for (int i = 0; i < notes.Length; i++)
        {
            pitches[i] = PitchFromNote(notes[i], theme);
        }

        _tempo = rnd.Next(Settings.MinTempo, Settings.MaxTempo);
        // For example, tempo 120 with 4 divisions gives 60 / 120 / 4 = 0.125 seconds per step.
        _musicPlayUpdateFrequency = 60f / _tempo / Settings.NbBeatDivisions;
        _generatedMusic.MelodicTracks = MelodicTracksConfigurationFromTheme(theme, pitches);
        _generatedMusic.MusicMode = mode;
        _generatedMusic.Tempo = _tempo;
    }

    public void Play()
    {
        // Without generated music this only logs a message.
        if (_generatedMusic != null)
        {
            // A loop still running is stopped, and the tracks start over with the step counter.
            Stop();
            for (int i = 0; i < _generatedMusic.MelodicTracks.Count; i++)
            {
                _generatedMusic.MelodicTracks[i].Reset();
            }
            _isPlayingMusic = true;
            _currentBeatNumber = 0;
            _playCoroutine = PlayCoroutine();
            StartCoroutine(_playCoroutine);
        }
        else
        {
            DebugHelper.Log("No generated music", false, null);
        }
    }

    public void PlayTheme()
    {
        Stop();

        // This replaces _tempo and the step length, so a later Play keeps the theme's pace until
        // GenerateMusic runs again.
        _tempo = Settings.ThemeTempo;
        _musicPlayUpdateFrequency = 60f / _tempo / Settings.NbBeatDivisions;
        // Reuses and resets the generated track, so GenerateMusic must have run first.
        MelodicTrack track = _generatedMusic.MelodicTracks[0];
        track.Reset();
        track.SetStartPitchIndex(0);
        track.SetCurrentPattern(Settings.ThemePattern);
        _currentBeatNumber = 0;
        _isPlayingMusic = true;

        _playCoroutine = PlayThemeCoroutine(track, Settings.ThemePattern.NbBeats);
        StartCoroutine(_playCoroutine);
    }

    /// <summary>
    /// Builds a throwaway track from the Western theme and the major pentatonic mode, so it does
    /// not need GenerateMusic.
    /// </summary>
    public void PlayMenuTheme()
    {
        Stop();

        _tempo = Settings.MenuThemeTempo;
        _musicPlayUpdateFrequency = 60f / _tempo / Settings.NbBeatDivisions;
       
        // get random track
        var theme = MusicThemeEnum.Western;
        var mode = MusicModeEnum.MajorPentatonic;
        var rnd = new System.Random();
        int baseNote = rnd.Next(Settings.MinBaseNote, Settings.MaxBaseNote);
        int[] intervals = MusicModeToIntervalsArray(mode);
        int[] notes = new int[intervals.Length];
        for (int i = 0; i < intervals.Length; i++)
        {
            notes[i] = baseNote + intervals[i];
        }

        float[] pitches = new float[notes.Length];
        for (int i = 0; i < notes.Length; i++)
        {
            pitches[i] = PitchFromNote(notes[i], theme);
        }

        var instrument = GetRandomInstrumentByTheme(theme);
        MelodicTrack track = new MelodicTrack(instrument, pitches);
        track.Reset();
        track.SetStartPitchIndex(0);
        track.SetCurrentPattern(Settings.MenuThemePattern);
        _currentBeatNumber = 0;
        _isPlayingMusic = true;

        _playCoroutine = PlayThemeCoroutine(track, Settings.MenuThemePattern.NbBeats);
        StartCoroutine(_playCoroutine);
    }


    /// <summary>
    /// Counts steps from 0 and ends once the counter passes nbBeats; with nbBeats 8, steps 0
    /// through 8 are processed. Because the loop tests _isPlayingMusic, Pause ends this coroutine,
    /// and Resume does not restart it.
    /// </summary>
    private IEnumerator PlayThemeCoroutine(MelodicTrack track, int nbBeats)
    {
        while (_isPlayingMusic)
        {
            if (track.NextBeatNumber == _currentBeatNumber)
            {
                MusicPatternNote? noteAtBeat = track.GetCurrentNote();
                if (noteAtBeat != null)
                {
                    // The index wraps around the pitch array; with 6 pitches, start index 4 and
                    // offset 3, it gives (4 + 3) % 6 = 1.
                    float pitch =
                        track.Pitches[(track.StartPitchIndex + noteAtBeat.Value.NoteOffset) % track.Pitches.Length];
                    track.Play(noteAtBeat.Value.Volume, pitch);
                    track.IncreasePatternCurrentBeat();
                    // After the pattern advances, the next note is scheduled by this note's
                    // duration; the track stays silent until the step counter reaches it.
                    track.AddDurationToNextBeatNumber();
                }
            }

            _currentBeatNumber++;
            if (_currentBeatNumber > nbBeats)
            {
                _isPlayingMusic = false;
                yield break;
            }

            yield return new WaitForSeconds(_musicPlayUpdateFrequency);
        }
    }


    /// <summary>
    /// This loop never ends on its own. While paused it keeps waiting, but the counter stays
    /// frozen, so Resume continues from the same step.
    /// </summary>
    private IEnumerator PlayCoroutine()
    {
        while (true)
        {
            if (_isPlayingMusic)
            {
                for (int i = 0; i < _generatedMusic.MelodicTracks.Count; i++)
                {
                    var track = _generatedMusic.MelodicTracks[i];
                    // Only tracks due at this step are evaluated; the rest wait for their
                    // NextBeatNumber.
                    if (track.NextBeatNumber == _currentBeatNumber)
                    {
                        bool playMelodicTrackNote = false;

                        MusicPattern pattern;

                        if (!track.HasPattern)
                        {
                            bool checkWithNoArpeggio = false;

                            // first check if track is arpeggio
                            if (track.Instrument.Arpeggio && _currentBeatNumber % 4 == 0)
                            {
                                float rndArp = UnityEngine.Random.value;
                                // A chance setting of 0.3 starts an arpeggio pattern on about 30%
                                // of the eligible steps.
                                if (rndArp < Settings.PctChanceToPlayArpPattern)
                                {
                                    playMelodicTrackNote = true;

                                    System.Random rnd = new System.Random();
                                    // A random start index from 0 to Pitches.Length - 1 shifts the
                                    // pattern across the scale.
                                    track.SetStartPitchIndex(rnd.Next(track.Pitches.Length));

                                    pattern = Settings.ArpPatterns[rnd.Next(Settings.ArpPatterns.Count)];
                                    track.SetCurrentPattern(pattern);
                                }
                                else
                                {
                                    // track is arp but we don't play pattern : make a new attempt later
                                    checkWithNoArpeggio = true;
                                }
                            }
                            else
                            {
                                // track is not arp : make a new attempt later
                                checkWithNoArpeggio = true;
                            }


                            // This is reached both for instruments without arpeggio and after a
                            // failed arpeggio roll, giving a second chance from the regular
                            // pattern list.
                            if (checkWithNoArpeggio)
                            {
                                float rnd = UnityEngine.Random.value;
                                if (rnd < Settings.PctChanceToPlayNewPattern)
                                {
                                    playMelodicTrackNote = true;

                                    System.Random rnd2 = new System.Random();
                                    track.SetStartPitchIndex(rnd2.Next(track.Pitches.Length));

                                    pattern = Settings.Patterns[rnd2.Next(Settings.Patterns.Count)];
                                    track.SetCurrentPattern(pattern);
                                }
                            }
                        }
                        else
                        {
                            // A pattern already in progress always continues, without rolling
                            // again.
                            playMelodicTrackNote = true;
                            pattern = track.CurrentPattern;
                        }


                        if (playMelodicTrackNote)
                        {
                            MusicPatternNote? noteAtBeat = track.GetCurrentNote();
                            if (noteAtBeat != null)
                            {
                                float pitch =
                                    track.Pitches[(track.StartPitchIndex + noteAtBeat.Value.NoteOffset) %
                                                  track.Pitches.Length];
                                track.Play(noteAtBeat.Value.Volume, pitch);
                                track.IncreasePatternCurrentBeat();
                                track.AddDurationToNextBeatNumber();
                            }
                        }
                        else
                        {
                            // Moves the track's NextBeatNumber on; if it stayed on a step that has
                            // passed, the equality test above would never match again.
                            track.IncreaseNextBeatNumber();
                        }
                    }
                }

                // The counter advances only while playing, so paused steps are not counted.
                _currentBeatNumber++;
            }

            yield return new WaitForSeconds(_musicPlayUpdateFrequency);
        }
    }

    public void Pause()
    {
        _isPlayingMusic = false;
    }

    public void Resume()
    {
        _isPlayingMusic = true;
    }

    public void Stop()
    {
        // The flag is cleared before the coroutine is stopped, and the stored reference is dropped
        // so that a second Stop does nothing.
        _isPlayingMusic = false;
        if (_playCoroutine != null)
        {
            StopCoroutine(_playCoroutine);
            _playCoroutine = null;
        }
    }

    private Instrument GetRandomInstrumentByTheme(MusicThemeEnum theme)
    {
        System.Random rnd = new System.Random();
        // Picks from the whole Instruments list, whatever the theme; an empty list makes index 0
        // out of range.
        return Settings.Instruments[rnd.Next(Settings.Instruments.Count)];

    }

    private List<MelodicTrack> MelodicTracksConfigurationFromTheme(MusicThemeEnum theme, float[] pitches)
    {
        List<MelodicTrack> melodicTracks = new List<MelodicTrack>();

        // The list holds exactly one instrument, so the generated music always has a single track.
        List<Instrument> instruments = new List<Instrument>() { GetRandomInstrumentByTheme(theme) };

        for (int i = 0; i < instruments.Count; i++)
        {
            var instrument = instruments[i];
            MelodicTrack track = new MelodicTrack(instrument, pitches);
            melodicTracks.Add(track);
        }

        return melodicTracks;
    }

    private int[] MusicModeToIntervalsArray(MusicModeEnum mode)
    {
        // The values are semitone offsets from the base note, ending one octave up at 12; any
        // other mode throws ArgumentOutOfRangeException.
        switch (mode)
        {
            case MusicModeEnum.MajorPentatonic:
                return new int[] { 0, 2, 4, 7, 9, 12 };

            case MusicModeEnum.MinorPentatonic:
                return new int[] { 0, 2, 3, 7, 8, 12 };

            case MusicModeEnum.MinorMelodicPentatonic:
                return new int[] { 0, 2, 3, 7, 9, 12 };

            case MusicModeEnum.Asiatic:
                return new int[] { 0, 2, 3, 7, 8, 12 };

            default:
                throw new ArgumentOutOfRangeException("mode");
        }
    }

    private float FrequencyFromNote(int note)
    {
        // Equal-temperament formula: note 49 gives 440 and note 61 gives 880, doubling every 12
        // notes.
        return Mathf.Pow(2, (note - 49) / 12f) * 440;
    }

    private float PitchFromNote(int note, MusicThemeEnum theme)
    {
        float C4 = FrequencyFromNote(40);
        float F = FrequencyFromNote(note);

        // The result is a ratio to the frequency of note 40; note 40 gives 1.0 and note 52 gives
        // 2.0, and that ratio is what the tracks play with.
        float pitch = F / C4;
        return pitch;
    }
}
