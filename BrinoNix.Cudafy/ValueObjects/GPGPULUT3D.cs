using Cudafy;
using Cudafy.Host;

namespace BrinoNix.Cudafy.ValueObjects
{
    /// <summary>
    /// Encapsulates LUT 3D of <see cref="RGBFloat"/> as array of size x size x size where size is <see cref="Size"/>.
    /// </summary>
    [Cudafy]
    public struct GPGPULUT3D
    {
        /// <summary>
        /// RGB cube (vector) of size x, y, z filled with floating numbers ranging from 0 to 255.
        /// </summary>
        public RGBFloat[,,] DevData;
        /// <summary>
        /// The edge lenght of the 3d cube vector (DevData).
        /// </summary>
        public int Size;

        /// <summary>
        /// Runs on the host only and is not translated into the kernel.
        /// </summary>
        [CudafyIgnore]
        public bool IsLoaded(GPGPU gpu)
        {
            // Checks device residency, so a LUT released by FreeAll counts as not loaded.
            return gpu != null && DevData != null && gpu.IsOnGPU(DevData);
        }
    }
}
