// Stand-in for OpenCvSharp's 2.x API (not served): CvSize, a width and a height in pixels.
namespace OpenCvSharp
{
    public struct CvSize
    {
        public int Width;
        public int Height;

        public CvSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public static bool operator ==(CvSize a, CvSize b) => a.Width == b.Width && a.Height == b.Height;

        public static bool operator !=(CvSize a, CvSize b) => !(a == b);

        public override bool Equals(object obj) => obj is CvSize s && s == this;

        public override int GetHashCode() => Width ^ (Height << 16);
    }
}
