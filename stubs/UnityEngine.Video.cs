// Stand-in for the Unity engine's video player: nothing is decoded or shown; a clip plays for its
// length in game time.
namespace UnityEngine.Video
{
    public enum VideoRenderMode { RenderTexture }

    /// <summary>Blank placeholder clip: only its length in seconds.</summary>
    public class VideoClip : Object
    {
        public double length;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public VideoRenderMode renderMode;
        public RenderTexture targetTexture;
        private bool playing;
        private double startedAt;

        public bool isPlaying => playing && Engine.Now - startedAt < clip.length;

        public void Play()
        {
            playing = true;
            startedAt = Engine.Now;
        }

        public void Stop() => playing = false;
    }
}
