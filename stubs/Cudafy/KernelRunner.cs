// Stand-in for CUDAfy.NET (kernel launch): runs a grid on the CPU. Blocks are dealt out to one
// worker per core; each worker has one OS thread per GPU thread of a block, and those threads walk
// the worker's blocks in the same order, so SyncThreads is a real barrier and blocks run in parallel.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Cudafy
{
    internal static class KernelRunner
    {
        private const int MaxOsThreads = 4096;

        /// <summary>newKernel gives each CPU thread its own kernel call, so calls need not allocate.</summary>
        public static void Run(dim3 grid, dim3 block, Func<Action<GThread>> newKernel)
        {
            int blocks = grid.x * grid.y * grid.z;
            int threads = block.x * block.y * block.z;
            if (blocks <= 0 || threads <= 0)
                return;
            int workers = Math.Max(1, Math.Min(Math.Min(Environment.ProcessorCount, blocks), MaxOsThreads / threads));
            var cancel = new CancellationTokenSource();
            var states = new BlockState[blocks];
            for (int b = 0; b < blocks; b++)
                states[b] = new BlockState(Index(b, grid), threads, cancel.Token);
            Exception error = null;
            var running = new List<Thread>();
            for (int w = 0; w < workers; w++)
            {
                for (int t = 0; t < threads; t++)
                {
                    int worker = w, thread = t;
                    var os = new Thread(() =>
                    {
                        try
                        {
                            var gThread = new GThread(Index(thread, block), block, grid);
                            Action<GThread> kernel = newKernel();
                            for (int b = worker; b < blocks && !cancel.IsCancellationRequested; b += workers)
                            {
                                gThread.Block = states[b];
                                kernel(gThread);
                            }
                        }
                        catch (OperationCanceledException) when (cancel.IsCancellationRequested)
                        {
                        }
                        catch (Exception e)
                        {
                            Interlocked.CompareExchange(ref error, e, null);
                            cancel.Cancel();
                        }
                    }, 256 * 1024);
                    os.Start();
                    running.Add(os);
                }
            }
            foreach (Thread os in running)
                os.Join();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static dim3 Index(int linear, dim3 size)
        {
            return new dim3(linear % size.x, linear / size.x % size.y, linear / (size.x * size.y));
        }
    }
}
