using System.Drawing;
using Cudafy;
using Cudafy.Host;

namespace BrinoNix.Cudafy.ValueObjects
{
    /// <summary>
    /// Encapsulates image data as array of <see cref="RGBByte"/> and image size together with the width step.
    /// </summary>
    [Cudafy]
    public struct GPGPUImage
    {
        /// <summary>
        /// RGB image data on GPU as RGB Byte struct array.
        /// </summary>
        public RGBByte[] DevData;
        /// <summary>
        /// The image size width/height.
        /// </summary>
        public Size Size;
        /// <summary>
        /// Image width step in bytes.
        /// </summary>
        public int WidthStep;

        /// <summary>
        /// Runs on the host only; the GPU query cannot be translated into the kernel.
        /// </summary>
        [CudafyIgnore]
        public bool IsLoaded(GPGPU gpu)
        {
            // False after the buffer is freed, even while DevData still holds the reference.
            return gpu != null && DevData != null && gpu.IsOnGPU(DevData);
        }
    }
}
