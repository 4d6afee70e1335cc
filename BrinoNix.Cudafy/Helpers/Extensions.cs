/*
 * Converts between System.Drawing.Size and OpenCvSharp's CvSize by copying width and height, so
 * stored GPU image sizes can be compared with IplImage sizes.
 */
using OpenCvSharp;

namespace BrinoNix.Cudafy.Helpers
{
    internal static class Extensions
    {
        internal static CvSize ToCvSize(this System.Drawing.Size size)
        {
            return new CvSize(size.Width, size.Height);
        }

        internal static System.Drawing.Size ToSize(this CvSize size)
        {
            return new System.Drawing.Size(size.Width, size.Height);
        }
    }
}
