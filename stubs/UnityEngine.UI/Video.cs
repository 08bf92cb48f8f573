// Stand-in for UnityEngine.Video: only the namespace is used (a `using` in src/StaminaConfig.cs).
namespace UnityEngine.Video {
    public class VideoPlayer : Behaviour { }
}
