/*
 * Inspector settings for one sound effect in the FX group: clip, replay lock time, single-instance
 * flag, pitch variation from 0 to 2, and delay.
 */
using DG.DeAudio;
using UnityEngine;

[System.Serializable]
public class Sound
{
    [ConditionalHide("SingleInstance", true, Inverse = true)]
    [Tooltip("Forbid to play again this sound if it has been started less than LockDuration seconds ago.\nIt will be ignored if SingleInstance is checked.")]
    public float LockDuration = 0.25f;
    public DeAudioClipData Clip = new DeAudioClipData(DeAudioGroupId.FX);
    public bool SingleInstance;
    [Range(0, 2)]
    public float PitchVariation = 0;
    public float Delay = 0;
    /// <summary>
    /// Runtime-only lock flag, not saved with the asset.
    /// </summary>
    [System.NonSerialized]
    public bool IsLocked = false;
}
