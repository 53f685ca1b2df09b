// Stand-in for Unity's UnityEngine.Video (not the real engine): VideoPlayer and VideoClip with the members
// the scripts call. No video is decoded: Play marks the player playing and gives it a blank texture of
// the clip's size.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        internal uint width = 1920;
        internal uint height = 1080;
    }

    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public Texture texture { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (texture == null && clip != null)
            {
                texture = new Texture2D((int)clip.width, (int)clip.height);
            }
        }

        public void Stop()
        {
            isPlaying = false;
            texture = null;
        }

        internal override string ShowInfo()
        {
            return "Video path=" + (clip == null ? "" : clip.name) + " playing=" + (isPlaying ? "true" : "false");
        }
    }
}
