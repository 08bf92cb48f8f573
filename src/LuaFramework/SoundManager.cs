using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Plays the background music and the sound effects, on two AudioSources it adds. Clips come
    /// from Resources and are kept once loaded.
    /// </summary>
    public class SoundManager : Manager {
        private AudioSource music;
        private AudioSource effects;
        private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        void Awake() {
            music = gameObject.AddComponent<AudioSource>();
            music.loop = true;
            effects = gameObject.AddComponent<AudioSource>();
        }

        public AudioClip LoadAudioClip(string path) {
            AudioClip clip;
            if (!clips.TryGetValue(path, out clip)) {
                clip = Resources.Load<AudioClip>(path);
                clips.Add(path, clip);
            }
            return clip;
        }

        /// <summary>
        /// A sound effect; the sounds are not placed in space, so position is not used.
        /// </summary>
        public void Play(AudioClip clip, Vector3 position) {
            effects.PlayOneShot(clip);
        }

        /// <summary>
        /// Speed of everything played, music and effects.
        /// </summary>
        public void SetPitch(float pitch) {
            music.pitch = pitch;
            effects.pitch = pitch;
        }

        /// <summary>
        /// canPlay starts the music at path (looping); false stops the music.
        /// </summary>
        public void PlayBacksound(string path, bool canPlay) {
            music.Stop();
            if (canPlay) {
                music.clip = LoadAudioClip(path);
                music.Play();
            } else {
                music.clip = null;
            }
        }

        public void setBackSoundVolume(float volume) {
            music.volume = volume;
        }
    }
}
