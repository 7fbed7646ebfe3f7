/*
 * Single entry point for game audio. Init creates two DeAudio groups, music and effects, with
 * volumes from the audio config, then applies the player's saved sound and music on/off
 * preferences. Each Play method hands a configured Sound to the SoundHelper, some with a pitch,
 * while the music methods drive the MusicGenerator on the same GameObject and are gated by the
 * music flag. A static started flag keeps PlayMusic from starting the generator twice until
 * StopMusic clears it. The toggles flip a flag, apply it, and write it into
 * UserDataManager.UserPreferences in memory; persisting it is up to the caller.
 */
using System.Linq;
using DG.DeAudio;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by all instances and outlives any one of them.
    /// </summary>
    private static bool _hasMusicStarted = false;

    /// <summary>
    /// Counts tutorial toasts to alternate their pitch; it is never reset here.
    /// </summary>
    private int _tutorialStepIndex;
    private SoundHelper _soundHelper;
    private MusicGenerator _musicGenerator;
    private bool _isSoundOn = true;
    private bool _isMusicOn = true;

    public void Init()
    {
        _soundHelper = GetComponent<SoundHelper>();
        _musicGenerator = GetComponent<MusicGenerator>();

        // The group volumes are read from config once here; ToggleMusicOnOff later sets the music
        // group to 0 or back to this configured volume.
        DeAudioManager.Init(new DeAudioGroup[]
                            {
                                new DeAudioGroup(DeAudioGroupId.Music, ScriptableObjectsManager.Audio.MusicVolume, 6, 4, true),
                                new DeAudioGroup(DeAudioGroupId.FX, ScriptableObjectsManager.Audio.SoundsVolume, 4, 2, true)
                            });
        // Must come after the component lookups because it calls _soundHelper, and after
        // UserDataManager.Load has filled UserPreferences, which it reads.
        LoadPreferences();
    }

    public void Exit()
    {
    }

    public void PlaySelectFirstShapeSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.TapFirst);
    }

    public void PlaySelectSecondShapeSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.TapSecond);
    }

    public void PlayCancelFirstSelectedShapeSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.TapCancel);
    }

    public void PlayTrueUnicSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.TrueUnic);

    }

    public void PlayFlipSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Flip);
    }

    public void PlaySpoilSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Spoil);
    }

    public void PlaySkipSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Skip);
    }

    public void PlayShowUnicSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.ShowUnic);
    }

    public void PlayTemporaryFlipAppearSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.TemporaryFlipAppear);
    }

    public void PlayFalseUnicSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.FalseUnic);
    }

    public void PlayShapeApparitionSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.ShapeApparition);
    }

    public void PlayCrushSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Crush);
    }

    public void PlayUnicRushPadSound(int index)
    {
        // Pitch falls as the index grows: pitch = start - index * increment, so with start 1.0,
        // increment 0.05 and index 3 the pad plays at 0.85.
        float pitch = ScriptableObjectsManager.Audio.UnicRushPadStartPitch - index * ScriptableObjectsManager.Audio.UnicRushPadPitchIncrement;
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.UnicRushPad, pitch);
    }

    public void FadeOutUnicRushPadSound(float duration = 0.5f)
    {
        // Fades the same clip that PlayUnicRushPadSound plays.
        _soundHelper.FadeOut(ScriptableObjectsManager.Audio.UnicRushPad, duration);
    }

    public void PlayTimeFreezeSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.TimeFreeze);
    }

    public void PlayHintSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Hint);
    }

    public void PlayUnicBombSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.UnicBomb);
    }

    public void PlayFlipBunchSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.FlipBunch);
    }

    public void PlayGainSound(float pitch = 1)
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Gain, pitch);
    }

    public void PlayCoinGain(float pitch = 1)
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.CoinGain, pitch);
    }

    public void PlayLevelUpSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.LevelUp);
    }

    public void PlayGiftSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Gift);
    }

    public void PlayOpenChestSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.OpenChest);
    }

    public void PlayCollectionShardCollectedSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.CollectionShardCollected);
    }

    public void PlayCollectionShardNotCollectedSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.CollectionShardNotCollected);
    }

    public void PlayButtonSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Button);
    }

    public void PlayPlaySound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Play);
    }

    public void PlayErrorSound()
    {
        // The null check lets this be called before Init has looked up the helper.
        if (_soundHelper != null)
        {
            _soundHelper.PlaySound(ScriptableObjectsManager.Audio.Error);
        }
    }

    public void PlayNoAvailableFlipSound()
    {
        // Reuses the error sound.
        PlayErrorSound();
    }

    public void PlayPopupAppearSound()
    {
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.PopupAppear);
    }

    public void PlayToastAppearSound()
    {
        if (_soundHelper != null)
        {
            _soundHelper.PlaySound(ScriptableObjectsManager.Audio.ToastAppear);
        }
    }

    public void PlayTutorialToastAppearSound()
    {
        // The post-increment makes the first toast 1.3, the second 1.5, the third 1.3 again, and
        // so on.
        float pitch = (_tutorialStepIndex++ % 2 == 0) ? 1.3f : 1.5f;
        _soundHelper.PlaySound(ScriptableObjectsManager.Audio.ToastAppear, pitch);
    }

    public bool IsSoundOn
    {
        get { return _isSoundOn; }
    }

    public bool IsMusicOn
    {
        get { return _isMusicOn; }
    }

    public void GenerateMusic()
    {
        // The theme is always Western here.
        _musicGenerator.GenerateMusic(MusicThemeEnum.Western);
    }

    public void PlayMusic()
    {
        // Only the first call starts playback; later calls do nothing until StopMusic clears the
        // static flag.
        if (_isMusicOn && !_hasMusicStarted)
        {
            _musicGenerator.Play();
            _hasMusicStarted = true;
        }
    }

    public void PlayMusicTheme()
    {
        if (_isMusicOn)
        {
            _musicGenerator.PlayTheme();
        }
    }

    public void PlayMenuTheme()
    {
        if (_isMusicOn)
        {
            _musicGenerator.PlayMenuTheme();
        }
    }

    public void StopMusic()
    {
        // Clears the flag even when music is off, so a later PlayMusic can start again.
        _hasMusicStarted = false;
        _musicGenerator.Stop();
    }

    public void PauseMusic()
    {
        if (_isMusicOn)
        {
            _musicGenerator.Pause();
        }
    }

    public void ResumeMusic()
    {
        // Resumes only when music was started and not stopped since.
        if (_isMusicOn && _hasMusicStarted)
        {
            _musicGenerator.Resume();
        }
    }

    /// <summary>
    /// Turning music off stops it and zeroes the group volume. Turning it on only restores the
    /// volume; playback restarts only when PlayMusic is called again.
    /// </summary>
    public void ToggleMusicOnOff()
    {
        _isMusicOn = !_isMusicOn;
        if (!_isMusicOn)
        {
            StopMusic();
        }

        DeAudioManager.SetVolume(DeAudioGroupId.Music, _isMusicOn ? ScriptableObjectsManager.Audio.MusicVolume : 0f);
        UserDataManager.UserPreferences.IsMusicOn = _isMusicOn;
    }

    public void ToggleSoundOnOff()
    {
        _isSoundOn = !_isSoundOn;
        _soundHelper.SetSoundOn(_isSoundOn);
        UserDataManager.UserPreferences.IsSoundOn = _isSoundOn;
    }

    /// <summary>
    /// Only the sound flag is pushed to SoundHelper; the music flag acts through the _isMusicOn
    /// checks in the music methods.
    /// </summary>
    private void LoadPreferences()
    {
        _isSoundOn = UserDataManager.UserPreferences.IsSoundOn;
        _isMusicOn = UserDataManager.UserPreferences.IsMusicOn;
        _soundHelper.SetSoundOn(_isSoundOn);
    }
}
