using Cudafy;
using BrinoNix.Cudafy.ValueObjects;

namespace BrinoNix.Cudafy.ImageProcessors
{
    /// <summary>
    /// Implementation of cubic LUT interpolation with GPGPU (CUDA/OpenCL).
    /// This is the main <see cref="CudafyModule"/> translatable code.
    /// </summary>
    public static class CUCUBELUT3D
    {
        [Cudafy]
        public static void Launch(GThread thread, RGBFloat[,,] lut3D, int lutSize, RGBByte[] imgBytes, int imgWidth, int imgHeight, int widthStep)
        {
            // One thread per pixel: x spans columns and y spans rows, built from a 32x8 block
            // layout.
            int x = thread.blockIdx.x * thread.blockDim.x + thread.threadIdx.x;
            int y = thread.blockIdx.y * thread.blockDim.y + thread.threadIdx.y;
            // The grid is rounded up to whole blocks, so edge threads past the image bounds must
            // exit without touching memory.
            if (x >= imgWidth || y >= imgHeight)
            {
                return;
            }

            // Maps a byte channel onto LUT coordinates, e.g. with lutSize 33 the value 255 becomes
            // 32, the last node.
            float coeff = (lutSize - 1) * 1.0f / 255;
            
            // widthStep is in bytes and each RGBByte is 3 bytes, so a row holds widthStep / 3
            // pixels including any row padding.
            int idx = x + (y * (widthStep / 3));
            RGBByte pix = imgBytes[idx];

            // Clamps the upper neighbour so the channel value 255 never indexes past the last LUT
            // cell.
            float dimLimit = lutSize - 1;
            float pxFloatR = pix.R * coeff;
            // Channel values are never negative, so truncation equals floor and px1 stays at most
            // lutSize - 1.
            int px1 = (int)pxFloatR;
            int px2 = (int)GMath.Min(px1 + 1, dimLimit);
            float pxFract = pxFloatR - GMath.Floor(pxFloatR);

            float pxFloatG = pix.G * coeff;
            int py1 = (int)pxFloatG;
            int py2 = (int)GMath.Min(py1 + 1, dimLimit);
            float pyFract = pxFloatG - GMath.Floor(pxFloatG);

            float pxFloatB = pix.B * coeff;
            int pz1 = (int)pxFloatB;
            int pz2 = (int)GMath.Min(pz1 + 1, dimLimit);
            float pzFract = pxFloatB - GMath.Floor(pxFloatB);

            // The LUT is indexed [blue, green, red], so the red coordinate sits on the last axis.
            imgBytes[idx] = InterpolatePixel(pix,
                lut3D[pz1, py1, px1], lut3D[pz2, py1, px1], lut3D[pz1, py2, px1], lut3D[pz2, py2, px1], 
                lut3D[pz1, py2, px2], lut3D[pz2, py2, px2], lut3D[pz1, py1, px2], lut3D[pz2, py1, px2],
                pzFract, pyFract, pxFract);
        }

        /// <summary>
        /// (val > 255) ? val = 255 : (val &lt; 0) ? val = 0 : val
        /// </summary>
        /// <param name="val">the value to clamp into bytes range</param>
        /// <returns>Value clamped into byte range.</returns>
        [Cudafy]
        public static byte ClampToByte(float val)
        {
            // Rounds rather than truncates, so an interpolated 254.6 becomes 255 instead of 254.
            return (byte)GMath.Round(GMath.Min(GMath.Max(0, val), 255));
        }

        /// <summary>
        /// Blends the eight cube corners around the pixel for each channel and writes the clamped
        /// results into a copy of pix.
        /// </summary>
        [Cudafy]
        public static RGBByte InterpolatePixel(RGBByte pix,
                    RGBFloat q000, RGBFloat q100, RGBFloat q010, RGBFloat q110,
                    RGBFloat q011, RGBFloat q111, RGBFloat q001, RGBFloat q101,
                    float fx, float fy, float fz)
        {
            pix.R = ClampToByte(TriLerp(fx, fy, fz, q000.R, q001.R, q010.R, q011.R, q100.R, q101.R, q110.R, q111.R));
            pix.G = ClampToByte(TriLerp(fx, fy, fz, q000.G, q001.G, q010.G, q011.G, q100.G, q101.G, q110.G, q111.G));
            pix.B = ClampToByte(TriLerp(fx, fy, fz, q000.B, q001.B, q010.B, q011.B, q100.B, q101.B, q110.B, q111.B));

            return pix;
        }

        [Cudafy]
        public static float Lerp(float f, float q0, float q1)
        {
            // f of 0 gives q0 and f of 1 gives q1; values in between mix the two linearly.
            return (q0 + ((q1 - q0) * f));
        }

        /// <summary>
        /// Returns the trilinear interpolation of the 3D cube of points (x[Y,Z,T])
        /// described by points: q000, q100, q010, q110, q011, q111, q001, q101.
        /// <para>Coordinates: X, Y, Z</para>
        /// <para>Fractions:   Fx, Fy, Fz</para>
        /// </summary>
        [Cudafy]
        public static float TriLerp(float fx, float fy, float fz,
            float q000, float q001, float q010, float q011, 
            float q100, float q101, float q110, float q111)
        {
            // Interpolates along x first, then y, then z; the result is the same in any axis
            // order.
            return Lerp(fz, Lerp(fy, Lerp(fx, q000, q100), Lerp(fx, q010, q110)),
                Lerp(fy, Lerp(fx, q001, q101), Lerp(fx, q011, q111)));
        }
    }
}
