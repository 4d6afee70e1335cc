using System;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;
using Cudafy.Types;

namespace Hybrid.DSP
{
    public class GPUWrapper
    {
        public const int Width = 512;
        public const int Height = 512;

        private const int BLOCK_DIM = 16;

        private GPGPU _gpu;
        private GPUData _gdata;
        private GPUMaths _maths;

        private bool _isSet;
        public bool IsSet
        {
            get { return _isSet; }
            protected set { _isSet = value; }
        }

        /// <summary>
        /// The compiled GPU module is cached on disk under the class name and rebuilt from the
        /// kernel types only when that cache is missing or fails its checksum check. The device is
        /// then opened and the module loaded before the data and maths helpers are built on it.
        /// </summary>
        public GPUWrapper(int deviceId)
        {
            CudafyModule km = CudafyModule.TryDeserialize(GetType().Name);
            if (km == null || !km.TryVerifyChecksums())
            {
                km = CudafyTranslator.Cudafy(typeof(TwiddleSettings), typeof(GPUWrapper), typeof(TwiddleGeneration));
                km.Serialize(GetType().Name);
            }

            _gpu = CudafyHost.GetDevice(eGPUType.Cuda, deviceId);
            _gpu.LoadModule(km, true);

            _gdata = new GPUData(_gpu);
            _maths = new GPUMaths(_gpu);
        }

        /// <summary>
        /// Order matters. The buffers are sized first, then the bytes are copied and widened to
        /// complex values, and the twiddles are built. Only after all of that does IsSet let
        /// Process and DownloadImage run.
        /// </summary>
        public void UploadImage(byte[] image, float angle)
        {
            _gdata.Set(Width, Height);
            _maths.Set(Width, Height);

            _gpu.CopyToDevice(image, _gdata.SourceImage);
            // Launch(Width, Height) starts 512 blocks of 512 threads, so each of the 512*512
            // pixels gets exactly one thread.
            _gpu.Launch(Width, Height).ConvertByteToComplex(_gdata.SourceImage, _gdata.SourceImageCplx, Width, Height);
            UpdateTwiddles(angle);

            IsSet = true;
        }

        /// <summary>
        /// Three twiddle tables are produced for the current angle. Table 1 is the transpose of a
        /// table that is first written into ComplexFBuffers[0], so that buffer is overwritten here.
        /// A 32x32 grid of 16x16 blocks covers all 512x512 elements.
        /// </summary>
        public void UpdateTwiddles(float angle)
        {
            TwiddleSettings tSettings = new TwiddleSettings { angle = angle, height = Height, width = Width };
            _gpu.Launch(Width, Height).GenerateTwiddlesOnDevice(tSettings, _gdata.TwiddleBuffers[0], _gdata.ComplexFBuffers[0], _gdata.TwiddleBuffers[2]);
            _gpu.Launch(new dim3(32, 32), new dim3(BLOCK_DIM, BLOCK_DIM)).Transpose(_gdata.ComplexFBuffers[0], _gdata.TwiddleBuffers[1], Width, Height);
        }

        public void EnableMultithreading()
        {
            _gpu.EnableMultithreading();
        }

        public void DisableMultithreading()
        {
            _gpu.DisableMultithreading();
        }

        public void SetCurrentContext()
        {
            _gpu.SetCurrentContext();
        }

        /// <summary>
        /// Each pass runs a forward transform, a pointwise multiply by one twiddle table and an
        /// inverse transform. The inverse output is scaled by 1/Width, which is 1/512 =
        /// 0.001953125. OnePass runs only pass one, Full runs all three, and any other type stops
        /// after two. Pass two uses the transposed plans with table 1. The result is copied back
        /// into SourceImageCplx, so a later Process call works on it again.
        /// </summary>
        public void Process(eProcessType type = eProcessType.Full)
        {
            CheckIsSet();

            // This factor is computed once and reused for every pass.
            float invDivide = 1.0f / Width;

            // Perform fwd
            _maths.fwdPlan.Execute(_gdata.SourceImageCplx, _gdata.ComplexFBuffers[0], false);

            // Do the rotation
            _gpu.Launch(Width, Height).Multiply(_gdata.ComplexFBuffers[0], _gdata.TwiddleBuffers[0], _gdata.ComplexFBuffers[1], Width, Height);

            // Perform inv
            _maths.invPlan.Execute(_gdata.ComplexFBuffers[1], _gdata.ComplexFBuffers[2], true);
            _maths.blas.SCAL(invDivide, _gdata.ComplexFBuffers[2]);

            if (type != eProcessType.OnePass)
            {
                // Perform fwd
                _maths.fwdPlanT.Execute(_gdata.ComplexFBuffers[2], _gdata.ComplexFBuffers[0], false);

                // Do the rotation
                _gpu.Launch(Width, Height).Multiply(_gdata.ComplexFBuffers[0], _gdata.TwiddleBuffers[1], _gdata.ComplexFBuffers[1], Width, Height);

                // Perform inv
                _maths.invPlanT.Execute(_gdata.ComplexFBuffers[1], _gdata.ComplexFBuffers[2], true);
                _maths.blas.SCAL(invDivide, _gdata.ComplexFBuffers[2]);
            }

            if (type == eProcessType.Full)
            {
                // Perform fwd
                _maths.fwdPlan.Execute(_gdata.ComplexFBuffers[2], _gdata.ComplexFBuffers[0], false);

                // Do the rotation
                _gpu.Launch(Width, Height).Multiply(_gdata.ComplexFBuffers[0], _gdata.TwiddleBuffers[2], _gdata.ComplexFBuffers[1], Width, Height);

                // Perform inv
                _maths.invPlan.Execute(_gdata.ComplexFBuffers[1], _gdata.ComplexFBuffers[2], true);
                _maths.blas.SCAL(invDivide, _gdata.ComplexFBuffers[2]);
            }

            // Writing the result back into the source buffer means DownloadImage reads the
            // processed image.
            _gpu.CopyOnDevice(_gdata.ComplexFBuffers[2], _gdata.SourceImageCplx);
        }

