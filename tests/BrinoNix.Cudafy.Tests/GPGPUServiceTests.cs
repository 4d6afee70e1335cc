/*
 * Tests for a GPU service that takes an 8-bit, 3-channel image and a 3D lookup table, applies the
 * table to every pixel and hands the result back. Each test gets the service, uploads a table and
 * an image, runs the apply step, then downloads into a second image. It then compares raw bytes
 * copied out of the images' unmanaged memory. Other tests check which arguments the service
 * rejects, and that Cleanup removes the table so that applying leaves the image unchanged.
 */
using System;
using System.Runtime.InteropServices;
using BrinoNix.Cudafy.Service;
using OpenCvSharp;
using Xunit;

// One class: the service's device is static and Cleanup frees everything on it.
public class GPGPUServiceTests
{
    /// <summary>
    /// With 3 one-byte channels a row of 8 pixels is (8*3 + 3) &amp; ~3 = 24 bytes, already a
    /// multiple of 4, so these images carry no row padding.
    /// </summary>
    const int W = 8, H = 4;

    /// <summary>
    /// Fills the first w*channels bytes of each row with x*37 + y*101, plus 5 away from the origin,
    /// cut to a byte. For example, x=1, y=0 gives 42. Padding bytes stay zero because the IplImage
    /// constructor zeroes its memory.
    /// </summary>
    static IplImage MakeImage(int w, int h, BitDepth depth = BitDepth.U8, int channels = 3)
    {
        var img = new IplImage(new CvSize(w, h), depth, channels);
        var bytes = new byte[img.ImageSize];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w * channels; x++)
                bytes[y * img.WidthStep + x] = (byte)(x * 37 + y * 101 + (x + y == 0 ? 0 : 5));
        // The first byte is set to 255, so the top of the byte range is tested as well.
        bytes[0] = 255;
        Marshal.Copy(bytes, 0, img.ImageData, bytes.Length);
        return img;
    }

    /// <summary>
    /// Copies all ImageSize bytes, padding included, so whole images can be compared with
    /// Assert.Equal.
    /// </summary>
    static byte[] Bytes(IplImage img)
    {
        var b = new byte[img.ImageSize];
        Marshal.Copy(img.ImageData, b, 0, b.Length);
        return b;
    }

    // lut[z, y, x, c] on the domain -1..3: channel 0 follows z, 2 follows x, so red and blue swap.
    static float[,,,] SwapLut(int n)
    {
        var lut = new float[n, n, n, 3];
        for (int z = 0; z < n; z++)
            for (int y = 0; y < n; y++)
                for (int x = 0; x < n; x++)
                {
                    // Node index z maps to -1 + 4z/(n-1). Node 0 gives -1 and node n-1 gives 3;
                    // with n=9 the nodes are 0.5 apart.
                    lut[z, y, x, 0] = -1 + 4f * z / (n - 1);
                    lut[z, y, x, 1] = -1 + 4f * y / (n - 1);
                    lut[z, y, x, 2] = -1 + 4f * x / (n - 1);
                }
        return lut;
    }

    /// <summary>
    /// Asserting IsAvailable here makes a missing device fail at this point instead of inside a
    /// later call.
    /// </summary>
    static GPGPUService Service()
    {
        var svc = new GPGPUService();
        Assert.True(svc.IsAvailable);
        return svc;
    }

    [Fact]
    public void SwapLutSwapsRedAndBlueOfEachPixel()
    {
        const int n = 9;
        var svc = Service();
        using (var src = MakeImage(W, H))
        using (var dst = new IplImage(src.Size, BitDepth.U8, 3))
        {
            // The table is uploaded with domain start -1 and extent 3 on each axis, matching the
            // range that SwapLut fills.
            svc.UploadLUT3D(SwapLut(n), n, -1, -1, -1, 3, 3, 3);
            Assert.True(svc.IsLUT3DLoaded);
            svc.UploadImage(src);
            svc.ExecuteCUCUBELUT3DApply();
            svc.DownloadImageTo(dst);

            byte[] input = Bytes(src), output = Bytes(dst);
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                    for (int c = 0; c < 3; c++)
                    {
                        // Pixel x of row y starts at y*WidthStep + 3x. Output channel c must equal
                        // input channel 2-c.
                        int i = y * src.WidthStep + 3 * x;
                        Assert.Equal(input[i + 2 - c], output[i + c]);
                    }
        }
    }

    [Fact]
    public void IdentityLutOf33NodesKeepsEveryByte()
    {
        // Identity table with 33 nodes over 0..1, so node r stands for r/32.
        const int n = 33;
        var lut = new float[n, n, n, 3];
        for (int b = 0; b < n; b++)
            for (int g = 0; g < n; g++)
                for (int r = 0; r < n; r++)
                {
                    // The last index is the one channel 0 selects, so giving channel 0 that
                    // index's value keeps it. SwapLut does the opposite.
                    lut[b, g, r, 0] = r / (n - 1f);
                    lut[b, g, r, 1] = g / (n - 1f);
                    lut[b, g, r, 2] = b / (n - 1f);
                }
        var svc = Service();
        // 256 pixels of 3 bytes make a 768-byte row, a multiple of 4, so the byte array has no
        // padding and every value 0..255 occurs in channel 0.
        using (var src = new IplImage(new CvSize(256, 1), BitDepth.U8, 3))
        using (var dst = new IplImage(src.Size, BitDepth.U8, 3))
        {
            var bytes = new byte[src.ImageSize];
            for (int v = 0; v < 256; v++)
            {
                bytes[3 * v] = (byte)v;
                bytes[3 * v + 1] = (byte)(255 - v);
                // The byte cast wraps v*7 modulo 256; for example, v=40 gives 280, stored as 24.
                bytes[3 * v + 2] = (byte)(v * 7);
            }
            Marshal.Copy(bytes, 0, src.ImageData, bytes.Length);
            svc.UploadLUT3D(lut, n, 0, 0, 0, 1, 1, 1);
            svc.UploadImage(src);
            svc.ExecuteCUCUBELUT3DApply();
            svc.DownloadImageTo(dst);
            Assert.Equal(bytes, Bytes(dst));
        }
    }

    /// <summary>
    /// The image must be non-null, not disposed, 8-bit and 3-channel, and each failure names the
    /// parameter "image".
    /// </summary>
    [Fact]
    public void ArgumentChecksThrow()
    {
        var svc = Service();
        Assert.Throws<ArgumentNullException>("image", () => svc.UploadImage(null));
        var disposed = MakeImage(W, H);
        disposed.Dispose();
        Assert.Throws<ArgumentException>("image", () => svc.UploadImage(disposed));
        using (var deep = MakeImage(W, H, BitDepth.U16))
            Assert.Throws<ArgumentException>("image", () => svc.UploadImage(deep));
        using (var grey = MakeImage(W, H, channels: 1))
            Assert.Throws<ArgumentException>("image", () => svc.UploadImage(grey));

        // Sizes 1 and 257 are expected to throw for "size", while the other tests use 2, 9 and 33.
        var lut = new float[1, 1, 1, 3];
        Assert.Throws<ArgumentOutOfRangeException>("size", () => svc.UploadLUT3D(lut, 1, 0, 0, 0, 1, 1, 1));
        Assert.Throws<ArgumentOutOfRangeException>("size", () => svc.UploadLUT3D(lut, 257, 0, 0, 0, 1, 1, 1));

        // After an 8x4 upload, a download target that is narrower or has one channel is expected
        // to be rejected as "dst".
        using (var src = MakeImage(W, H))
        using (var small = MakeImage(W - 4, H))
        using (var grey = MakeImage(W, H, channels: 1))
        {
            svc.UploadImage(src);
            Assert.Throws<ArgumentException>("dst", () => svc.DownloadImageTo(small));
            Assert.Throws<ArgumentException>("dst", () => svc.DownloadImageTo(grey));
        }
    }

    [Fact]
    public void AfterCleanupTheLutIsGoneAndApplyingLeavesTheImage()
    {
        var svc = Service();
        using (var src = MakeImage(W, H))
        using (var dst = new IplImage(src.Size, BitDepth.U8, 3))
        {
            svc.UploadLUT3D(SwapLut(2), 2, -1, -1, -1, 3, 3, 3);
            svc.UploadImage(src);
            // Cleanup is expected to free both the table and the uploaded image.
            svc.Cleanup();
            Assert.False(svc.IsLUT3DLoaded);

            // The image is uploaded again because Cleanup freed it. With no table loaded, apply
            // must return the bytes unchanged.
            svc.UploadImage(src);
            svc.ExecuteCUCUBELUT3DApply();
            svc.DownloadImageTo(dst);
            Assert.Equal(Bytes(src), Bytes(dst));
        }
    }
}
