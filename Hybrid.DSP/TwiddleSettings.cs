using Cudafy;

namespace Hybrid.DSP
{
    /// <summary>The rotation angle (radians) and the image size the twiddles are made for.</summary>
    [Cudafy]
    public struct TwiddleSettings
    {
        public float angle;
        public int width;
        public int height;
    }
}
