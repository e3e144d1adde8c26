// Stand-in for AForge.Video.DirectShow (camera library, which can't be had here), with only the members
// the code calls. There is no camera here: FilterInfoCollection finds no device, and a VideoCaptureDevice
// has no capabilities and captures nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AForge.Video;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        /// <summary>视频输入设备类别（DirectShow CLSID_VideoInputDeviceCategory）</summary>
        public static readonly Guid VideoInputDevice = new Guid(0x860BB310, 0x5D01, 0x11D0, 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86);
    }

    public class FilterInfo
    {
        public string Name { get; private set; }

        public string MonikerString { get; private set; }
    }

    /// <summary>
    /// 设备列表：此处没有摄像头，列表总为空（Count 为 0）
    /// </summary>
    public class FilterInfoCollection : ReadOnlyCollection<FilterInfo>
    {
        public FilterInfoCollection(Guid category) : base(new List<FilterInfo>())
        {
        }
    }

    public class VideoCapabilities
    {
        private VideoCapabilities()
        {
        }
    }

    public class VideoCaptureDevice : IVideoSource
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
        }

        /// <summary>设备支持的分辨率：没有设备，总为空</summary>
        public VideoCapabilities[] VideoCapabilities { get; } = new VideoCapabilities[0];

        public VideoCapabilities VideoResolution { get; set; }
    }
}
