// Stand-in for DeAudio (DG.DeAudio): silent audio manager that keeps group volumes and the list of playing sources.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DG.DeAudio
{
    public enum DeAudioGroupId { Music, FX, Music1 }

    public enum FadeBehaviour { Stop, Pause, PauseAndRestoreVolume }

    [System.Serializable]
    public class DeAudioClipData
    {
        public DeAudioGroupId groupId;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        public DeAudioClipData(DeAudioGroupId groupId) { this.groupId = groupId; }
    }

    public class DeAudioGroup
    {
        public DeAudioGroupId id;
        public float volume;
        public int maxSources;
        public bool isPaused;

        /// <summary>
        /// preallocate and recycle are ignored, and maxSources is only stored: Play adds a source
        /// however many the group already holds, and no AudioSource is ever created.
        /// </summary>
        public DeAudioGroup(DeAudioGroupId id, float volume = 1f, int maxSources = -1, int preallocate = 0, bool recycle = true)
        {
            this.id = id;
            this.volume = volume;
            this.maxSources = maxSources;
        }
    }

    public class DeAudioSource
    {
        public DeAudioGroupId groupId;
        public AudioClip clip;
        public float volume;
        public float pitch;
        public bool loop;
        public float startTime;
        public bool isPaused;
        /// <summary>
        /// With no AudioSource behind it, playing is judged by time: a looping, paused or clip-less
        /// source always counts as playing; otherwise, for example, a 2 s clip at pitch 2 ends 1 s
        /// after startTime (pitch is floored at 0.01).
        /// </summary>
        public bool isPlaying { get { return loop || isPaused || clip == null || Time.time - startTime < clip.length / Mathf.Max(pitch, 0.01f); } }
    }

    public static class DeAudioManager
    {
        public static Dictionary<DeAudioGroupId, DeAudioGroup> groups = new Dictionary<DeAudioGroupId, DeAudioGroup>();
        public static List<DeAudioSource> sources = new List<DeAudioSource>();

        public static void Init(DeAudioGroup[] audioGroups)
        {
            groups.Clear();
            sources.Clear();
            foreach (DeAudioGroup g in audioGroups) groups[g.id] = g;
        }

        static DeAudioGroup Group(DeAudioGroupId id)
        {
            if (!groups.TryGetValue(id, out DeAudioGroup g)) groups[id] = g = new DeAudioGroup(id);
            return g;
        }

        public static DeAudioSource Play(DeAudioGroupId groupId, AudioClip clip, float volume = 1f, float pitch = 1f, bool loop = false)
        {
            sources.RemoveAll(s => !s.isPlaying);
            DeAudioSource source = new DeAudioSource { groupId = groupId, clip = clip, volume = volume, pitch = pitch, loop = loop, startTime = Time.time };
            sources.Add(source);
            return source;
        }

        public static void Stop() { sources.Clear(); }

        public static void Stop(DeAudioGroupId groupId) { sources.RemoveAll(s => s.groupId == groupId); }

        public static void Stop(AudioClip clip) { sources.RemoveAll(s => s.clip == clip); }

        public static void Pause(DeAudioGroupId groupId)
        {
            Group(groupId).isPaused = true;
            foreach (DeAudioSource s in sources) if (s.groupId == groupId) s.isPaused = true;
        }

        public static void Resume(DeAudioGroupId groupId, float volume = -1f)
        {
            DeAudioGroup g = Group(groupId);
            g.isPaused = false;
            if (volume >= 0f) g.volume = volume;
            foreach (DeAudioSource s in sources) if (s.groupId == groupId) s.isPaused = false;
        }

        public static void SetVolume(DeAudioGroupId groupId, float volume) { Group(groupId).volume = volume; }

        public static void FadeTo(DeAudioGroupId groupId, float to, float duration)
        {
            DeAudioGroup g = Group(groupId);
            DOTween.To(() => g.volume, v => g.volume = v, to, duration);
        }

        /// <summary>
        /// ignoreTimeScale is ignored; the fade tween is created the same way whatever it is.
        /// </summary>
        public static void FadeOut(DeAudioGroupId groupId, float duration, bool ignoreTimeScale = true, FadeBehaviour onCompleteBehaviour = FadeBehaviour.Stop)
        {
            DeAudioGroup g = Group(groupId);
            float startVolume = g.volume;
            DOTween.To(() => g.volume, v => g.volume = v, 0f, duration).OnComplete(() =>
            {
                if (onCompleteBehaviour == FadeBehaviour.Stop) Stop(groupId);
                else Pause(groupId);
                if (onCompleteBehaviour == FadeBehaviour.PauseAndRestoreVolume) g.volume = startVolume;
            });
        }

        public static void FadeOut(AudioClip clip, float duration, bool ignoreTimeScale = true, FadeBehaviour onCompleteBehaviour = FadeBehaviour.Stop)
        {
            foreach (DeAudioSource s in sources.FindAll(x => x.clip == clip))
            {
                float startVolume = s.volume;
                DOTween.To(() => s.volume, v => s.volume = v, 0f, duration).OnComplete(() =>
                {
                    if (onCompleteBehaviour == FadeBehaviour.Stop) sources.Remove(s);
                    else s.isPaused = true;
                    if (onCompleteBehaviour == FadeBehaviour.PauseAndRestoreVolume) s.volume = startVolume;
                });
            }
        }
    }
}
