using Cudafy;

namespace BrinoNix.Cudafy.ValueObjects
{
    /// <summary>
    /// Struct representing a float value set for R, G and B (0..255).
    /// </summary>
    [Cudafy]
    public struct RGBFloat
    {
        /// <summary>
        /// The LUT builder stores values already clamped to 0..255 here.
        /// </summary>
        public float R;
        public float G;
        public float B;
    }
}