        [Cudafy]
        public static void ConvertByteToComplex(GThread thread, byte[] input, ComplexF[] output, int w, int h)
        {
            // The thread index is x and the block index is y. The flat index x*h + y therefore
            // visits 0 to 262143 once each when both sizes are 512.
            int x = thread.threadIdx.x;
            int y = thread.blockIdx.x;
            output[x * h + y] = new ComplexF(input[x * h + y], 0f);
        }

        [Cudafy]
        public static void ConvertComplexToByte(GThread thread, ComplexF[] input, byte[] output, int w, int h)
        {
            // The indexing matches ConvertByteToComplex, so each pixel is written back to the
            // position it was read from.
            int x = thread.threadIdx.x;
            int y = thread.blockIdx.x;
            // The real part is rounded and clamped to a byte; the imaginary part is dropped.
            output[x * h + y] = (byte)GMath.Round(GMath.Min(GMath.Max(input[x * h + y].x, 0f), 255f));
        }

        [Cudafy]
        public static void Multiply(GThread thread, ComplexF[] a, ComplexF[] b, ComplexF[] c, int width, int height )
        {
            // The element-wise complex product uses the same one-thread-per-element layout as the
            // conversion kernels.
            int x = thread.threadIdx.x;
            int y = thread.blockIdx.x;
            c[x * height + y] = ComplexF.Multiply(a[x * height + y], b[x * height + y]);
        }

        [Cudafy]
        public static void Transpose(GThread thread, ComplexF[] idata, ComplexF[] odata, int width, int height)
        {
            // The tile has one extra column, a common shared-memory padding that keeps a column
            // read from hitting the same bank 16 times.
            ComplexF[,] block = thread.AllocateShared<ComplexF>("block", BLOCK_DIM, BLOCK_DIM + 1);

            int xIndex = thread.blockIdx.x * BLOCK_DIM + thread.threadIdx.x;
            int yIndex = thread.blockIdx.y * BLOCK_DIM + thread.threadIdx.y;

            // Reads are coalesced along rows of the input. The bounds checks skip threads that
            // fall past the matrix edge.
            if ((xIndex < width) && (yIndex < height))
            {
                int index_in = yIndex * width + xIndex;
                block[thread.threadIdx.y, thread.threadIdx.x] = idata[index_in];
            }
            // The barrier makes sure the whole tile is loaded before any thread reads another
            // thread's element.
            thread.SyncThreads();

            // The block coordinates are swapped so the tile is written to its mirrored position.
            // Writes still run along output rows.
            xIndex = thread.blockIdx.y * BLOCK_DIM + thread.threadIdx.x;
            yIndex = thread.blockIdx.x * BLOCK_DIM + thread.threadIdx.y;

            if ((xIndex < height) && (yIndex < width))
            {
                int index_out = yIndex * height + xIndex;
                odata[index_out] = block[thread.threadIdx.x, thread.threadIdx.y];
            }
        }

        /// <summary>
        /// Only the data and maths helpers are released here.
        /// </summary>
        public void Dispose()
        {
            _gdata.Dispose();
            _maths.Dispose();
        }

        protected void CheckIsSet()
        {
            if (!IsSet)
                throw new InvalidOperationException("No image uploaded.");
        }

        /// <summary>
        /// The complex image is converted to bytes on the device, then copied into the caller's
        /// buffer. That buffer must hold Width*Height bytes.
        /// </summary>
        public void DownloadImage(byte[] buffer)
        {
            CheckIsSet();
            _gpu.Launch(Width, Height).ConvertComplexToByte(_gdata.SourceImageCplx, _gdata.ResultImage, Width, Height);
            _gpu.CopyFromDevice(_gdata.ResultImage, buffer);
        }
    }
}
