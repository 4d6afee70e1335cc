/*
 * Owns the BLAS handle and four batched 1D complex FFT plans sized for one image on a shared
 * GPGPU. Set replaces earlier handles and plans, so plans must be re-read after each Set.
 */
using Cudafy.Host;
using Cudafy.Maths.BLAS;
using Cudafy.Maths.FFT;
using System;

namespace Hybrid.DSP
{
    public class GPUMaths
    {
        private readonly GPGPU _gpu;

        public GPUMaths(GPGPU gpu)
        {
            _gpu = gpu;
        }

        /// <summary>
        /// The null-conditional calls let this run before the first Set, when nothing exists yet.
        /// </summary>
        public void Dispose()
        {
            blas?.Dispose();
            fft?.RemoveAll();
        }

        public void Set(int width, int height)
        {
            Dispose();
            blas = GPGPUBLAS.Create(_gpu);
            fft = GPGPUFFT.Create(_gpu);
            // Forward and inverse plans are built alike; direction is picked when a plan executes.
            fwdPlan = fft.Plan1D(eFFTType.Complex2Complex, eDataType.Single, width, height);
            invPlan = fft.Plan1D(eFFTType.Complex2Complex, eDataType.Single, width, height);
            // Stride width and batch distance 1 make each transform walk a column, not a row.
            fwdPlanT = fft.Plan1D(eFFTType.Complex2Complex, eDataType.Single, width, height, width, 1, width, 1);
            invPlanT = fft.Plan1D(eFFTType.Complex2Complex, eDataType.Single, width, height, width, 1, width, 1);
        }

        public GPGPUFFT fft { get; private set; }
        public GPGPUBLAS blas { get; private set; }
        public FFTPlan1D fwdPlan { get; private set; }
        public FFTPlan1D invPlan { get; private set; }
        public FFTPlan1D fwdPlanT { get; private set; }
        public FFTPlan1D invPlanT { get; private set; }
    }
}
