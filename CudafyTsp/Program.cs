/*
 * Runs the GPU route search once over the built-in city list.
 */
namespace CudafyTsp
{
    internal class Program
    {
        private static void Main()
        {
            new Tsp().FindRoute(Cities.List);
        }
    }
}
