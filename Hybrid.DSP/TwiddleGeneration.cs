using System;
using Cudafy;
using Cudafy.Types;

namespace Hybrid.DSP
{
    /// <summary>
    /// Phase factors for a rotation by three shears, x by tan(angle/2), y by -sin(angle), x by
    /// tan(angle/2), about the image centre; a positive angle turns the picture anticlockwise.
    /// Each shear shifts a row (or column) by a distance, which is a multiply of its spectrum by
    /// exp(-2 pi i k shift / n).
    /// </summary>
    public class TwiddleGeneration
    {
        /// <summary>
        /// Launched with width blocks of height threads: threadIdx.x is the row (of the second
        /// set: the column), blockIdx.x the frequency. The second set is written transposed.
        /// </summary>
        [Cudafy]
        public static void GenerateTwiddlesOnDevice(GThread thread, TwiddleSettings settings, ComplexF[] first, ComplexF[] secondTransposed, ComplexF[] third)
        {
            int r = thread.threadIdx.x;
            int k = thread.blockIdx.x;
            int w = settings.width;
            int h = settings.height;
            int i = r * w + k;

            ComplexF shearX = Twiddle(k, w, Math.Tan(settings.angle / 2.0) * (r - h / 2));
            first[i] = shearX;
            third[i] = shearX;
            secondTransposed[i] = Twiddle(k, h, -Math.Sin(settings.angle) * (r - w / 2));
        }

        /// <summary>The factor of frequency k of an n-point transform that shifts by shift.</summary>
        [Cudafy]
        public static ComplexF Twiddle(int k, int n, double shift)
        {
            int f = k < n / 2 ? k : k - n;
            double phase = -2.0 * Math.PI * f * shift / n;
            return new ComplexF((float)Math.Cos(phase), (float)Math.Sin(phase));
        }
    }
}
