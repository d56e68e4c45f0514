/*
 * Keeps a stack of track names and plays the clip of the newest name on this object's AudioSource.
 * PushTrack and PopTrack change the stack, then hand playback to PlayTop, so the sound always
 * follows the top entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework.Audio.Components
{
    /// <summary>
    /// 音轨栈：进入音轨区域（SoundTrackVolume）时压入该区域的名称，离开时弹出，栈顶的音轨在本对象的 AudioSource 上播放。
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundTrack : MonoBehaviour
    {
        [Serializable]
        public class Track
        {
            [Tooltip("音轨名称（音轨区域游戏对象的名称）")]
            public string Name;

            [Tooltip("音轨的音频片段")]
            public AudioClip Clip;
        }

        [SerializeField, Tooltip("可以播放的音轨")]
        private Track[] _tracks = new Track[0];

        private readonly List<string> names = new List<string>();

        public void PushTrack(string trackName)
        {
            // Duplicate names are allowed. Each push of the same name needs its own pop.
            names.Add(trackName);
            PlayTop();
        }

        public void PopTrack()
        {
            if (names.Count > 0)
            {
                names.RemoveAt(names.Count - 1);
            }
            PlayTop();
        }

        /// <summary>
        /// Plays the track on top of the stack; an empty stack or an unknown name stops the sound.
        /// </summary>
        private void PlayTop()
        {
            var source = GetComponent<AudioSource>();
            // Only the first track with a matching Name is used. Each push or pop restarts the
            // clip from the beginning, even when the top name is unchanged.
            var track = names.Count > 0 ? Array.Find(_tracks, t => t.Name == names[names.Count - 1]) : null;
            if (track == null)
            {
                source.Stop();
                return;
            }
            source.clip = track.Clip;
            source.Play();
        }
    }
}
