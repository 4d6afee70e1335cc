/*
 * The LUT is uploaded before the image, the kernel runs on both, and the result is read back into
 * the same IplImage. It is then copied into a fresh 24-bit bitmap and saved as PNG. min and max
 * start as the unit cube, and only DOMAIN lines in a .cube file change them. Device-side image and
 * LUT are released after the using block, followed by Cleanup.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BrinoNix.Cudafy.Service;
using OpenCvSharp;

// Applies a 3D colour LUT to an image: a .cube file, or a size for a generated LUT that swaps red
// and blue. Pixels go to the library as bytes R,G,B, the order its RGBByte names.
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.WriteLine("usage: BrinoNix.Cudafy.Example <input image> <output.png> <lut.cube | size>");
            return 1;
        }
        var svc = new GPGPUService();
        if (!svc.IsAvailable)
        {
            Console.WriteLine("No GPGPU device available.");
            return 2;
        }
        float[] min = { 0, 0, 0 }, max = { 1, 1, 1 };
        int size;
        // A numeric third argument is the LUT size. Anything else is a .cube path: its LUT_3D_SIZE
        // line sets size, and its DOMAIN_MIN/MAX lines overwrite min and max in place.
        float[,,,] lut = int.TryParse(args[2], out size) ? SwapRedBlue(size) : ReadCube(args[2], out size, min, max);
        svc.UploadLUT3D(lut, size, min[0], min[1], min[2], max[0], max[1], max[2]);

        using (var bmp = new Bitmap(args[0]))
        using (var result = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format24bppRgb))
        using (var img = new IplImage(new CvSize(bmp.Width, bmp.Height), BitDepth.U8, 3))
        {
            // LockBits with Format24bppRgb gives the pixels in B,G,R order whatever the file's
            // format; Copy swaps them into R,G,B for the image.
            Copy(bmp, img, true);
            svc.UploadImage(img);
            svc.ExecuteCUCUBELUT3DApply();
            svc.DownloadImageTo(img);
            // Copying back swaps the bytes again, so the result bitmap gets B,G,R memory order.
            Copy(result, img, false);
            result.Save(args[1], ImageFormat.Png);
        }
        svc.UnloadImage();
        svc.UnloadLUT3D();
        svc.Cleanup();
        Console.WriteLine("LUT of size {0} applied, written to {1}", size, args[1]);
        return 0;
    }

    // lut[b, g, r, channel], values 0..1.
    static float[,,,] SwapRedBlue(int n)
    {
        // Indices run b,g,r, so the array has the .cube layout with red fastest. The entry at
        // (b,g,r) outputs red b/(n-1) and blue r/(n-1), which swaps them: for n = 2, lut[1,0,0] is
        // (1,0,0), so pure blue in gives pure red out.
        var lut = new float[n, n, n, 3];
        for (int b = 0; b < n; b++)
            for (int g = 0; g < n; g++)
                for (int r = 0; r < n; r++)
                {
                    lut[b, g, r, 0] = b / (n - 1f);
                    lut[b, g, r, 1] = g / (n - 1f);
                    lut[b, g, r, 2] = r / (n - 1f);
                }
        return lut;
    }

    // Adobe .cube text: LUT_3D_SIZE, optional DOMAIN_MIN/MAX, then size^3 lines "r g b", red fastest.
    static float[,,,] ReadCube(string path, out int n, float[] min, float[] max)
    {
        n = 0;
        float[,,,] lut = null;
        int i = 0;
        foreach (var line in File.ReadLines(path).Select(l => l.Trim()))
        {
            if (line.Length == 0 || line[0] == '#' || line.StartsWith("TITLE")) continue;
            var f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Until LUT_3D_SIZE allocates the array, lut is null, so data lines before it are
            // skipped.
            if (f[0] == "LUT_3D_SIZE") lut = new float[n = int.Parse(f[1]), n, n, 3];
            else if (f[0] == "DOMAIN_MIN" || f[0] == "DOMAIN_MAX")
                for (int c = 0; c < 3; c++) (f[0] == "DOMAIN_MIN" ? min : max)[c] = float.Parse(f[c + 1], CultureInfo.InvariantCulture);
            else if (lut != null && i < n * n * n)
            {
                // Entry i goes to [i / n², i / n % n, i % n], so the last index (red) changes
                // fastest. With n = 17, i = 300 lands at [1, 0, 11].
                for (int c = 0; c < 3; c++) lut[i / (n * n), i / n % n, i % n, c] = float.Parse(f[c], CultureInfo.InvariantCulture);
                i++;
            }
        }
        // Fewer than n³ entries is an error; lines after the n³-th are ignored by the i < n*n*n
        // test.
        if (lut == null || i != n * n * n) throw new InvalidDataException("Not a 3D .cube file with LUT_3D_SIZE and size^3 entries: " + path);
        return lut;
    }

    // Copies pixels between the bitmap (B,G,R in memory) and the image (R,G,B), row by row.
    static void Copy(Bitmap bmp, IplImage img, bool toImage)
    {
        var data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
            toImage ? ImageLockMode.ReadOnly : ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
        // The bitmap and the image each pad their rows to their own stride, so each row is
        // addressed by its own stride and only Width*3 pixel bytes are copied through this buffer.
        var row = new byte[bmp.Width * 3];
        for (int y = 0; y < bmp.Height; y++)
        {
            var src = (toImage ? data.Scan0 : img.ImageData) + y * (toImage ? data.Stride : img.WidthStep);
            var dst = (toImage ? img.ImageData : data.Scan0) + y * (toImage ? img.WidthStep : data.Stride);
            Marshal.Copy(src, row, 0, row.Length);
            for (int x = 0; x < row.Length; x += 3)
            {
                // Swapping bytes 0 and 2 of each pixel turns B,G,R into R,G,B and back, so the
                // same loop serves both directions.
                byte t = row[x];
                row[x] = row[x + 2];
                row[x + 2] = t;
            }
            Marshal.Copy(row, 0, dst, row.Length);
        }
        bmp.UnlockBits(data);
    }
}
