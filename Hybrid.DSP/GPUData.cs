/*
 * Holds the GPU memory used to process one width-by-height image on a shared GPGPU. Set must run
 * before any buffer property is read, and again whenever the size changes; Dispose releases the
 * memory.
 */
using Cudafy.Host;
using Cudafy.Types;

namespace Hybrid.DSP
{
    public class GPUData
    {
        private readonly GPGPU _gpu;

        public GPUData(GPGPU gpu)
        {
            _gpu = gpu;
        }

        /// <summary>
        /// Every buffer gets width * height elements, one per pixel; a 512 x 256 image gives 131072
        /// ComplexF per complex buffer. FreeAll releases every allocation made through the shared
        /// GPGPU, not only this object's.
        /// </summary>
        public void Set(int width, int height)
        {
            // Clear everything the GPU has allocated
            _gpu.FreeAll();
            ComplexFBuffers = new ComplexF[3][];
            for (int i = 0; i < ComplexFBuffers.Length; i++)
                ComplexFBuffers[i] = _gpu.Allocate<ComplexF>(width * height);
            TwiddleBuffers = new ComplexF[3][];
            for (int i = 0; i < TwiddleBuffers.Length; i++)
                TwiddleBuffers[i] = _gpu.Allocate<ComplexF>(width * height);
            SourceImage = _gpu.Allocate<byte>(width * height);
            ResultImage = _gpu.Allocate<byte>(width * height);
            SourceImageCplx = _gpu.Allocate<ComplexF>(width * height);
            ResultImageCplx = _gpu.Allocate<ComplexF>(width * height);
        }

        public void Dispose()
        {
            _gpu.FreeAll();
        }

        /// <summary>
        /// These arrays are device-memory handles from Allocate, used in GPU copies and kernels.
        /// </summary>
        public byte[] SourceImage { get; private set; }
        public byte[] ResultImage { get; private set; }
        public ComplexF[] SourceImageCplx { get; private set; }
        public ComplexF[] ResultImageCplx { get; private set; }
        public ComplexF[][] ComplexFBuffers { get; private set; }
        public ComplexF[][] TwiddleBuffers { get; private set; }
    }
}
