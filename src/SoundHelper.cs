/*
 * Plays configured Sound entries through DeAudioManager from coroutines on this MonoBehaviour,
 * applying a start delay, pitch variation and a per-sound lock that blocks replays for a while.
 * The lock is a flag on the Sound object itself, set after playing and cleared by a second
 * coroutine, so every caller sharing that Sound sees it. The other methods pass stop, pause,
 * volume and fade requests to DeAudioManager by clip or group.
 */
using DG.DeAudio;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

public class SoundHelper : MonoBehaviour
{
    /// <summary>
    /// When false, PlaySound does nothing; sounds already playing are not stopped.
    /// </summary>
    private bool _isSoundOn = true;

    public void SetSoundOn(bool isSoundOn)
    {
        _isSoundOn = isSoundOn;
    }

    public void PlaySound(Sound sound, float? fixedPitch = null, bool skipIfLocked = true)
    {
        if (_isSoundOn)
        {
            // Runs as a coroutine so the Delay wait does not block the caller.
            StartCoroutine(PlaySoundCoroutine(sound, fixedPitch, skipIfLocked));
        }
    }

    private IEnumerator PlaySoundCoroutine(Sound sound, float? fixedPitch = null, bool skipIfLocked = true)
    {
        if (sound == null || sound.Clip == null)
        {
            DebugHelper.LogWarning("sound is null");
            yield break;
        }

        // With skipIfLocked false the lock is ignored, and the sound plays and locks again.
        if (sound.IsLocked && skipIfLocked)
        {
            DebugHelper.Log("Skipping " + sound.Clip.clip.name + " because it is locked");
            yield return null;
            yield break;
        }

        // The lock check happens before this wait and the lock is set only after it, so two calls
        // made during the delay both get through.
        if (sound.Delay > 0f)
        {
            yield return new WaitForSeconds(sound.Delay);
        }

        float soundPitch;
        if (fixedPitch.HasValue)
        {
            soundPitch = fixedPitch.Value;
        }
        else
        {
            soundPitch = sound.Clip.pitch;
            if (sound.PitchVariation > 0f)
            {
                // Example: a clip pitch of 1 with PitchVariation 0.2 gives a random pitch between
                // 0.9 and 1.1.
                soundPitch += UnityEngine.Random.Range(-sound.PitchVariation / 2f, sound.PitchVariation / 2f);
            }
        }

        DeAudioManager.Play(sound.Clip.groupId, sound.Clip.clip, sound.Clip.volume, soundPitch, sound.Clip.loop);

        // check if we have to lock sound when playing
        float lockDuration = sound.SingleInstance ? sound.Clip.clip.length : sound.LockDuration;
        if (lockDuration > 0f)
        {
            StartCoroutine(UnlockSoundAfterDuration(sound, lockDuration));
            sound.IsLocked = true;
        }

        yield return null;
    }

    /// <summary>
    /// Must be started as a coroutine by the caller; each play passes a fixed pitch and
    /// skipIfLocked false, bypassing the lock and random variation, so pitch 1 with increment 0.1
    /// over three plays gives 1.0, 1.1 and 1.2.
    /// </summary>
    public IEnumerator DoPlaySoundMultipleTimes(Sound sound, int nbTimes, float durationBetweenSounds, float pitchIncrement = 0f)
    {
        for (int i = 0; i < nbTimes; ++i)
        {
            PlaySound(sound, sound.Clip.pitch + (i * pitchIncrement), false);
            yield return new WaitForSeconds(durationBetweenSounds);
        }

        yield break;
    }

    public void StopSound(Sound sound)
    {
        DeAudioManager.Stop(sound.Clip.clip);
    }

    public void PauseMusic()
    {
        DeAudioManager.Pause(DeAudioGroupId.Music1);
    }

    public void ResumeMusic()
    {
        DeAudioManager.Resume(DeAudioGroupId.Music1, -1f);
    }

    public void StopAll()
    {
        DeAudioManager.Stop();
    }

    public void Stop(DeAudioGroupId groupId)
    {
        DeAudioManager.Stop(groupId);
    }

    public void SetVolume(DeAudioGroupId groupId, float volume)
    {
        DeAudioManager.SetVolume(groupId, volume);
    }

    public void FadeIn(DeAudioGroupId groupId, float endVolume, float duration)
    {
        // Setting the volume to zero first makes the fade always rise from silence to endVolume.
        DeAudioManager.SetVolume(groupId, 0f);
        DeAudioManager.FadeTo(groupId, endVolume, duration);
    }

    public void FadeOut(DeAudioGroupId groupId, float duration, FadeBehaviour onCompleteBehaviour = FadeBehaviour.PauseAndRestoreVolume)
    {
        DeAudioManager.FadeOut(groupId, duration, true, onCompleteBehaviour);
    }

    public void FadeOut(Sound sound, float duration, FadeBehaviour onCompleteBehaviour = FadeBehaviour.Stop)
    {
        DeAudioManager.FadeOut(sound.Clip.clip, duration, true, onCompleteBehaviour);
    }

    private IEnumerator UnlockSoundAfterDuration(Sound sound, float duration)
    {
        // A null sound only logs a warning and nothing is unlocked.
        if (sound != null)
        {
            yield return new WaitForSeconds(duration);
            sound.IsLocked = false;
        }
        else
        {
            DebugHelper.LogWarning("UnlockSoundAfterDuration : sound is null");
        }
        yield break;
    }
}
