/*
 * Searches every ordering of twelve fixed coordinate pairs for the shortest open path, scoring
 * each ordering by its summed straight-line distance in degree units. FindRoute first computes the
 * ordering count with BuildCities, then calls GpuTsp. GpuTsp launches the GpuFindPathDistance
 * kernel, where each GPU thread walks its share of ordering indices, decodes each one with
 * PathFromRoutePermutation, scores it with FindPathDistance and keeps its own best. GpuTsp then
 * copies the per-thread bests back and reduces them to one Answer. CpuTsp and MpuTsp search the
 * same index range with the same scoring code, on one host thread or on many.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;

namespace CudafyTsp
{
    public class Tsp
    {
        /// <summary>
        /// Path length and the base of the ordering count; it must equal the length of _latitudes
        /// and _longitudes, because every index below it is read from both arrays.
        /// </summary>
        private const int Cities = 12;

        /// <summary>
        /// Holds Cities! once BuildCities has run, which for 12 is 479001600; it starts at 1
        /// because BuildCities multiplies into it.
        /// </summary>
        private long _permutations = 1;

        /// <summary>
        /// Entries at the same index in this array and _longitudes describe one point, and
        /// longitudes are kept as unsigned magnitudes.
        /// </summary>
        private readonly float[] _latitudes =
            {
                42.67f, 35.08f, 35.18f, 61.22f, 33.75f, 30.27f, 44.78f, 39.30f, 44.80f, 33.50f, 46.80f, 43.60f
            };

        private readonly float[] _longitudes =
            {
                73.75f, 106.65f, 101.83f, 149.90f, 84.38f, 97.73f, 117.83f, 76.63f, 68.78f, 86.83f, 100.78f, 116.22f
            };

        /// <summary>
        /// The launch uses 256 × 256 = 65536 threads; ThreadsPerBlock also sizes the kernel's
        /// shared path array, so the launched block size must not exceed it.
        /// </summary>
        private const int ThreadsPerBlock = 256;
        private const int BlocksPerGrid = 256;

        /// <summary>
        /// Both initializers run when a Tsp is constructed; the translator turns this class's
        /// [Cudafy] methods into the module that GpuTsp loads.
        /// </summary>
        private GPGPU gpu = CudafyHost.GetDevice(eGPUType.Cuda);
        private CudafyModule km = CudafyTranslator.Cudafy();

        public void FindRoute(string cities)
        {
            Console.WriteLine("Starting");

            // Must come before GpuTsp, because the kernel's loop bound and the printed count both
            // come from _permutations.
            BuildCities(cities);
            Console.WriteLine("Cities " + Cities + ", Permutations " + _permutations);
            Answer answer = GpuTsp();
            Console.WriteLine("GpuTsp " + answer);

            Console.WriteLine("Done");
        }

        private void BuildCities(string cities)
        {
            // Multiplies 2 through Cities into _permutations, so a single call turns the starting
            // 1 into Cities!.
            for (int i = 2; i <= Cities; i++)
            {
                _permutations *= i;
            }
        }

        /// <summary>
        /// Scores each ordering index in turn on one thread; the strict less-than keeps the lowest
        /// index among equal distances, and bestPermutation stays -1 only when _permutations is
        /// zero or less.
        /// </summary>
        private Answer CpuTsp()
        {
            float bestDistance = float.MaxValue;
            long bestPermutation = -1;
            Stopwatch stopWatch = Stopwatch.StartNew();
            for (int permutation = 0; permutation < _permutations; permutation++)
            {
                long[,] path = new long[1, Cities];
                float distance = FindPathDistance(_permutations, permutation, Cities, _latitudes, _longitudes, path, 0);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    bestPermutation = permutation;
                }
            }

            return new Answer
                {
                    Distance = bestDistance,
                    Permutation = bestPermutation,
                    Milliseconds = stopWatch.ElapsedMilliseconds
                };
        }

        /// <summary>
        /// Runs the same search as CpuTsp over Parallel.For with long bounds; each iteration gets
        /// its own path array, and the lock makes the compare and both assignments one step, so the
        /// stored distance and index always belong together. Among equal distances, the winner
        /// depends on the order in which iterations finish.
        /// </summary>
        private Answer MpuTsp()
        {
            float bestDistance = float.MaxValue;
            long bestPermutation = -1;
            object locker = new object();
            Stopwatch stopWatch = Stopwatch.StartNew();
            Parallel.For(
                0, _permutations, permutation =>
                    {
                        long[,] path = new long[1, Cities];
                        float distance = FindPathDistance(
                            _permutations,
                            permutation,
                            Cities,
                            _latitudes,
                            _longitudes,
                            path,
                            0);
                        lock (locker)
                        {
                            if (distance < bestDistance)
                            {
                                bestDistance = distance;
                                bestPermutation = permutation;
                            }
                        }
                    });
            return new Answer
                {
                    Distance = bestDistance,
                    Permutation = bestPermutation,
                    Milliseconds = stopWatch.ElapsedMilliseconds
                };
        }

        /// <summary>
        /// The timing covers device transfers, the kernel and the host reduction, but not module
        /// loading or the property query.
        /// </summary>
        private Answer GpuTsp()
        {
            gpu.LoadModule(km);

            GPGPUProperties props = gpu.GetDeviceProperties(true);
            Console.WriteLine(gpu.GetType() + " " + props.Name);

            Stopwatch stopWatch = Stopwatch.StartNew();

            // One pair per thread, indexed by block and then thread: slot 0 holds that thread's
            // best distance and slot 1 its ordering index, stored as a double, which is exact for
            // indices up to 2^53.
            double[,,] hostAnswer = new double[BlocksPerGrid, ThreadsPerBlock, 2];

            float[] gpuLatitudes = gpu.CopyToDevice(_latitudes.ToArray());
            float[] gpuLongitudes = gpu.CopyToDevice(_longitudes.ToArray());
            double[,,] gpuAnswer = gpu.Allocate(hostAnswer);

            // The kernel is looked up by name in the loaded module, and these arguments fill its
            // parameters after the GThread one, in order.
            gpu.Launch(
                BlocksPerGrid, ThreadsPerBlock, "GpuFindPathDistance",
                _permutations, Cities, gpuLatitudes, gpuLongitudes, gpuAnswer);

            // Waits for every thread to finish before the results are read back.
            gpu.Synchronize();
            gpu.CopyFromDevice(gpuAnswer, hostAnswer);
            gpu.Free(gpuLatitudes);
            gpu.Free(gpuLongitudes);
            gpu.Free(gpuAnswer);

            float distance = float.MaxValue;
            long permutation = 0;
            // Reduces the 65536 per-thread bests with strict less-than, so ties go to the lowest
            // block and then the lowest thread; a thread that saw no index keeps float.MaxValue
            // and never wins.
            for (int block = 0; block < BlocksPerGrid; block++)
            {
                for (int thread = 0; thread < ThreadsPerBlock; thread++)
                {
                    if (hostAnswer[block, thread, 0] < distance)
                    {
                        distance = (float) hostAnswer[block, thread, 0];
                        permutation = (long) hostAnswer[block, thread, 1];
                    }
                }
            }

            Console.WriteLine();

            return new Answer
                {
                    Distance = distance,
                    Permutation = permutation,
                    Milliseconds = stopWatch.ElapsedMilliseconds
                };
        }

        /// <summary>
        /// Uses a grid-stride loop: each thread starts at its global index and advances by the
        /// total thread count, so thread 3 of block 2 scores indices 515, 66051, 131587 and onward
        /// while they stay below permutations. Because the start indices cover 0 to stride-1, every
        /// index is visited by exactly one thread, and each thread writes only its own best to
        /// answer[blockIndex, threadIndex].
        /// </summary>
        [Cudafy]
        public static void GpuFindPathDistance(
            GThread thread, long permutations, int cities,
            float[] latitudes, float[] longitudes, double[,,] answer)
        {
            int threadIndex = thread.threadIdx.x;
            int blockIndex = thread.blockIdx.x;
            int threadsPerBlock = thread.blockDim.x;
            int blocksPerGrid = thread.gridDim.x;
            int stride = threadsPerBlock * blocksPerGrid;

            int permutation = threadIndex + blockIndex*threadsPerBlock;

            // The block shares this array, with one row of Cities entries per thread; each thread
            // touches only row threadIndex, so threads never overwrite each other's paths.
            long[,] path = thread.AllocateShared<long>("path", ThreadsPerBlock, Cities);

            float bestDistance = float.MaxValue;
            int bestPermutation = 0;

            while (permutation < permutations)
            {
                float distance = FindPathDistance(
                    permutations, permutation, cities,
                    latitudes, longitudes, path, threadIndex);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    bestPermutation = permutation;
                }

                permutation += stride;
            }

            answer[blockIndex, threadIndex, 0] = bestDistance;
            answer[blockIndex, threadIndex, 1] = bestPermutation;
        }

        /// <summary>
        /// Decodes the ordering into row pathIndex of paths and sums the planar distances, in
        /// degrees, between consecutive points, giving cities - 1 legs with no return to the start.
        /// For a leg from point 0 to point 1, the deltas -7.59 and 32.9 give sqrt(57.61 + 1082.41)
        /// ≈ 33.76.
        /// </summary>
        [Cudafy]
        public static float FindPathDistance(
            long permutations, long permutation, int cities,
            float[] latitudes, float[] longitudes, long[,] paths, long pathIndex)
        {
            PathFromRoutePermutation(permutations, permutation, cities, paths, pathIndex);

            float distance = 0;
            long city = paths[pathIndex, 0];
            float latitude = latitudes[city];
            float longitude = longitudes[city];
            for (int cityId = 1; cityId < cities; cityId++)
            {
                city = paths[pathIndex, cityId];
                float newLatitude = latitudes[city];
                float newLongitude = longitudes[city];
                distance +=
                    (float)
                    Math.Sqrt(
                        Square(newLatitude - latitude) +
                        Square(newLongitude - longitude));
                latitude = newLatitude;
                longitude = newLongitude;
            }

            return distance;
        }

        [Cudafy]
        public static float Square(float value)
        {
            return value*value;
        }

        /// <summary>
        /// Decodes an index in 0 to permutations-1 into a distinct ordering of 0 to cities-1 by
        /// reading it as factorial-base digits; permutations must equal cities! so that each place
        /// divides exactly. It always returns 0, and its callers ignore the value.
        /// </summary>
        [Cudafy]
        public static float PathFromRoutePermutation(
            long permutations, long permutation, int cities, long[,] paths, long pathIndex)
        {
            for (int city = 0; city < cities; city++)
            {
                paths[pathIndex, city] = city;
            }

            // Each pass sets place to (size-1)!, takes the digit (permutation / place) % size and
            // swaps that entry into slot size-1, which is then fixed. With cities 3 and index 4:
            // place 2 gives digit 2, which leaves [0,1,2]; place 1 gives digit 0, which gives
            // [1,0,2]; size 1 then swaps slot 0 with itself.
            for (long place = permutations, size = cities; size > 0; --size)
            {
                place /= size;
                long swapIndex = (permutation/place)%size;
                long swap = paths[pathIndex, swapIndex];
                paths[pathIndex, swapIndex] = paths[pathIndex, size - 1];
                paths[pathIndex, size - 1] = swap;
            }

            return 0;
        }
    }
}
