// Stand-in for OpenCvSharp's 2.x API (not served): BitDepth, the bits of one channel value.
namespace OpenCvSharp
{
    public enum BitDepth
    {
        U8 = 8,
        U16 = 16,
    }
}
