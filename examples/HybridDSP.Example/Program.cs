/*
 * Reads the image into one byte per pixel, row by row, checks it against the fixed size GPUWrapper
 * expects, rotates it on device 0 and writes the result. The wrapper is called in order: upload
 * with the angle, process, download into a buffer of the same length, dispose. Read parses binary
 * PGM by hand and reads every other format through System.Drawing with a luma conversion. Write
 * picks PGM or PNG from the output name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Hybrid.DSP;

// Rotates a 512x512 greyscale image: HybridDSP.Example <input> <angle in degrees> <output>.
// Reads binary PGM (P5) or any format System.Drawing reads; writes PGM for a .pgm name, else PNG.
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: HybridDSP.Example <input> <angle in degrees> <output>");
            return 2;
        }
        byte[] image = Read(args[0], out int width, out int height);
        if (width != GPUWrapper.Width || height != GPUWrapper.Height)
        {
            Console.Error.WriteLine($"The image is {width}x{height}; it must be {GPUWrapper.Width}x{GPUWrapper.Height}.");
            return 1;
        }
        float degrees = float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);

        var gpu = new GPUWrapper(0);
        // The angle goes to the device in radians: 90 degrees becomes about 1.5708.
        gpu.UploadImage(image, (float)(degrees * Math.PI / 180));
        gpu.Process();
        var result = new byte[image.Length];
        gpu.DownloadImage(result);
        gpu.Dispose();

        Write(args[2], result, width, height);
        Console.WriteLine($"Rotated {args[0]} by {degrees} degrees into {args[2]}");
        return 0;
    }

    private static byte[] Read(string path, out int width, out int height)
    {
        byte[] data = File.ReadAllBytes(path);
        // Only the "P5" magic is checked; other PGM forms such as P2 go to System.Drawing.
        if (data.Length > 1 && data[0] == 'P' && data[1] == '5')
        {
            int pos = 2;
            width = Number(data, ref pos);
            height = Number(data, ref pos);
            // The maximum grey value is read and discarded; pixels are taken as one byte each
            // whatever it is.
            Number(data, ref pos);
            var pixels = new byte[width * height];
            // After Number, pos is on the single whitespace byte that ends the header, so pixel
            // data starts at pos + 1.
            Array.Copy(data, pos + 1, pixels, 0, pixels.Length);
            return pixels;
        }
        using (var bitmap = new Bitmap(path))
        {
            width = bitmap.Width;
            height = bitmap.Height;
            var pixels = new byte[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    // Weights of 299, 587 and 114 thousandths for R, G and B are the ITU-R BT.601
                    // luma, with integer division: white gives 255000 / 1000 = 255.
                    pixels[y * width + x] = (byte)((c.R * 299 + c.G * 587 + c.B * 114) / 1000);
                }
            return pixels;
        }
    }

    private static int Number(byte[] data, ref int pos)
    {
        // Skips whitespace and '#' comments up to their newline, then reads decimal digits; it
        // returns 0 if no digit follows and leaves pos on the first non-digit.
        while (char.IsWhiteSpace((char)data[pos]) || data[pos] == '#')
            if (data[pos] == '#')
                while (data[pos] != '\n') pos++;
            else pos++;
        int value = 0;
        while (char.IsDigit((char)data[pos]))
            value = value * 10 + data[pos++] - '0';
        return value;
    }

    private static void Write(string path, byte[] pixels, int width, int height)
    {
        if (path.EndsWith(".pgm", StringComparison.OrdinalIgnoreCase))
        {
            using (var file = File.Create(path))
            {
                // A binary PGM header with maximum value 255, followed by the raw bytes row by
                // row.
                byte[] header = Encoding.ASCII.GetBytes($"P5\n{width} {height}\n255\n");
                file.Write(header, 0, header.Length);
                file.Write(pixels, 0, pixels.Length);
            }
            return;
        }
        using (var bitmap = new Bitmap(width, height))
        {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    byte v = pixels[y * width + x];
                    bitmap.SetPixel(x, y, Color.FromArgb(v, v, v));
                }
            bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
