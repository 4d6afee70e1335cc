/*
 * Tests for a travelling-salesman solver that numbers each visiting order of the cities by a
 * permutation index. One test finds the shortest of the 720 orders of six cities by trying each on
 * the host, then runs the CUDA kernel and checks the distance and index it reports. The other test
 * checks that 120 indexes give 120 distinct orders of five cities.
 */
using System.Collections.Generic;
using System.Linq;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;
using CudafyTsp;
using Xunit;

namespace CudafyTsp.Tests
{
    public class TspTests
    {
        private static readonly float[] Latitudes = { 0f, 3f, 1f, 4f, 2f, 5f };
        private static readonly float[] Longitudes = { 0f, 4f, 7f, 1f, 5f, 2f };

        /// <summary>
        /// The solver writes the order into row 0 of a 1 x cities array; that row is returned as a
        /// plain array.
        /// </summary>
        private static long[] Path(long permutations, long permutation, int cities)
        {
            var path = new long[1, cities];
            Tsp.PathFromRoutePermutation(permutations, permutation, cities, path, 0);
            return Enumerable.Range(0, cities).Select(i => path[0, i]).ToArray();
        }

        [Fact]
        public void KernelFindsTheShortestOrderAsTryingEveryOrder()
        {
            const int cities = 6, blocks = 256, threads = 256;
            // 720 is 6!, the number of orders of six cities.
            const long permutations = 720;
            float best = float.MaxValue;
            for (long p = 0; p < permutations; p++)
                best = System.Math.Min(best, Tsp.FindPathDistance(permutations, p, cities, Latitudes, Longitudes, new long[1, cities], 0));

            GPGPU gpu = CudafyHost.GetDevice(eGPUType.Cuda);
            gpu.LoadModule(CudafyTranslator.Cudafy(typeof(Tsp)));
            // For each block and thread, slot 0 is read as a distance and slot 1 as a permutation
            // index. 256 x 256 threads far outnumber the 720 orders.
            var hostAnswer = new double[blocks, threads, 2];
            float[] latitudes = gpu.CopyToDevice(Latitudes.ToArray());
            float[] longitudes = gpu.CopyToDevice(Longitudes.ToArray());
            double[,,] answer = gpu.Allocate(hostAnswer);
            gpu.Launch(blocks, threads, "GpuFindPathDistance", permutations, cities, latitudes, longitudes, answer);
            gpu.Synchronize();
            gpu.CopyFromDevice(answer, hostAnswer);

            // The thread reporting the smallest distance wins. Its index was stored as a double
            // and is cast back to long.
            int winner = Enumerable.Range(0, blocks * threads).OrderBy(i => hostAnswer[i / threads, i % threads, 0]).First();
            var distance = (float)hostAnswer[winner / threads, winner % threads, 0];
            var permutation = (long)hostAnswer[winner / threads, winner % threads, 1];

            Assert.Equal(best, distance);
            // Recomputing on the host with the reported index must give the same best distance.
            Assert.Equal(best, Tsp.FindPathDistance(permutations, permutation, cities, Latitudes, Longitudes, new long[1, cities], 0));
        }

        [Fact]
        public void PermutationIndexesGiveEveryOrderOnce()
        {
            var orders = new HashSet<string>();
            for (long p = 0; p < 120; p++)
            {
                long[] path = Path(120, p, 5);
                // The sorted path must be exactly 0..4, so each index yields one visit to every
                // city.
                Assert.Equal(new long[] { 0, 1, 2, 3, 4 }, path.OrderBy(c => c));
                orders.Add(string.Join(",", path));
            }
            Assert.Equal(120, orders.Count);
        }
    }
}
