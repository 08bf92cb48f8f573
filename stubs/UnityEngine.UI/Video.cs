// Stand-in for UnityEngine.Video's VideoPlayer: nothing is decoded; it remembers whether it plays.
namespace UnityEngine.Video {
    public class VideoPlayer : Behaviour {
        public string url;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
