/*
 * Sound effects and group volumes of the game.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds an "Audio SO" entry to the editor's asset creation menu. The values set on
/// that asset are what the game reads; the field initializers are only the starting values of a
/// newly created asset.
/// </summary>
[CreateAssetMenu(fileName = "AudioSO", menuName = "Audio SO")]
public class AudioSO : ScriptableObject
{
    /// <summary>
    /// Each Sound is set on the asset in the inspector. The class only hands them out through the
    /// read-only properties below and does not play anything itself.
    /// </summary>
    [SerializeField] private Sound _button;
    [SerializeField] private Sound _coinGain;
    /// <summary>
    /// This is a tuning number, not a sound. It is paired with the coin gain sound and read through
    /// CoinGainPitchIncrement. A new asset starts at 0.05.
    /// </summary>
    [SerializeField] private float _coinGainPitchIncrement = 0.05f;
    [SerializeField] private Sound _collectionShardCollected;
    [SerializeField] private Sound _collectionShardNotCollected;
    [SerializeField] private Sound _crush;
    [SerializeField] private Sound _error;
    [SerializeField] private Sound _falseUnic;
    [SerializeField] private Sound _flip;
    [SerializeField] private Sound _flipBunch;
    [SerializeField] private Sound _gain;
    [SerializeField] private Sound _gift;
    [SerializeField] private Sound _hint;
    [SerializeField] private Sound _levelUp;
    /// <summary>
    /// This is the music group volume. A new asset starts at 1, and it is read through MusicVolume.
    /// It sits among the sound fields but is a plain float.
    /// </summary>
    [SerializeField] private float _musicVolume = 1f;
    [SerializeField] private Sound _openChest;
    [SerializeField] private Sound _popupAppear;
    [SerializeField] private Sound _shapeApparition;
    [SerializeField] private Sound _showUnic;
    [SerializeField] private Sound _skip;
    /// <summary>
    /// This is the volume for the sounds group, as opposed to music. A new asset starts at 1, and
    /// it is read through SoundsVolume.
    /// </summary>
    [SerializeField] private float _soundsVolume = 1f;
    [SerializeField] private Sound _spoil;
    [SerializeField] private Sound _tapCancel;
    [SerializeField] private Sound _tapFirst;
    [SerializeField] private Sound _tapSecond;
    [SerializeField] private Sound _temporaryFlipAppear;
    [SerializeField] private Sound _timeFreeze;
    [SerializeField] private Sound _toastAppear;
    [SerializeField] private Sound _trueUnic;
    [SerializeField] private Sound _unicBomb;
    [SerializeField] private Sound _unicRushPad;
    /// <summary>
    /// These three floats tune the unic rush pad sound: a fade-out duration, a pitch step and a
    /// start pitch. New assets start at 0.5, 0.05 and 1.
    /// </summary>
    [SerializeField] private float _unicRushPadFadeOutDuration = 0.5f;
    [SerializeField] private float _unicRushPadPitchIncrement = 0.05f;
    [SerializeField] private float _unicRushPadStartPitch = 1f;
    [SerializeField] private Sound _play;

    /// <summary>
    /// The properties are getters only. Code holding the asset can read each sound or tuning value,
    /// but it cannot reassign the field.
    /// </summary>
    public Sound Button { get { return _button; } }
    public Sound CoinGain { get { return _coinGain; } }
    public float CoinGainPitchIncrement { get { return _coinGainPitchIncrement; } }
    public Sound CollectionShardCollected { get { return _collectionShardCollected; } }
    public Sound CollectionShardNotCollected { get { return _collectionShardNotCollected; } }
    public Sound Crush { get { return _crush; } }
    public Sound Error { get { return _error; } }
    public Sound FalseUnic { get { return _falseUnic; } }
    public Sound Flip { get { return _flip; } }
    public Sound FlipBunch { get { return _flipBunch; } }
    public Sound Gain { get { return _gain; } }
    public Sound Gift { get { return _gift; } }
    public Sound Hint { get { return _hint; } }
    public Sound LevelUp { get { return _levelUp; } }
    public float MusicVolume { get { return _musicVolume; } }
    public Sound OpenChest { get { return _openChest; } }
    public Sound PopupAppear { get { return _popupAppear; } }
    public Sound ShapeApparition { get { return _shapeApparition; } }
    public Sound ShowUnic { get { return _showUnic; } }
    public Sound Skip { get { return _skip; } }
    public float SoundsVolume { get { return _soundsVolume; } }
    public Sound Spoil { get { return _spoil; } }
    public Sound TapCancel { get { return _tapCancel; } }
    public Sound TapFirst { get { return _tapFirst; } }
    public Sound TapSecond { get { return _tapSecond; } }
    public Sound TemporaryFlipAppear { get { return _temporaryFlipAppear; } }
    public Sound TimeFreeze { get { return _timeFreeze; } }
    public Sound ToastAppear { get { return _toastAppear; } }
    public Sound TrueUnic { get { return _trueUnic; } }
    public Sound UnicBomb { get { return _unicBomb; } }
    public Sound UnicRushPad { get { return _unicRushPad; } }
    public float UnicRushPadFadeOutDuration { get { return _unicRushPadFadeOutDuration; } }
    public float UnicRushPadPitchIncrement { get { return _unicRushPadPitchIncrement; } }
    public float UnicRushPadStartPitch { get { return _unicRushPadStartPitch; } }
    /// <summary>
    /// Despite its name, Play is a sound getter like the others, not a method that starts playback.
    /// </summary>
    public Sound Play { get { return _play; } }
}
