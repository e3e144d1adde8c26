// Stand-in for AForge.Video (camera library, which can't be had here), with only what the code uses:
// IVideoSource, the type of VideoSourcePlayer.VideoSource. No member of it is called.
namespace AForge.Video
{
    public interface IVideoSource
    {
    }
}
