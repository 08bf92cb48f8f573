// Stand-in for Unity's Animation, Animator, AudioClip and AudioSource. Nothing is animated or
// heard: each remembers what it was asked to play, for tests to read.
using System.Collections.Generic;

namespace UnityEngine {
    public class Animation : Behaviour {
        // Stand-in only: the clip playing now (null when stopped) and the clips queued after it.
        public string current { get; private set; }
        public readonly List<string> queued = new List<string>();

        public bool Play(string name) {
            current = name;
            queued.Clear();
            return true;
        }

        public void PlayQueued(string name) {
            if (current == null) current = name;
            else queued.Add(name);
        }

        public void Stop() {
            current = null;
            queued.Clear();
        }
    }

    public class Animator : Behaviour {
        // Stand-in only: the last state played.
        public string current { get; private set; }

        public void Play(string stateName) { current = stateName; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        // Stand-in only: every clip this source was asked to play, in order.
        public readonly List<AudioClip> played = new List<AudioClip>();
        public bool isPlaying { get; private set; }

        public void Play() {
            played.Add(clip);
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip shot) { played.Add(shot); }
        public void Stop() { isPlaying = false; }
    }
}
