// Stand-in for OpenCvSharp's 2.x API (not served): IplImage, an image in unmanaged memory with
// interleaved channels and each row padded to 4 bytes, as OpenCV lays it out.
using System;
using System.Runtime.InteropServices;

namespace OpenCvSharp
{
    public class IplImage : IDisposable
    {
        public IplImage(CvSize size, BitDepth depth, int channels)
        {
            Size = size;
            Depth = depth;
            NChannels = channels;
            WidthStep = (size.Width * channels * ((int)depth / 8) + 3) & ~3;
            ImageSize = WidthStep * size.Height;
            ImageData = Marshal.AllocHGlobal(ImageSize);
            Marshal.Copy(new byte[ImageSize], 0, ImageData, ImageSize);
        }

        ~IplImage() => Dispose();

        public CvSize Size { get; }
        public BitDepth Depth { get; }
        public int NChannels { get; }
        /// <summary>Bytes from one row's start to the next.</summary>
        public int WidthStep { get; }
        /// <summary>Bytes of all rows, padding included.</summary>
        public int ImageSize { get; }
        public IntPtr ImageData { get; private set; }
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed) return;
            Marshal.FreeHGlobal(ImageData);
            ImageData = IntPtr.Zero;
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }
    }
}
