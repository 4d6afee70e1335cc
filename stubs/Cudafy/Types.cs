// Stand-in for CUDAfy.NET (Cudafy.Types): the single-precision complex number of the device.
namespace Cudafy.Types
{
    public struct ComplexF
    {
        /// <summary>Real part.</summary>
        public float x;

        /// <summary>Imaginary part.</summary>
        public float y;

        public ComplexF(float real, float imaginary)
        {
            x = real;
            y = imaginary;
        }

        public static ComplexF Multiply(ComplexF a, ComplexF b)
        {
            return new ComplexF(a.x * b.x - a.y * b.y, a.x * b.y + a.y * b.x);
        }
    }
}
