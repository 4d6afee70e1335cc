// Stand-in for CUDAfy.NET (Cudafy.Maths): batched 1-D complex FFT plans (done by MathNet.Numerics,
// unscaled both ways as CUFFT) and BLAS SCAL, on the simulated CPU device's arrays.
using System;
using System.Threading.Tasks;
using Cudafy.Host;
using Cudafy.Types;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace Cudafy.Maths.FFT
{
    public enum eFFTType
    {
        Complex2Complex
    }

    public enum eDataType
    {
        Single
    }

    public class GPGPUFFT
    {
        private readonly GPGPU _gpu;

        private GPGPUFFT(GPGPU gpu)
        {
            _gpu = gpu;
        }

        public static GPGPUFFT Create(GPGPU gpu) => new GPGPUFFT(gpu);

        public FFTPlan1D Plan1D(eFFTType fftType, eDataType dataType, int nx, int batchSize = 1)
        {
            return Plan1D(fftType, dataType, nx, batchSize, 1, nx, 1, nx);
        }

        /// <summary>Element j of batch b is read at b*idist + j*istride and written at b*odist + j*ostride.</summary>
        public FFTPlan1D Plan1D(eFFTType fftType, eDataType dataType, int nx, int batchSize, int istride, int idist, int ostride, int odist)
        {
            // fftType and dataType are ignored, so every plan is complex-to-complex single
            // precision. Execute casts both arrays to ComplexF[] whatever T and U are.
            return new FFTPlan1D(_gpu, nx, batchSize, istride, idist, ostride, odist);
        }

        /// <summary>Plans hold no resources here.</summary>
        public void RemoveAll()
        {
        }
    }

    public class FFTPlan1D
    {
        private readonly GPGPU _gpu;
        private readonly int _nx, _batch, _istride, _idist, _ostride, _odist;

        internal FFTPlan1D(GPGPU gpu, int nx, int batch, int istride, int idist, int ostride, int odist)
        {
            _gpu = gpu;
            _nx = nx;
            _batch = batch;
            _istride = istride;
            _idist = idist;
            _ostride = ostride;
            _odist = odist;
        }

        public void Execute<T, U>(T[] input, U[] output, bool inverse = false)
        {
            var src = (ComplexF[])(object)_gpu.Device(input);
            var dst = (ComplexF[])(object)_gpu.Device(output);
            Parallel.For(0, _batch, b =>
            {
                var data = new Complex32[_nx];
                for (int j = 0; j < _nx; j++)
                {
                    ComplexF c = src[b * _idist + j * _istride];
                    data[j] = new Complex32(c.x, c.y);
                }
                if (inverse)
                    Fourier.Inverse(data, FourierOptions.NoScaling);
                else
                    Fourier.Forward(data, FourierOptions.NoScaling);
                for (int j = 0; j < _nx; j++)
                    dst[b * _odist + j * _ostride] = new ComplexF(data[j].Real, data[j].Imaginary);
            });
        }
    }
}

namespace Cudafy.Maths.BLAS
{
    public class GPGPUBLAS : IDisposable
    {
        private readonly GPGPU _gpu;

        private GPGPUBLAS(GPGPU gpu)
        {
            _gpu = gpu;
        }

        public static GPGPUBLAS Create(GPGPU gpu) => new GPGPUBLAS(gpu);

        /// <summary>x = alpha * x for n elements from rowx, every incx; n = 0 takes the rest of x.</summary>
        public void SCAL(float alpha, ComplexF[] vectorx, int n = 0, int rowx = 0, int incx = 1)
        {
            _gpu.Device(vectorx);
            if (n == 0)
                n = (vectorx.Length - rowx + incx - 1) / incx;
            for (int i = 0; i < n; i++)
            {
                int k = rowx + i * incx;
                vectorx[k] = new ComplexF(vectorx[k].x * alpha, vectorx[k].y * alpha);
            }
        }

        /// <summary>
        /// Dispose does nothing here, while CUDAfy's BLAS object releases its cuBLAS handle.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
