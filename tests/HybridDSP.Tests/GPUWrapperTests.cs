/*
 * Checks GPUWrapper's rotation of an N×N byte image about its centre (N / 2, N / 2). Each rotation
 * test draws the same off-centre pattern, runs it through a new wrapper in the order upload with
 * angle, Process, download, and compares every output byte with its source pixel. The 30° test
 * allows for interpolation ringing by checking only pixels deep inside flat areas. The last test
 * checks that Process and DownloadImage fail before any upload.
 */
using System;
using Hybrid.DSP;
using Xunit;

namespace HybridDSP.Tests
{
    public class GPUWrapperTests
    {
        private const int N = GPUWrapper.Width;

        // A 200x40 bar with a 40x40 block on its right end: no symmetry, kept off the edges.
        private static byte[] Pattern()
        {
            var image = new byte[N * N];
            for (int r = 120; r < 160; r++)
                for (int c = 150; c < 350; c++)
                    image[r * N + c] = 200;
            for (int r = 160; r < 200; r++)
                for (int c = 310; c < 350; c++)
                    image[r * N + c] = 100;
            return image;
        }

        /// <summary>
        /// A new wrapper for each call, so no state carries over from one rotation to the next.
        /// </summary>
        private static byte[] Rotate(byte[] image, float angle, eProcessType type = eProcessType.Full)
        {
            var gpu = new GPUWrapper(0);
            gpu.UploadImage(image, angle);
            gpu.Process(type);
            var result = new byte[image.Length];
            gpu.DownloadImage(result);
            gpu.Dispose();
            return result;
        }

        [Fact]
        public void AngleZeroGivesBackTheImage()
        {
            byte[] image = Pattern();
            byte[] result = Rotate(image, 0f);
            Assert.Equal(image, result);
        }

        [Fact]
        public void FullRotationBy90DegreesMovesEveryPixelAnticlockwise()
        {
            byte[] image = Pattern();
            // For the bar's corner (120, 150) the check reads result row 512 - 150 = 362, column
            // 120. The % N sends column 0 to row 0 instead of the out-of-range row N.
            byte[] result = Rotate(image, (float)(Math.PI / 2));
            // About the centre (256, 256), anticlockwise on screen: (row, col) goes to (512 - col, row).
            for (int r = 0; r < N; r++)
                for (int c = 0; c < N; c++)
                    Assert.Equal(image[r * N + c], result[(N - c) % N * N + r]);
        }

        [Fact]
        public void FullRotationBy30DegreesKeepsUniformAreasWithinTheRinging()
        {
            byte[] image = Pattern();
            double a = Math.PI / 6;
            byte[] result = Rotate(image, (float)a);
            // d is both the margin kept from the edges and the half-width of the 13×13 window that
            // must be flat around a source pixel.
            const int d = 6;
            int checkedBright = 0;
            for (int r = 0; r < N; r++)
                for (int c = 0; c < N; c++)
                {
                    // The source of (r, c): the inverse rotation about the centre.
                    double x = c - N / 2, y = r - N / 2;
                    int sc = (int)Math.Round(N / 2 + x * Math.Cos(a) - y * Math.Sin(a));
                    int sr = (int)Math.Round(N / 2 + x * Math.Sin(a) + y * Math.Cos(a));
                    // The bounds tests come before Uniform, and || stops at the first true one, so
                    // Uniform never reads outside the image.
                    if (sr < d || sc < d || sr >= N - d || sc >= N - d || !Uniform(image, sr, sc, d))
                        continue;
                    int v = image[sr * N + sc];
                    Assert.InRange(result[r * N + c], v - 12, v + 12);
                    if (v > 0)
                        checkedBright++;
                }
            // Counting nonzero sources makes sure the bar and block were checked, not only the
            // zero background, which would pass anyway.
            Assert.True(checkedBright > 5000);
        }

        private static bool Uniform(byte[] image, int r, int c, int d)
        {
            for (int i = -d; i <= d; i++)
                for (int j = -d; j <= d; j++)
                    if (image[(r + i) * N + c + j] != image[r * N + c])
                        return false;
            return true;
        }

        [Fact]
        public void OnePassOnlyShearsTheImage()
        {
            byte[] image = Pattern();
            float angle = (float)(Math.PI / 2);
            // The double modulo keeps negative shifts in 0..N-1: for r = 0, c = 0, (0 - 256) % 512
            // is -256, plus 512 gives 256, so pixel (0, 0) is expected at column 256, and row 256
            // does not move.
            byte[] onePass = Rotate(image, angle, eProcessType.OnePass);
            // The first shear moves row r by r - 256 pixels to the right.
            for (int r = 0; r < N; r++)
                for (int c = 0; c < N; c++)
                    Assert.Equal(image[r * N + c], onePass[r * N + ((c + r - N / 2) % N + N) % N]);
            Assert.NotEqual(Rotate(image, angle), onePass);
        }

        [Fact]
        public void ProcessAndDownloadBeforeUploadThrow()
        {
            var gpu = new GPUWrapper(0);
            Assert.Equal("No image uploaded.", Assert.Throws<InvalidOperationException>(() => gpu.Process()).Message);
            Assert.Equal("No image uploaded.", Assert.Throws<InvalidOperationException>(() => gpu.DownloadImage(new byte[N * N])).Message);
        }
    }
}
