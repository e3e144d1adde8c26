// Stand-in for AForge.Controls.VideoSourcePlayer (camera preview WinForms control, which can't be had here),
// with only the members the code calls. With no camera it shows nothing: Start does nothing, IsRunning stays
// false, NewFrame is never raised and GetCurrentVideoFrame returns null.
using System.Drawing;
using System.Windows.Forms;
using AForge.Video;

namespace AForge.Controls
{
    public class VideoSourcePlayer : Control
    {
        public delegate void NewFrameHandler(object sender, ref Bitmap image);

        public event NewFrameHandler NewFrame;

        public IVideoSource VideoSource { get; set; }

        public bool IsRunning
        {
            get { return false; }
        }

        public void Start()
        {
        }

        public void SignalToStop()
        {
        }

        public void WaitForStop()
        {
        }

        public Bitmap GetCurrentVideoFrame()
        {
            return null;
        }
    }
}
