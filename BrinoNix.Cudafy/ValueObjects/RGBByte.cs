using Cudafy;

namespace BrinoNix.Cudafy.ValueObjects
{
    /// <summary>
    /// Struct representing a RGB pixel with Red, Green and Blue values of Bytes (0-255).
    /// </summary>
    [Cudafy]
    public struct RGBByte
    {
        /// <summary>
        /// Field order R, G, B gives a 3-byte pixel, matching widthStep / 3 in the kernel.
        /// </summary>
        public byte R;
        public byte G;
        public byte B;
    }
}
